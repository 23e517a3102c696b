/*
 * Reveals a reward box holding a part from a drop or a gacha result, or a coin amount. A caller
 * first assigns DropPartsData, GachaData or CoinsBoxData. Each resets the sprite animation to play
 * once, picks the opening animation and installs the callback that runs when it ends. The caller
 * then calls Open, which starts playback and schedules Opened. The end callback shows the
 * contents, plays a sound and runs the scale tween. A new part raises a flag and goes to
 * NewPartsDelegate a quarter second later; otherwise the box is marked opened and OpenedDelegate
 * receives index.
 */
using UnityEngine;
using Utilities.Jallerio;

public class DropPartsBox : PartsBox
{
    /// <summary>
    /// Position of this box among its siblings; it is passed to OpenedDelegate and tested in
    /// Opened, so boxes 0, 6, 12 and so on are centered.
    /// </summary>
    public int index;

    /// <summary>
    /// Set once the reveal is done: by the end callbacks, by ShowDetail for new parts, or by Opened
    /// for boxes whose contents are not new.
    /// </summary>
    public bool isOpened;

    public SsSprite ssSprite;

    public IntegerDelegate OpenedDelegate;

    public PartsDelegate NewPartsDelegate;

    [HeaderAttribute("つづら")]
    public UISprite imgPartsFrame;

    public SsAnimation ssAnimeBronzeOpen;

    public SsAnimation ssAnimeSilverOpen;

    public SsAnimation ssAnimeGoldOpen;

    public TweenScale tweenScale;

    public GameObject imgNewFlag;

    [HeaderAttribute("千両箱")]
    public GameObject coinsContainer;

    public UILabel lblCoin;

    public TweenScale tweenCoinsScale;

    public SsAnimation ssAnimeCoinsOpen;

    /// <summary>
    /// Decided in Open, before the animation ends; the end callbacks read it to choose between the
    /// new-part path and the plain opened path.
    /// </summary>
    private bool isNewParts;

    private int coinsBoxData;

    /// <summary>
    /// ShowDetail and Open test dropPartsData before gachaData, so if both are set the drop data
    /// wins.
    /// </summary>
    private DropPartsData dropPartsData;

    private GachaData gachaData;

    public int CoinsBoxData
    {
        set
        {
            // Shows the amount as a plus sign and digits, e.g. 150 becomes "+150", and arms the
            // coin opening animation; the box still opens through Open.
            coinsBoxData = value;
            lblCoin.text = "+" + coinsBoxData.ToString("D");
            ssSprite.ResetAnimationStatus();
            ssSprite.PlayCount = 1;
            ssSprite.Animation = ssAnimeCoinsOpen;
            // Coin boxes never take the new-part path: this callback marks the box opened and
            // notifies OpenedDelegate directly.
            ssSprite.AnimationFinished = delegate
            {
                coinsContainer.SetActive(true);
                ssSprite.gameObject.SetActive(false);
                SoundManager.PlaySE("se_housyu");
                tweenScale.enabled = true;
                tweenScale.PlayForward();
                isOpened = true;

                if (OpenedDelegate != null)
                {
                    OpenedDelegate(index);
                }

            };
        }
    }

    /// <summary>
    /// Run through Invoke by name 0.25 s after a new part is revealed; it marks the box opened and
    /// hands the part to NewPartsDelegate, preferring drop data over gacha data.
    /// </summary>
    private void ShowDetail()
    {
        isOpened = true;
        if (NewPartsDelegate != null)
        {
            if (dropPartsData != null)
            {
                NewPartsDelegate(dropPartsData.parts);
            }
            else if (gachaData != null)
            {
                NewPartsDelegate(gachaData.Parts);
            }
        }
    }

    public DropPartsData DropPartsData
    {
        set
        {
            dropPartsData = value;
            ssSprite.ResetAnimationStatus();
            ssSprite.PlayCount = 1;
            // Rarity 1 plays the bronze animation, 2 plays silver, and any other value, including
            // 3 and 4, plays gold.
            switch (dropPartsData.parts.rare)
            {
                case 1:
                    ssSprite.Animation = ssAnimeBronzeOpen;
                    break;
                case 2:
                    ssSprite.Animation = ssAnimeSilverOpen;
                    break;
                default:
                    ssSprite.Animation = ssAnimeGoldOpen;
                    break;
            }
            // Runs when the opening animation ends: it hides the animated sprite, shows the frame,
            // icon and rarity images while keeping the inherited new marker off, then scales the
            // box up.
            ssSprite.AnimationFinished = delegate
            {
                SoundManager.PlaySE("se_housyu");
                imgPartsFrame.gameObject.SetActive(true);
                imgPartsFrame.enabled = true;
                imgParts.enabled = true;
                imgNew.enabled = false;
                imgRare.enabled = true;
                imgRareFrame.enabled = true;

                ssSprite.gameObject.SetActive(false);
                tweenScale.enabled = true;
                tweenScale.PlayForward();
                // New parts show imgNewFlag and leave opening to ShowDetail, which calls
                // NewPartsDelegate instead of OpenedDelegate.
                if (isNewParts)
                {
                    imgNewFlag.SetActive(true);
                    Invoke("ShowDetail", 0.25f);
                }
                else
                {
                    isOpened = true;
                    if (OpenedDelegate != null)
                    {
                        OpenedDelegate(index);
                    }
                }

            };

            imgParts.sprite2D = value.parts.sprite;
            // Only categories "2", "3" and "4" change the frames; any other category keeps
            // whatever frame sprites the objects already have.
            switch (value.parts.category)
            {
                case "2":
                    imgPartsFrame.spriteName = "frame_enemy";
                    imgCountFrame.spriteName = "frameparts_enemy";
                    break;
                case "3":
                    imgPartsFrame.spriteName = "frame_gimmick";
                    imgCountFrame.spriteName = "frameparts_gimmick";
                    break;
                case "4":
                    imgPartsFrame.spriteName = "frame_seal";
                    imgCountFrame.spriteName = "frameparts_seal";
                    break;
            }
            // Rarities 2, 3 and 4 select rare, high-rare and super-rare art, and anything else
            // falls back to normal, so rarity 1 shows normal art behind a bronze animation.
            switch (value.parts.rare)
            {
                case 2:
                    imgRare.spriteName = "rare_rare";
                    imgRareFrame.spriteName = "frame_rare";
                    break;
                case 3:
                    imgRare.spriteName = "rare_high_rare";
                    imgRareFrame.spriteName = "frame_high_rare";
                    break;
                case 4:
                    imgRare.spriteName = "rare_super_rare";
                    imgRareFrame.spriteName = "frame_super_rare";
                    break;
                default:
                    imgRare.spriteName = "rare_normal";
                    imgRareFrame.spriteName = "frame_normal";
                    break;
            }
        }
    }

