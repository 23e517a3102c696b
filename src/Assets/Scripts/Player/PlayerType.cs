/// <summary>
/// プレイヤーキャラクター
/// </summary>
public enum PlayerType
{
    Nindo,
    Nazuna,
}
