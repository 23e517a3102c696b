/*
 * Picks the box animation for a gacha result's rarity and removes the box once its tween ends.
 */
using UnityEngine;

public class GachaBox : MonoBehaviour {

    public SsSprite ssSprite;

    public SsAnimation bronzeBox;
    public SsAnimation silverBox;
    public SsAnimation goldBox;

    public void SetItemRare(int rare)
    {
        switch (rare)
        {
            case 1:
                ssSprite.Animation = bronzeBox;
                break;
            case 2:
                ssSprite.Animation = silverBox;
                break;
            // Any rarity except 1 and 2, such as 0 or 5, gets the gold box.
            default:
                ssSprite.Animation = goldBox;
                break;
        }
    }

    public void TweenFinish()
    {
        GameObject.Destroy(this.gameObject);
    }
}
