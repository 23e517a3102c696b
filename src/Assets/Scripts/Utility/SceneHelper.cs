/*
 * Loads a scene after recording the current one in GameMaster.fromSceneName and stopping looping
 * sound effects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneHelper
{
    public static void LoadScene(
        string level,
        float time = 0.3f,
        Utilities.Nintsuku.VoidDelegate completion = null,
        InterstitialAdConfig interstitialAdConfig = null)
    {
        var gameMaster = SingletonMonoBehaviour<GameMaster>.Instance;
        gameMaster.fromSceneName = SceneManager.GetActiveScene().name;
        SoundManager.StopLoopSE();
        // A time of exactly 0 loads the scene at once with no fade; completion and
        // interstitialAdConfig are then not used.
        if (time == 0)
        {
            SceneManager.LoadScene(level);
        }
        else
        {
            FadeManager.LoadLevel(level, time, () => completion?.Invoke(), interstitialAdConfig);
        }
    }
}
