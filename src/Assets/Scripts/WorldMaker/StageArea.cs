/// <summary>
/// ステージのエリア (StageData.area_type_no をそのままキャストする)
/// </summary>
public enum StageArea
{
    Seaside = 2,
    Mountain = 3,
    Cave = 4,
    Kabuki_za = 5,
    Castle = 6,
}
