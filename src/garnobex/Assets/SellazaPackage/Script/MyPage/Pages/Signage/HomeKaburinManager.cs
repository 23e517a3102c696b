using UnityEngine;
using Utilities.Nintsuku;

/// <summary>
/// マイページのカブリン達: 行き先のシーンへ移動させる、コインを取りに行かせる
/// </summary>
public class HomeKaburinManager : SingletonMonoBehaviour<HomeKaburinManager>
{
    bool isMoving;

    /// <summary>
    /// カブリン達を行き先へ移動させ、そのシーンを読み込む
    /// </summary>
    public void ChangeKaburinsAnimation(string scene)
    {
        if (isMoving || !enabled)
        {
            return;
        }
        isMoving = true;

        SingletonMonoBehaviour<GameMaster>.Instance.fromSceneName = Application.loadedLevelName;
        FadeManager.LoadLevel(scene, 0.3f, () => isMoving = false);
    }

    /// <summary>
    /// カブリンがコインを取ってきたら completion を呼ぶ
    /// </summary>
    public void GetCoin(VoidDelegate completion)
    {
        if (completion != null)
        {
            completion();
        }
    }
}
