/*
 * Starts an analytics session on wake and records a first-time event; pausing the app ends the
 * session and resuming starts a new one.
 */
using UnityEngine;
using IgaworksUnityAOS;

public class AdbrixManager : SingletonMonoBehaviour<AdbrixManager>
{
	
	void Awake()
	{
		IgaworksUnityPluginAOS.InitPlugin();
		IgaworksUnityPluginAOS.Common.startSession();
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("LoadMainLogo");
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) {
			Debug.Log ("go to Background");
			IgaworksUnityPluginAOS.Common.endSession();
		} else {
			Debug.Log ("go to Foreground");
			IgaworksUnityPluginAOS.Common.startSession();
		}
	}
}
