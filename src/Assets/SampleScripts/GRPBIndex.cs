/// <summary>
/// GameResultPanels で押されたボタン
/// </summary>
public enum GRPBIndex
{
    NextStage,
    RetryStage,
    GameEnd,
    GameCountinue,
    Share,
    MovieShare,
}
