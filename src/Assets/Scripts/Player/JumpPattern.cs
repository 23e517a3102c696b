/// <summary>
/// ジャンプの種類 (PlayerControl.Jumping)
/// </summary>
public enum JumpPattern
{
    Normal,
    Wall,
    JumpBlock,
    JumpBlockX,
    JumpBlockXRight,
    Enemy,
    JellyFoot,
    JellyHead,
    JellyHorizontal,
}
