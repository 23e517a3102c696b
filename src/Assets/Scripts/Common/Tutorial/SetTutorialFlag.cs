/*
 * Logs a start event named after key; when the tutorial closes, it logs the end event and saves
 * key as 1 in PlayerPrefs.
 */
using Firebase.Analytics;
using UniRx;
using UnityEngine;

public class SetTutorialFlag : MonoBehaviour {

    public TutorialPrefab tutorial;
    public string key;

    void Start()
    {
        FirebaseAnalytics.LogEvent(key + "_Start");
        tutorial.ObserveClose()
            .Subscribe(
                _ =>
                {
                    FirebaseAnalytics.LogEvent(key + "_End");
                    PlayerPrefs.SetInt(key, 1);
                    PlayerPrefs.Save();
                });
    }
}
