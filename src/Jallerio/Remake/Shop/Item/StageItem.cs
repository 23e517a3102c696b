/*
 * Serializable data for one stage entry: ID, image name, size and a video-reward flag.
 */
namespace Jallerio.Remake.Shop.Item
{
    [System.Serializable]
    public class StageItem
    {
        public int StageId;
        public string ImageName;
        public int Length;
        public int Height;
        public bool VideoReward;
    }
}
