/*
 * Sets up the boot scene: landscape orientation, normal time scale and 30 fps with vsync off, and
 * keeps the DefaultUI and GameMaster objects across scene loads. Debug builds open a dialog after
 * half a second to pick connect mode 1 or -2. Other builds turn off logging and pick mode 1.
 * StartGame then loads save data, clears the dialog container and loads Splash with no fade.
 */
using UniRxExtensions;
using UnityEngine;
using Utilities.Nintsuku;

/// <summary>
/// Class logic to be attached to init scene
/// </summary>
public class initLogic : BaseLogic
{
  public Camera WhiteCamera;
  void Start()
  {
    Screen.orientation = ScreenOrientation.LandscapeLeft;

    SingletonMonoBehaviour<GameMaster>.Instance.NewAPI = true;

    Time.timeScale = 1;

    QualitySettings.vSyncCount = 0;
    Application.targetFrameRate = 30;

    DontDestroyOnLoad(GameObject.Find("DefaultUI"));
    DontDestroyOnLoad(GameObject.Find("GameMaster"));
    if (Debug.isDebugBuild)
    {
      //接続先が選択できるかチェック
      GameMaster.IsDebugConnectMode = 0;
      WhiteCamera.enabled = false;
      // Called by name through Invoke after 0.5 seconds, with WhiteCamera turned off first.
      this.Invoke("ShowDelay", 0.5f);
    }
    else
    {
      //本番環境で接続させる
      Debug.logger.logEnabled = false;
      GameMaster.IsDebugConnectMode = 1;
      StartGame();
    }
  }

  void ShowDelay()
  {
    //debugモード時はサーバーに接続
    var _dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, "デバッグ機能", "接続する環境を選択");
    _dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "本番環境", () =>
    {
      GameMaster.IsDebugConnectMode = 1;
      StartGame();
    });
    _dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "開発環境", () =>
    {
      GameMaster.IsDebugConnectMode = -2;
      StartGame();
    });
    _dialog.Show();
  }

  void StartGame()
  {
    GameMaster.LoadingSaveData();
    SingletonMonoBehaviour<DialogManager>.Instance.dialogContainer.Clear();
    myLoadLevel(GameMaster.IsRegistedUser() ? "Splash" : "Splash", 0f);
  }
}
