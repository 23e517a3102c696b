/// <summary>
/// プレイヤーの攻撃アイテム
/// </summary>
public enum PlayerWeapon
{
    None = 0,
    Shuriken = 1,
}
