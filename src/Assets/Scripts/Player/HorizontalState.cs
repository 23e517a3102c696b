/// <summary>
/// 左右入力 (Input.GetAxisRaw("Horizontal") をそのままキャストする)
/// </summary>
public enum HorizontalState
{
    Left = -1,
    Neutral = 0,
    Right = 1,
}
