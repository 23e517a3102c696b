/*
 * Draws one world button of the journey map from a server dictionary and sends clicks to delegates
 * set by its owner. The JourneyWorldData setter reads IsUnlocked and ShowUnlock, so both must be
 * set before the data is assigned. Without data, or when the world is locked, the button is
 * disabled.
 */
using System.Collections;
using UnityEngine;
using Utilities.Nintsuku;

public class JourneyWorldItem : MonoBehaviour
{
    public delegate void SelectJourneyWorldDelegate(string game_id, int index);

    public delegate void UnlockJourneyWorldDelegate(string game_id, int index);

    public int indexNumber;

    public UILabel lblTitle;

    public UILabel lblArea;

    public GameObject lockArea;

    public UISprite imgLock;

    public string clearedSpriteName;

    public GameObject imgNew;

    public GameObject btnUnlock;

    [HideInInspector]
    public bool IsCleared;

    [HideInInspector]
    public bool IsUnlocked;

    [HideInInspector]
    public bool ShowUnlock;

    public SelectJourneyWorldDelegate SelectedDelegate;

    public UnlockJourneyWorldDelegate UnlockDelegate;

    private IDictionary journeyWorldData;
    public IDictionary JourneyWorldData
    {
        get
        {
            return this.journeyWorldData;
        }
        set
        {
            this.journeyWorldData = value;

            // The title is set before the null check, so it shows the index even when the data is
            // missing.
            this.lblTitle.text = this.indexNumber.ToString("D");

			if (this.journeyWorldData != null)
			{
				// Only the exact string "1" counts as cleared. A cleared world keeps its button
				// active and swaps both its sprite and its pressed sprite.
				this.IsCleared = (string)this.journeyWorldData ["clear"] == "1";
	
				if (this.IsCleared)
				{
					this.GetComponent<UISprite>().spriteName = this.clearedSpriteName;
					this.GetComponent<UIButton>().normalSprite = this.clearedSpriteName;
				}
				else
				{
					if (!this.IsUnlocked)
					{
						// A locked world either shows the unlock button or shows the lock area. In
						// both cases clicks on the world button are turned off.
						if (ShowUnlock)
						{
							btnUnlock.SetActive(true);
							this.imgLock.enabled = false;
							this.lblTitle.enabled = false;
							this.lblArea.enabled = false;
							this.GetComponent<UIButton>().enabled = false;
							this.GetComponent<ButtonAnimation>().enabled = false;
						}
						else
						{
							this.lockArea.SetActive(true);
							this.GetComponent<UIButton>().enabled = false;
							this.GetComponent<ButtonAnimation>().enabled = false;
							this.lblTitle.enabled = false;
							this.lblArea.enabled = false;
						}
					}
					else if (PlayerPrefs.GetInt("JourneyWorldItem" + this.indexNumber.ToString("D"), 1) == 1)
					{
						this.imgNew.SetActive(true);
					}
				}

			} else {
				lockArea.SetActive (true);
				this.imgLock.enabled = false;
				this.lblTitle.enabled = false;
				this.lblArea.enabled = false;
				this.GetComponent<UIButton>().enabled = false;
				this.GetComponent<ButtonAnimation>().enabled = false;
			}
        }
    }

    public void OnClickWorld()
    {
        // Clicks on worlds that are not unlocked are ignored.
        if (this.IsUnlocked)
        {
            if (this.SelectedDelegate != null)
            {
                this.SelectedDelegate((string) this.journeyWorldData["game_id"], this.indexNumber);
            }
        }
    }

    public void OnClickUnlockWorld()
    {
        if (this.UnlockDelegate != null)
        {
            // Reads game_id from the assigned data, so this needs JourneyWorldData to be set and
            // not null.
            this.UnlockDelegate((string)this.journeyWorldData["game_id"], this.indexNumber);
        }
    }
}
