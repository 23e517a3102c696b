/// <summary>
/// 足元の接地状態
/// </summary>
public enum GroundState
{
    Unground,
    Ground,
    Slope,
}
