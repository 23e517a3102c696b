/*
 * Fills a popup that shows an achievement reward: image, title and "x N" quantity. If the reward
 * is a cached part, its sprite is used. Otherwise only category "8" gets the coin icon from
 * Resources. The close button destroys the popup.
 */
using UnityEngine;
using Utilities.Nintsuku;

public class AchievementProgressPanel : MonoBehaviour {

	public UI2DSprite rewardFig;
	public UILabel title;
	public UILabel rewardNum;

    public void OnClickCloseButton() {
		Destroy( this.gameObject );
	}

	public void SetPanel( string rewardItem, string title, int rewardNum ) {

		// Returns null when the reward is not a cached part. That case is handled by the else
		// branch.
		Parts castParts	= PartsManager.FindPartsFromCache( rewardItem );
		string partsLabelkey	= string.Empty;
		string	partsSpriteKeyParts	= string.Empty;

		if ( castParts != null ) {
			switch ( castParts.category ) {

				case "2":
					partsSpriteKeyParts = "mascot_" + rewardItem;
					break;

				case "3":
					partsSpriteKeyParts = "trap_" + rewardItem;
					break;

				case "1":
					partsSpriteKeyParts = "ground_" + rewardItem;
					break;

				case "4":
					partsSpriteKeyParts = "decoration_" + rewardItem;
					break;
			}

			// The part's own sprite is used whatever its category.
			rewardFig.sprite2D	= castParts.sprite;
		}
		else {
			// Rewards that are neither cached parts nor category "8" keep the sprite already on
			// rewardFig.
			if ( Common.GetItemCategoryID( rewardItem ).Equals( "8" ) == true ) {
				rewardFig.sprite2D	= UnityEngine.Resources.Load<UnityEngine.Sprite>(  "Icons/coin" );
			}
		}
		this.title.text		= title;
		// For example, a rewardNum of 3 displays "x 3".
		this.rewardNum.text	= "x " + rewardNum.ToString();
	}
}
