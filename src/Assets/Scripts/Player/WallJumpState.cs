/// <summary>
/// 壁ジャンプの状態
/// </summary>
public enum WallJumpState
{
    Nothing,
    Forced,
    Activate,
}
