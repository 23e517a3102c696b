/// <summary>
/// GameResultPanels の表示スタイル (panels の番号)
/// </summary>
public enum PanelStyle
{
    StageClear = 0,
    StageFailure = 1,
    GameOver = 2,
}
