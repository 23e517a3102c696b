/*
 * Collectable whose Get runs the Getting hook at most once, only while playing, then destroys it
 * after DestroyTime.
 */
using UnityEngine;

public class ItemBase : GimmickBase {
    private bool isGet;
    public ItemTag itemTag;
    protected float DestroyTime = 0.01f;

    public void Get() {
        if (GameManager.IsPlaying() && !isGet) {
            isGet = true;
            Getting();
            Destroy(gameObject, DestroyTime);
        }
    }

    protected virtual void Getting() {

    }
}
