/*
 * Plays two goal animations once each when the player's body enters its trigger, using sprites and
 * animations set in the inspector and exposed through properties.
 */
using UnityEngine;

public class GoalAnimation : GimmickBase {
    [SerializeField]
    private SsSprite chayaSsSprite;
    public SsSprite ChayaSsSprite {
        get {
            return chayaSsSprite;
        }
        set {
            chayaSsSprite = value;
        }
    }

    [SerializeField]
    private SsSprite koyaSsSprite;
    public SsSprite KoyaSsSprite {
        get {
            return koyaSsSprite;
        }
        set {
            koyaSsSprite = value;
        }
    }

    [SerializeField]
    private SsAnimation chayaAnimation;
    public SsAnimation ChayaAnimation {
        get {
            return chayaAnimation;
        }
        set {
            chayaAnimation = value;
        }
    }

    [SerializeField]
    private SsAnimation koyaAnimation;
    public SsAnimation KoyaAnimation {
        get {
            return koyaAnimation;
        }
        set {
            koyaAnimation = value;
        }
    }


    void OnTriggerEnter2D(Collider2D col) {
        if (col.tag == "PlayerBody") {
            // The overload taking a sprite runs each animation on its own sprite instead of the
            // inherited ssSprite; a play count of 1 plays it once.
            ChangeAnime(ChayaSsSprite, ChayaAnimation, 1);
            ChangeAnime(KoyaSsSprite, KoyaAnimation, 1);
        }
    }
}
