/*
 * Spawner that, on a timer, sends out komuzoObject copies up to komuzoNumber, skipping a turn when
 * its leftward ray hits something. Each spawn plays a charge animation, instantiates at the spawn
 * point, and plays the making animation before the timer resumes.
 */
using UnityEngine;

public class KomuzoFactory : GimmickBase {
    public GameObject komuzoObject;
    public GameObject rayCastPosition;
    public GameObject komuzoSpawnPosition;
    public SsAnimation makingAnimation;
    public SsAnimation standAnimation;
    public SsAnimation chargeAnimation;
    public SsAnimation endAnimation;


    public int komuzoNumber = 10;
    public float createIntervalTime = 3.0f;
    public float rayCastDistance = 0.5f;

    private int instanceCount;

    private CommonLib.Timer timer;
    bool isEnable = true;

    protected override void Start() {
        base.Start();
        timer = new CommonLib.Timer();
        timer.waitingTime = createIntervalTime;
        ChangeAnime(endAnimation, LoopAnimationFlag);
    }

    protected override void StatusUpdate() {
        base.StatusUpdate();
        if (isEnable) {
            if (timer.Update()) {
                instantiate();
            }
            else if (timer.Enable) {
                // While the timer is enabled but not yet due, the stand animation holds.
                ChangeAnime(standAnimation, LoopAnimationFlag);
            }
        }
    }


    void instantiate() {
        var checkHit = checkNotHitRayCast();
        if (checkHit) {
            ChangeAnime(standAnimation, LoopAnimationFlag);
        }
        else {
            // Chained handlers: the end of the charge spawns and installs the next handler before
            // starting the making animation, whose end counts the spawn; with komuzoNumber 10, the
            // tenth count disables the factory.
            ssSprite.AnimationFinished = (sprite) => {
                //一度出したら、作られたアニメーションとしてもどす
                Instantiate(komuzoObject, komuzoSpawnPosition.transform.position, Quaternion.identity);
                ssSprite.AnimationFinished = (sprite2) => {
                    ssSprite.AnimationFinished = null;
                    instanceCount++;
                    timer.Enable = true;
                    if (komuzoNumber <= instanceCount) {
                        isEnable = false;
                        ChangeAnime(endAnimation, LoopAnimationFlag);
                    }
                };
                ChangeAnime(makingAnimation, 1);
            };
            // Stays off through the whole sequence and is turned back on only in the last handler.
            timer.Enable = false;
            ChangeAnime(chargeAnimation, 1);
        }
    }

    bool checkNotHitRayCast() {
        // Masks out Player and Item only; the ray runs left from rayCastPosition and converts to
        // true when it hits a collider.
        var layerMask = ~((1 << LayerMask.NameToLayer("Player"))
            | (1 << LayerMask.NameToLayer("Item")));
        var hitCheck = Physics2D.Raycast(rayCastPosition.transform.position, Vector3.right * -1, rayCastDistance, layerMask);
        return hitCheck;
    }
        
}
