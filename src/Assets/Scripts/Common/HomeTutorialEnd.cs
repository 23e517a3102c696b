/*
 * Finishes the home tutorial by registering a new user on the server and seeding the account. When
 * the tutorial starts, it takes over the tutorial's UI-camera disablement session, so that session
 * outlives the tutorial object. When the tutorial closes, HomeEnd runs a chain of requests:
 * register, log in, grant dia, then report an achievement. Each response replaces access_token, so
 * each request must use the token from the one before it. The held session is disposed only at the
 * end of the dia step.
 */
using Firebase.Analytics;
using UniRx;
using UnityEngine;
using Utilities.Jallerio;

public class HomeTutorialEnd: MonoBehaviour
{
    public TutorialPrefab prefab;

    private System.IDisposable uiCameraDisablementSession;

    void Start()
    {
        // ObserveStart replays its one value, so this works whether or not the tutorial's Start
        // has already run.
        prefab.ObserveStart()
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(_ =>
                {
                    // Taking the session nulls the tutorial's field, so the tutorial's OnDisable
                    // no longer disposes it.
                    uiCameraDisablementSession = prefab.TransferUICameraDisablementSession();
                });

        prefab.ObserveClose()
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(_ =>
                {
                    HomeEnd();
                });
    }

    private void HomeEnd()
    {
        // With NewAPI off, nothing is registered and no request is made.
        if (!SingletonMonoBehaviour<GameMaster>.Instance.NewAPI)
        {
            return;
        }

        // Fresh random GUIDs are made for each registration; they are sent below as secret_key and
        // udid.
        SingletonMonoBehaviour<GameMaster>.Instance.new_secret_key = System.Guid.NewGuid().ToString();
        SingletonMonoBehaviour<GameMaster>.Instance.new_udid = System.Guid.NewGuid().ToString();

        // FirstStart is stored as 2 and flushed to disk before the network chain begins.
        PlayerPrefs.SetInt("FirstStart", 2);
        PlayerPrefs.Save();

        var param = new System.Collections.Generic.Dictionary<string, string>();
        param.Add("character_id", GameMaster.CharacterId.ToString("D"));
        param.Add("nickname", "" + SingletonMonoBehaviour<GameMaster>.Instance.CreatorName);
        param.Add("secret_key", "" + SingletonMonoBehaviour<GameMaster>.Instance.new_secret_key);
        param.Add("udid", "" + SingletonMonoBehaviour<GameMaster>.Instance.new_udid);
        new ObservableApiRequest("/users/register", param)
                        .Subscribe(
                        (UnityEngine.WWW response) =>
                        {
                            var json = (System.Collections.IDictionary)Json.Deserialize(response.text);
                            SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)(json["access_token"]);
                            // Wrapping the body in brackets turns the single object into a
                            // one-element list, so the loop runs once with the same dictionary.
                            var jsonDeviceId = (System.Collections.IList)Json.Deserialize("[" + response.text + "]");
                            foreach (System.Collections.IDictionary deviceData in jsonDeviceId)
                            {
                            GameMaster.RegistedUserData(0, "", "", (string)(deviceData["device_id"]));
                            }
                             
                            // A MyPageLogic must exist in the scene, and login must finish before
                            // the dia request is built.
                            var logic = FindObjectOfType<MyPageLogic>();
                            logic.DoLogin(() =>
                                {
                            var coinParam = new System.Collections.Generic.Dictionary<string, string>();
                                    coinParam.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
                                    coinParam.Add("free_dia_count", "" + 100000);
                                    coinParam.Add("dia_count", "" + 0);

                                    ApiManager.Request(logic,
                                        "/items/dia",
                                        coinParam,
                                        new ResponseDelegate(coinResponse =>
                                            {
                                            // The local coin count is set to the same 100000 that
                                            // was sent as free_dia_count, then the header is
                                            // refreshed.
                                            GameMaster.Coin = 100000;
                                            SingletonMonoBehaviour<GameMaster>.Instance.header.ResetStatus();
                                            var coinJson = (System.Collections.IDictionary)Json.Deserialize(coinResponse.text);
                                            SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)(coinJson["access_token"]);

                                            var achieveParam = new System.Collections.Generic.Dictionary<string, string>();
                                            achieveParam.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
                                            achieveParam.Add("num", "" + 1);
                                            achieveParam.Add("achievement_type", "99");
                                            // The achievement request is not awaited; the
                                            // analytics event, session disposal and header display
                                            // below run right after it is sent.
                                            ApiManager.Request(
                                                logic,
                                                "/achievements/progress",
                                                achieveParam,
                                                new ResponseDelegate(achieveResponse =>
                                                    {
                                                        var achieveJson = (System.Collections.IDictionary)Json.Deserialize(achieveResponse.text);
                                                        SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)(achieveJson["access_token"]);
                                                    }));

                                        FirebaseAnalytics.LogEvent("create_user");

                                        uiCameraDisablementSession.Dispose();
                                        logic.kanbanKaburin.enabled=true;
                                        

                                        GameMaster.SetHeader(true);
                                        }));
                                });
                        });
    }
}
