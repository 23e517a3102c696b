/// <summary>
/// エディット画面で編集するレイヤー
/// </summary>
public enum StageLayer
{
    STAGE,
    BG,
    STAGE_HALF,
}
