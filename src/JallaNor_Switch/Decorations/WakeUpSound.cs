/*
 * Plays up to four sound effects on a WakeUpAnimator's wake-up signal. With animationName empty,
 * each wake-up plays them. Otherwise the wake-up stream is concatenated with the root's start
 * notifications for that animation; Concat subscribes to those only after the wake-up stream
 * completes, and each item from either stream plays the sounds.
 */
using UnityEngine;
using UniRx;

namespace Decorations
{
    /// <summary>
    /// Makes sure a WakeUpAnimator exists on the same object for Reset to find.
    /// </summary>
    [RequireComponent(typeof(WakeUpAnimator))]
    public class WakeUpSound : MonoBehaviour
    {
        public WakeUpAnimator animator;
        /// <summary>
        /// WakeUp開始時に再生するサウンド
        /// </summary>
        public string sound;
        public string sound2;
        public string sound3;
        public string sound4;
        /// <summary>
        /// WakeUp後、このアニメーションの再生開始時に再生する。
        /// </summary>
        public string animationName;

        void Reset()
        {
            animator = GetComponent<WakeUpAnimator>();
        }

        void Start()
        {
            if (string.IsNullOrEmpty(animationName))
            {
                // SubscribeWithState passes this as state, so the lambda captures nothing.
                animator.ObserveWakeUp()
                    .TakeUntilDestroy(gameObject)
                    .SubscribeWithState(this, (_, self) => self.PlaySound())
                    ;
            }
            else
            {
                // ObserveWakeUp creates the animator's subject if needed, so the order in which
                // Start runs on the two components does not matter.
                animator.ObserveWakeUp()
                    .Concat(animator.root.ObserveStart(animationName))
                    .TakeUntilDestroy(gameObject)
                    .SubscribeWithState(this, (_, self) => self.PlaySound())
                    ;
            }
        }

        void PlaySound()
        {
            // Without a SoundManager instance, a warning is logged and no sound plays.
            if (!SingletonMonoBehaviour<SoundManager>.Instance)
            {
                Debug.LogWarning("SoundManager not found.");
                return;
            }
            // Each non-empty name plays and empty slots are skipped, so the four fields need not
            // be filled in order.
            if (!string.IsNullOrEmpty(sound))
            {
                SoundManager.PlaySE(sound);
            }
            if (!string.IsNullOrEmpty(sound2))
            {
                SoundManager.PlaySE(sound2);
            }
            if (!string.IsNullOrEmpty(sound3))
            {
                SoundManager.PlaySE(sound3);
            }
            if (!string.IsNullOrEmpty(sound4))
            {
                SoundManager.PlaySE(sound4);
            }
        }
    }
}
