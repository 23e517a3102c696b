/// <summary>
/// MainLogic のタブ (contents の番号)
/// </summary>
public enum MainLogicTab
{
    Stages = 0,
    ReleasedWorlds = 1,
}
