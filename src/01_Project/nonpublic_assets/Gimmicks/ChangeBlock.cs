/*
 * A question block that reacts once to a linked trigger: Start, after the base setup, hooks Appear
 * into the trigger's delegate, and the first call switches the SpriteStudio animation to
 * "defo_get" and spawns a copy of GotItem one unit above the block. The isOn flag makes any later
 * trigger call do nothing.
 */
using UnityEngine;

[RequireComponent (typeof(SpriteRenderer))]
public class ChangeBlock : QuestionBlock
{
    public SpecialBlockTriger trigger;

    public Script_SpriteStudio_Root blockAnime;

    public GameObject GotItem;

    bool isOn = false;

    protected override void Start()
    {
        base.Start();
        if (trigger != null) {
            // Plain assignment, so any delegate already set on this trigger is replaced.
            trigger.trigerOnDelegate = Appear;
        }
    }

    protected void Appear(){
        if (isOn)
            return;
        isOn = true;
        ChangeAnime ("defo_get", 1);
        var child = Instantiate (GotItem, transform.parent);
        // The copy shares the block's parent, so it sits one unit above the block in world space.
        child.transform.position = new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z);
    }

    void resetOpened()
    {
        isOpened = false;
    }

    [HideInInspector]
    /// <summary>
    /// 実験用
    /// </summary>
    public void Open(){
        Opening ();
    }

    protected virtual bool ChangeAnime(string name, int timesPlay)
    {
        // If the named animation is already the current one, nothing is replayed and false is
        // returned.
        if (blockAnime.IndexAnimation == blockAnime.IndexGetAnimation (name))
        {
            return false;
        }
        blockAnime.AnimationPlay(blockAnime.IndexGetAnimation(name), timesPlay, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        return true;
    }
}
