/*
 * Edits the stage time limit with minute and second drums seeded from StageEditLogic.stageTime,
 * and writes the choice back on close. The panel is shown by moving it to the origin and hidden by
 * moving it far above.
 */
using UnityEngine;

/// <summary>
/// ステージ制限時間設定　ドラム
/// </summary>
public class TimePanel : MonoBehaviour
{
    public DrumUIItem minuts;

    public DrumUIItem seconds;

    public DrumUIItem period;

    public StageEditLogic logic;

    public bool isActive;
    // Use this for initialization
    void Start()
    {
        this.minuts.Create(logic.stageTime / 60);
        this.seconds.Create(logic.stageTime % 60);
        period.Create(0);
    }

    public void Show()
    {
        isActive = true;
        this.logic.isTouchUIFrame = true;
        transform.position = Vector3.zero;
    }

    public void OnClose()
    {
        if (this.minuts._time == 0 && seconds._time == 0) return;

        // For example, 2 minutes and 5 seconds store 125; a 0:00 choice returns earlier and leaves
        // the panel open.
        this.logic.stageTime = 60 * this.minuts._time + this.seconds._time;
        this.logic.stageTimeLabel.text = GameManager.ExchangeTimeScore(logic.stageTime, true, " ", 500f);
        this.isActive = false;
        transform.position = new Vector3(0, 10000, 0);
        this.logic.isTouchUIFrame = false;
    }
}
