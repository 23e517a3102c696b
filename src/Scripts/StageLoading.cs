using UnityEngine;
using Utilities.Nintsuku;

/// <summary>
/// ステージ開始前のパネル。スタートが押されたらパネルを閉じて gameStartFunc を呼ぶ
/// </summary>
public class StageLoading : MonoBehaviour
{
    public WorldDetailPanel worldDetailPanel;

    public VoidDelegate gameStartFunc;

    void Start()
    {
        if (worldDetailPanel != null)
        {
            worldDetailPanel.PlayDelegate = OnClickGameStart;
        }
    }

    public void OnClickGameStart()
    {
        gameObject.SetActive(false);
        if (gameStartFunc != null)
        {
            gameStartFunc();
        }
    }
}
