/*
 * Serializable data for one new-stage choice: its id, size and lock state.
 */
namespace Jallerio.Remake.EditPreTop
{
    [System.Serializable]
    public class NewStageItem
    {
        public int Id;

        public float Height;

        public float Length;

        public bool IsLocked;
    }
}