    /// <summary>
    /// Mirrors DropPartsData for a gacha result, reading the part through gachaData.Parts.
    /// </summary>
    public GachaData GachaData
    {
        set
        {
            gachaData = value;
            ssSprite.ResetAnimationStatus();
            ssSprite.PlayCount = 1;
            switch (gachaData.Parts.rare)
            {
                case 1:
                    ssSprite.Animation = ssAnimeBronzeOpen;
                    break;
                case 2:
                    ssSprite.Animation = ssAnimeSilverOpen;
                    break;
                default:
                    ssSprite.Animation = ssAnimeGoldOpen;
                    break;
            }
            // Same reveal as the drop path, but isNewParts here comes from the gacha result rather
            // than from the inventory.
            ssSprite.AnimationFinished = delegate
            {
                SoundManager.PlaySE("se_housyu");
                imgPartsFrame.gameObject.SetActive(true);
                imgPartsFrame.enabled = true;
                imgParts.enabled = true;
                imgNew.enabled = false;
                imgRare.enabled = true;
                imgRareFrame.enabled = true;

                ssSprite.gameObject.SetActive(false);
                tweenScale.enabled = true;
                tweenScale.PlayForward();
                if (isNewParts)
                {
                    imgNewFlag.SetActive(true);
                    Invoke("ShowDetail", 0.25f);
                }
                else
                {
                    isOpened = true;
                    if (OpenedDelegate != null)
                    {
                        OpenedDelegate(index);
                    }
                }

            };

            imgParts.sprite2D = gachaData.Parts.sprite;
            switch (gachaData.Parts.category)
            {
                case "2":
                    imgPartsFrame.spriteName = "frame_enemy";
                    imgCountFrame.spriteName = "frameparts_enemy";
                    break;
                case "3":
                    imgPartsFrame.spriteName = "frame_gimmick";
                    imgCountFrame.spriteName = "frameparts_gimmick";
                    break;
                case "4":
                    imgPartsFrame.spriteName = "frame_seal";
                    imgCountFrame.spriteName = "frameparts_seal";
                    break;
            }
            switch (value.Parts.rare)
            {
                case 2:
                    imgRare.spriteName = "rare_rare";
                    imgRareFrame.spriteName = "frame_rare";
                    break;
                case 3:
                    imgRare.spriteName = "rare_high_rare";
                    imgRareFrame.spriteName = "frame_high_rare";
                    break;
                case 4:
                    imgRare.spriteName = "rare_super_rare";
                    imgRareFrame.spriteName = "frame_super_rare";
                    break;
                default:
                    imgRare.spriteName = "rare_normal";
                    imgRareFrame.spriteName = "frame_normal";
                    break;
            }
        }
    }

    /// <summary>
    /// Starts the armed animation and runs Opened 0.3 s later; the branches differ only in how
    /// isNewParts is found.
    /// </summary>
    public void Open()
    {
        ssSprite.Play();
        if (dropPartsData != null)
        {
            // Newness must be read before AddMyParts, because once a copy is added GetMyParts
            // finds the part and every drop would look old.
            isNewParts = PartsManager.GetMyParts(dropPartsData.parts.key) == null;
            PartsManager.AddMyParts(dropPartsData.parts.key, 1);
            Invoke("Opened", 0.3f);
        }
        else if (gachaData != null)
        {
            // Gacha parts are not added to the inventory here; newness comes from the result
            // itself.
            isNewParts = gachaData.IsNew;
            Invoke("Opened", 0.3f);
        }
        else
        {
            // Coin boxes leave isNewParts false, so Opened marks them opened.
            Invoke("Opened", 0.3f);
        }
    }

    private void Opened()
    {
        // Boxes at index 0, 6, 12 and so on get a UICenterOnChild and center on themselves.
        if (index % 6 == 0)
        {
            base.gameObject.AddComponent<UICenterOnChild>().CenterOn(base.transform);
        }

        // New parts are marked opened only by ShowDetail, after their detail has been handed on.
        if (!isNewParts)
        {
            isOpened = true;
        }
    }
}
