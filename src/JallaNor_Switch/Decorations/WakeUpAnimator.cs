/*
 * Keeps a sprite animation asleep, either hidden or playing sleepAnimation, until a collider whose
 * tag contains PlayerBody enters the trigger, then plays wakeUpAnimations in order. The done flag
 * blocks repeat triggers while a sequence runs. With recycle it is cleared when the WakeUp
 * coroutine completes; otherwise the object destroys itself at the end of the sequence.
 * ObserveWakeUp exposes a subject that emits once for each accepted trigger, which WakeUpSound
 * subscribes to. Outside the Level scene the collider is disabled and no sleep state is set.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

namespace Decorations
{
    /// <summary>
    /// プレイヤーがコライダーに触れたらアニメを再生します。
    /// </summary>
    public class WakeUpAnimator : MonoBehaviour
    {
        public Script_SpriteStudio_Root root;
        public Collider2D collider;
        /// <summary>
        /// スリープアニメーション中に非表示にするか。
        /// </summary>
        public bool hiddenInSleep;
        /// <summary>
        /// スリープアニメーション番号
        /// </summary>
        public int sleepAnimation;
        /// <summary>
        /// トリガーのリスト。先頭から順に再生します。
        /// </summary>
        public List<int> wakeUpAnimations = new List<int>();
        /// <summary>
        /// トリガーアニメをループさせるか
        /// </summary>
        public bool loop;
        /// <summary>
        /// 再生終了後もう一回トリガーを有効にするか
        /// </summary>
        public bool recycle;
        /// <summary>
        /// Sleep解除アニメを再生する前の待ち時間。
        /// </summary>
        public float delay;

        /// <summary>
        /// Set on each accepted trigger so the sequence cannot restart while it is running.
        /// </summary>
        bool done;

        Subject<Unit> wakeUp;

        public IObservable<Unit> ObserveWakeUp()
        {
            // Created on first request; until someone asks, the OnNext in OnTriggerEnter2D is
            // skipped by its null check.
            return wakeUp ?? (wakeUp = new Subject<Unit>());
        }

        /// <summary>
        /// Unity calls Reset in the editor; it fills the root from child objects and the collider
        /// from this object.
        /// </summary>
        void Reset()
        {
            root = GetComponentInChildren<Script_SpriteStudio_Root>();
            collider = GetComponent<Collider2D>();
        }

        void OnDestroy()
        {
            // wakeUp is null if ObserveWakeUp was never called.
            wakeUp?.Dispose();
        }

        void Start()
        {
            // Levelシーン以外ではトリガ―とスリープ状態を無効化
            if (SceneManager.GetActiveScene().name != "Level")
            {
                // Turning the collider off means OnTriggerEnter2D never runs in other scenes.
                collider.enabled = false;
                return;
            }

            if (hiddenInSleep)
            {
                root.gameObject.SetActive(false);
            }
            else
            {
                root.AnimationPlay(sleepAnimation, -1);
            }
        }

        void OnTriggerEnter2D(Collider2D otherCollider)
        {
            // Uses Contains rather than equality, so any tag that includes PlayerBody qualifies.
            if (!otherCollider.tag.Contains("PlayerBody"))
                return;
            if (done)
                return;
            done = true;
            if (!root.gameObject.activeSelf)
            {
                root.gameObject.SetActive(true);
            }
            if (recycle)
            {
                // With recycle, completion of the coroutine clears done so the next entry can play
                // the sequence again.
                WakeUp()
                    .ToObservable()
                    .TakeUntilDestroy(gameObject)
                    .Subscribe(_ => done = false)
                    ;
            }
            else
            {
                WakeUp()
                    .ToObservable()
                    .TakeUntilDestroy(gameObject)
                    .Subscribe()
                    ;
            }
            // Emitted as soon as the coroutine has been started; delay holds back only the
            // animations.
            wakeUp?.OnNext(Unit.Default);
        }

        IEnumerator WakeUp()
        {
            if (delay > 0)
                yield return new WaitForSeconds(delay);
            // Every entry but the last plays once, in order; for [4, 5, 6] this plays 4, then 5,
            // and 6 is played below. The list needs at least one entry, since Last() throws on an
            // empty list.
            for (int i = 0; i < wakeUpAnimations.Count - 1; i++)
            {
                root.AnimationPlay(wakeUpAnimations[i], 1);
                while (root.StatusIsPlaying)
                    yield return null;
            }
            // The last entry is passed 0 when loop is set and 1 otherwise.
            root.AnimationPlay(wakeUpAnimations.Last(), loop ? 0 : 1);
            while (root.StatusIsPlaying)
                yield return null;
            // Without recycle the object is removed once the last animation stops playing.
            if (!recycle)
                Destroy(gameObject);
        }
    }
}
