// Stand-in for the older SpriteStudio player (SsSprite, SsAnimation): nothing is drawn; an animation plays for its frame count on the loop, then AnimationFinished runs.
using UnityEngine;

public class SsAnimation
{
    public int FPS = 30;
    public int EndFrame = 29;
}

public class SsSprite : MonoBehaviour
{
    public delegate void AnimationCallback(SsSprite sprite);

    public AnimationCallback AnimationFinished;

    // Times the animation plays before it finishes; 0 plays it forever.
    public int PlayCount = 1;
    public float StartFrame;

    // A sprite given no animation plays one of the default length.
    static readonly SsAnimation none = new SsAnimation();

    SsAnimation animation;
    bool told;
    bool playing;
    int playsDone;

    public float _animeFrame;

    public float _endAnimeFrame { get { return (animation ?? none).EndFrame; } }

    public SsAnimation Animation
    {
        get { return animation; }
        set
        {
            animation = value;
            ResetAnimationStatus();
            told = true;
            playing = value != null;
        }
    }

    public void ChangeAnimation(SsAnimation anime)
    {
        Animation = anime;
    }

    public void ResetAnimationStatus()
    {
        _animeFrame = StartFrame;
        playsDone = 0;
    }

    public void Play()
    {
        told = true;
        if (!playing && _animeFrame >= _endAnimeFrame) ResetAnimationStatus();
        playing = true;
    }

    public void Pause()
    {
        told = true;
        playing = false;
    }

    void Start()
    {
        if (!told) Play();
    }

    void Update()
    {
        if (!playing) return;
        var clip = animation ?? none;
        _animeFrame += Time.deltaTime * clip.FPS;
        while (playing && _animeFrame > clip.EndFrame + 0.0001f)
        {
            playsDone++;
            if (PlayCount > 0 && playsDone >= PlayCount)
            {
                _animeFrame = clip.EndFrame;
                playing = false;
                if (AnimationFinished != null) AnimationFinished(this);
                return;
            }
            _animeFrame -= clip.EndFrame + 1 - StartFrame;
        }
    }
}
