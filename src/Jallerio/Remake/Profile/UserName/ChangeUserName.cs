/*
 * Name-change form. A validated name is saved locally first and then sent to /users/update. Only
 * after that request succeeds is a second request sent to report achievement progress. Its
 * response supplies a new access token, after which the form closes and the profile panel
 * refreshes. If validation fails, the error is shown and the input is cleared instead.
 */
using Jallerio.Scripts.UI.Panel;
using UnityEngine;
using Utilities.Nintsuku;

namespace Jallerio.Remake.Profile.UserName
{
    public class ChangeUserName : MonoBehaviour
    {
        [Header("プレイヤー登録")] public UIInput InputName;

        public UILabel LabelError;
        [SerializeField] private NewMyPagePanel _myPagePanel;
        
        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void OnClickNameRegister()
        {
            var username = InputName.value;
            // An empty error string means the name passed validation.
            var validateError = Common.NameValidation(username);
            if (validateError.Length == 0)
            {
                GameMaster.Instance.user_name = username;
                // The local save happens before, and independently of, the server request.
                GameMaster.SetSaveData();

                var requestDic = new System.Collections.Generic.Dictionary<string, string>();
                // Concatenating with string.Empty turns a null value into an empty string.
                requestDic.Add("access_token", string.Empty + GameMaster.Instance.access_token);
                requestDic.Add("nickname", string.Empty + GameMaster.Instance.user_name);
                requestDic.Add("character_id", string.Empty + GameMaster.CharacterId);

                ApiManager.Request(this, "/users/update", requestDic, response =>
                {
                    // アチーブメント情報を更新 user_name
                    var achieveRequestDic = new System.Collections.Generic.Dictionary<string, string>();
                    achieveRequestDic.Add("access_token", string.Empty + GameMaster.Instance.access_token);
                    achieveRequestDic.Add("num", "1");
                    achieveRequestDic.Add("achievement_type", "99");

                    // Nested so that progress is reported only after the update response arrives.
                    ApiManager.Request(this, "/achievements/progress", achieveRequestDic, achieveResponse =>
                    {
                        var response2 = (System.Collections.IDictionary) Json.Deserialize(achieveResponse.text);
                        // The token from this response replaces the stored one, so later requests
                        // use it.
                        GameMaster.Instance.access_token = (string) response2["access_token"];
                        DefaultDialog.ShowNotification(Localization.Get("username_registration_screen_1"));
                        SoundManager.PlaySE("ButtonPositive");
                        LabelError.text = string.Empty;
                        GetComponent<UI.UiChanger>().Hide();
                        _myPagePanel.SetValues();
                    });
                });
            }
            else
            {
                LabelError.text = validateError;
                InputName.value = string.Empty;
            }
        }
    }
}
