/*
 * Plays a dance while any collider is inside the trigger and a wait animation otherwise, only when
 * the active scene is named Level. The trigger callbacks push true or false into hit.
 * DistinctUntilChanged drops the repeated values from OnTriggerStay2D, and Switch disposes the
 * running coroutine whenever the value flips, so leaving mid-dance cuts straight to the wait
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using Decorations;

namespace Decorations
{
    public class Tyranorin : MonoBehaviour
    {
        public Script_SpriteStudio_Root root;

        /// <summary>
        /// Starts as false, so subscribing in Start begins with PlayWait at once.
        /// </summary>
        BehaviorSubject<bool> hit = new BehaviorSubject<bool>(false);

        void Start()
        {
            if (SceneManager.GetActiveScene().name != "Level")
                return;

            hit
                .DistinctUntilChanged()
                .Select(x =>
                {
                    // Each change of value starts a new coroutine; TakeUntilDestroy ends the chain
                    // when the object is destroyed.
                    if (x)
                        return Observable.FromMicroCoroutine(() => PlayDance());
                    else
                        return Observable.FromMicroCoroutine(() => PlayWait());
                })
                .Switch()
                .TakeUntilDestroy(gameObject)
                .Subscribe()
                ;
        }

        /// <summary>
        /// No tag filter is applied, so any collider starts the dance.
        /// </summary>
        void OnTriggerEnter2D(Collider2D otherCollider)
        {
            hit.OnNext(true);
        }

        void OnTriggerStay2D(Collider2D otherCollider)
        {
            hit.OnNext(true);
        }

        void OnTriggerExit2D(Collider2D otherCollider)
        {
            hit.OnNext(false);
        }

        IEnumerator PlayDance()
        {
            root.AnimationPlay(0, 1);
            while (root.StatusIsPlaying)
                yield return null;
            SoundManager.PlaySE("DecoTyranorin");
            root.AnimationPlay(1, 0);
        }

        IEnumerator PlayWait()
        {
            root.AnimationPlay(2, 0);
            // Loops forever to keep the wait observable alive until Switch replaces it.
            while (true)
                yield return null;
        }
    }
}
