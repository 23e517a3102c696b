// Stand-in for the EMTransition screen transition: nothing is drawn; Play runs for `duration` seconds on the loop, then onTransitionComplete is invoked.
using UnityEngine;
using UnityEngine.Events;

public class EMTransition : MonoBehaviour
{
    public float duration = 1f;
    public bool flip;
    public bool flipAfterAnimation;
    public UnityEvent onTransitionComplete = new UnityEvent();

    bool playing;
    float elapsed;

    public void Play()
    {
        playing = true;
        elapsed = 0f;
    }

    // Reverses the transition curve (in becomes out); here only the direction flag turns.
    public void FlipAnimationCurve()
    {
        flip = !flip;
    }

    void Update()
    {
        if (!playing) return;
        elapsed += Time.unscaledDeltaTime;
        if (elapsed < duration) return;
        playing = false;
        if (flipAfterAnimation) FlipAnimationCurve();
        onTransitionComplete.Invoke();
    }
}
