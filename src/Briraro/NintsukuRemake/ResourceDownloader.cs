/*
 * Exposes a loading dialog's serialized message label and progress bar so callers can update them.
 * It shows and dismisses the dialog's own object through DialogManager.
 */
namespace Jallerio.Remake.UI.Dialog
{
  using UnityEngine;

  /// <summary>
  /// ロード中ダイアログのControllerコンポーネント
  /// </summary>
  public class ResourceDownloaderDialog : MonoBehaviour
  {
    /// <summary>
    /// ロード中のメッセージを表示するラベル
    /// </summary>
    [UnityEngine.SerializeField]
    private UILabel _progressLabel;

    /// <summary>
    /// ロードの進捗を表示するプログレスバー
    /// </summary>
    [UnityEngine.SerializeField]
    private UIProgressBar _progressBar;

    /// <summary>
    /// ロード中のメッセージを表示するラベル
    /// </summary>
    public UILabel ProgressMessage
    {
      get
      {
        return this._progressLabel;
      }
    }

    /// <summary>
    /// ロードの進捗を表示するプログレスバー
    /// </summary>
    public UIProgressBar ProgressBar
    {
      get
      {
        return this._progressBar;
      }
    }

    /// <summary>
    /// ロード中ダイアログを表示します
    /// </summary>
    public void Show()
    {
      DialogManager.Show(base.gameObject);
    }

    /// <summary>
    /// Hands the same object passed to Show back to DialogManager for dismissal.
    /// </summary>
    public void Close()
    {
      DialogManager.Dismiss(base.gameObject);
    }
  }
}
