/// <summary>
/// 坂の状態
/// </summary>
public enum SlopeState
{
    Unslope,
    Left,
    Right,
    LeftConcave,
    RightConcave,
    UpGentleSlope,
    UpSteepSlope,
    DownGentleSlope,
    DownSteepSlope,
}
