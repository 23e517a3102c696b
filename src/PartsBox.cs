/*
 * Shows one inventory slot as a clickable box and forwards clicks. Assigning BoxData with null
 * blanks every image and label and the button. Any other value fills the icon, count, category
 * frame, rarity art and new and favorite badges from the data, and the value is then stored.
 * OnClickBox passes the stored data to ShowDetailDelegate.
 */
using UnityEngine;

public class PartsBox : MonoBehaviour
{
    public UI2DSprite imgParts;

    public UILabel lblCount;

    public UISprite imgRare;

    public UISprite imgRareFrame;

    public UISprite imgCountFrame;

    public UISprite imgNew;

    public UISprite imgHeart;

    public PartsBoxDelegate ShowDetailDelegate;

    private BoxData boxData;

    public BoxData BoxData
    {
        get
        {
            return boxData;
        }
        set
        {
            // Null clears the slot: every visual and the button are disabled, so the empty box
            // cannot be clicked.
            if (value == null)
            {
                imgParts.enabled = false;
                lblCount.enabled = false;
                GetComponent<UIButton>().enabled = false;
                imgRare.enabled = false;
                imgRareFrame.enabled = false;
                imgCountFrame.enabled = false;
                imgNew.enabled = false;
                imgHeart.enabled = false;
            }
            else
            {
                imgParts.enabled = true;
                lblCount.enabled = true;
                GetComponent<UIButton>().enabled = true;
                imgRare.enabled = true;
                imgRareFrame.enabled = true;
                imgCountFrame.enabled = true;
                imgParts.sprite2D = value.parts.sprite;
                lblCount.text = value.count.ToString();
                // Categories "2", "3" and "4" restyle the box's own sprite and the count frame;
                // other categories leave both as they were.
                switch (value.parts.category)
                {
                    case "2":
                        GetComponent<UISprite>().spriteName = "frame_enemy";
                        imgCountFrame.spriteName = "frameparts_enemy";
                        break;
                    case "3":
                        GetComponent<UISprite>().spriteName = "frame_gimmick";
                        imgCountFrame.spriteName = "frameparts_gimmick";
                        break;
                    case "4":
                        GetComponent<UISprite>().spriteName = "frame_seal";
                        imgCountFrame.spriteName = "frameparts_seal";
                        break;
                }
                // Rarities 2, 3 and 4 map to rare, high-rare and super-rare art; every other
                // value, such as 1 or 0, uses normal art.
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
                // The button's normal sprite is copied from the frame just chosen; without this
                // the button would restore its previous frame when it returns to the normal state.
                GetComponent<UIButton>().normalSprite = GetComponent<UISprite>().spriteName;
                imgNew.enabled = value.isNew;
                imgHeart.enabled = value.isFavorite;
            }
            // Stored after the visuals so the getter and OnClickBox see the data now on screen,
            // including null for an empty slot.
            boxData = value;
        }
    }

    public void SetIrregularColor()
    {
    }

    public void OnClickBox()
    {
        if (ShowDetailDelegate != null)
        {
            // Passes the stored data, which is null for an empty slot.
            ShowDetailDelegate(boxData);
        }
    }
}
