/// <summary>
/// Slot limits by stage level. For example, level 2 allows 2 + 2 = 4 worlds and (2 + 1) × 4 = 12
/// stages, and the level-up cost is 2000 at every level.
/// </summary>
public static class StageLevelUtils
{
    public const int StagesPerWorld = 4;

    public static int WorldSlotLimit(int stageLevel)
    {
        return stageLevel + 2;
    }

    public static int StageSlotLimit(int stageLevel)
    {
        return stageLevel * StagesPerWorld + StagesPerWorld;
    }

    public static int LevelUpCost(int stageLevel)
    {
        return 2000;
    }
}
