/*
 * Shows an animated detail view for one part and controls when it may be dismissed. ShowDetailOpen
 * fills the sprites and labels from a Parts object and plays the entrance tweens.
 * DetailPanelAnimationFinished, called when the frame tween ends, either destroys the panel or
 * shows the star effect and allows closing 1.5 seconds later. OnClickDetailClose plays the frame
 * tween in reverse, which ends in DetailPanelAnimationFinished again, this time at tween factor
 * zero.
 */
using UnityEngine;

public class NewPartsDetailPanel : MonoBehaviour
{
	[Header("アイテム詳細")]
	public GameObject panelDetail;				
	public GameObject detailFrame;					
	public UI2DSprite imgItem;					
	public UISprite imgCategoryFrame;				
	public UILabel lblCategory;					
	public UILabel lblItemName;				
	public UILabel lblItemDescription;				
	public UISprite imgRare;	
	public GameObject starEffect;						

	private bool canClosePanel;

	public void ShowDetailOpen(Parts parts)
	{		
		panelDetail.SetActive (true);
		SoundManager.PlaySE ("se_fresh", 1f, .25f, false);
		detailFrame.GetComponent<TweenPosition> ().PlayForward ();					
		// Each element tween is reset before it plays forward, so it starts from its first frame
		// even if it has played before.
		imgItem.GetComponent<TweenPosition> ().ResetToBeginning ();	
		imgItem.GetComponent<TweenRotation> ().ResetToBeginning ();
		imgItem.GetComponent<TweenPosition> ().PlayForward ();
		imgItem.GetComponent<TweenRotation> ().PlayForward ();

		lblItemName.GetComponent<TweenScale> ().ResetToBeginning ();
		lblItemName.GetComponent<TweenScale> ().PlayForward ();

		lblItemDescription.GetComponent<TweenPosition> ().ResetToBeginning ();	
		lblItemDescription.GetComponent<TweenRotation> ().ResetToBeginning ();
		lblItemDescription.GetComponent<TweenPosition> ().PlayForward ();
		lblItemDescription.GetComponent<TweenRotation> ().PlayForward ();

		imgCategoryFrame.GetComponent<TweenPosition> ().ResetToBeginning ();	
		imgCategoryFrame.GetComponent<TweenRotation> ().ResetToBeginning ();
		imgCategoryFrame.GetComponent<TweenPosition> ().PlayForward ();
		imgCategoryFrame.GetComponent<TweenRotation> ().PlayForward ();

		imgRare.GetComponent<TweenScale> ().ResetToBeginning ();
		imgRare.GetComponent<TweenScale>().PlayForward();

		imgItem.sprite2D = parts.sprite;
		lblItemName.text = parts.GetName();
		lblItemDescription.text = parts.GetDiscription();
		// Only categories "2", "3" and "4" set the frame sprite and the localized label; any other
		// value leaves both as they were.
		switch (parts.category)
		{
			case "2":
				imgCategoryFrame.spriteName = "category_enemy";
				lblCategory.text = Localization.Get ("edit_screen_top_screen_4");
				break;
			case "3":
				imgCategoryFrame.spriteName = "category_gimmick";
				lblCategory.text = Localization.Get ("edit_screen_top_screen_3");
				break;
			case "4":
				imgCategoryFrame.spriteName= "category_seal";
				lblCategory.text = Localization.Get ("edit_screen_top_screen_5");
				break;
			default:
				break;
		}

		// Rarities 2, 3 and 4 each get their own badge; every other value, including 1, shows
		// rare_normal.
		switch (parts.rare)
		{
		case 2:
			imgRare.spriteName = "rare_rare"; break;
		case 3:
			imgRare.spriteName = "rare_high_rare";break;
		case 4:
			imgRare.spriteName = "rare_super_rare";break;
		default:
			imgRare.spriteName = "rare_normal";break;
		}

	}

	public void OnClickDetailClose()
	{
		// Clicks are ignored until ClosePanelOK has run, so the frame cannot be reversed while it
		// is still opening.
		if (canClosePanel) {
						SoundManager.PlaySE ("CloseWindow", 1f, 0f, false);
						detailFrame.GetComponent<TweenPosition> ().PlayReverse ();
						starEffect.SetActive (false);
				}
	}

	public void DetailPanelAnimationFinished()
	{
			// A factor of zero means the frame tween has run back to its start, which happens only
			// after the reverse close animation.
			if (detailFrame.GetComponent<TweenPosition> ().tweenFactor == 0f) 
			{
					Destroy (gameObject);
			}
			else{
					starEffect.SetActive(true);
					Invoke ("ClosePanelOK", 1.5f);
				}
	}

	private void ClosePanelOK()
	{
		canClosePanel = true;
	}
}
