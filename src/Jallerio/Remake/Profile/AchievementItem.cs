/*
 * Plain data record for one achievement in the profile list. IsAchieved is true only when Status
 * equals 1, and Order ranks items within the sorted list.
 */
namespace Jallerio.Remake.Profile
{
    public class AchievementItem
    {
        public int Id;
        public int Type;
        public string RemainTime;
        public string IconName;
        public string Title;
        public int rewardNum;
        public int CurrentProgressCount;
        public int MaxProgressCount;
        public int Order;
        public int Status; // 1:ステータス OK, 0:ステータス NG

        public bool IsAchieved
        {
            get { return Status == 1; }
        }
    }
}
