// Stand-in for SpriteStudio 5's animation player (root, draw manager, prefab control, animation data): nothing is drawn; an animation plays for its frame count on the loop, then its end callback runs.
using System.Collections.Generic;
using UnityEngine;

namespace Library_SpriteStudio.Data
{
    public class Animation
    {
        public string Name = string.Empty;
        public int CountFrame = 30;
        public int FramePerSecond = 30;
    }
}

// The animations a root knows. Without art data a root knows them only by the names and indices the code asks for:
// asking for an unknown one adds it, with the default frame count.
public class Script_SpriteStudio_DataAnimation
{
    public Library_SpriteStudio.Data.Animation[] ListDataAnimation = { new Library_SpriteStudio.Data.Animation() };

    internal int Index(string name)
    {
        for (int i = 0; i < ListDataAnimation.Length; i++)
            if (ListDataAnimation[i].Name == name) return i;
        var list = new List<Library_SpriteStudio.Data.Animation>(ListDataAnimation);
        list.Add(new Library_SpriteStudio.Data.Animation { Name = name });
        ListDataAnimation = list.ToArray();
        return ListDataAnimation.Length - 1;
    }

    internal Library_SpriteStudio.Data.Animation At(int index)
    {
        if (index >= ListDataAnimation.Length)
        {
            var list = new List<Library_SpriteStudio.Data.Animation>(ListDataAnimation);
            while (list.Count <= index) list.Add(new Library_SpriteStudio.Data.Animation());
            ListDataAnimation = list.ToArray();
        }
        return ListDataAnimation[index];
    }
}

public class Script_SpriteStudio_ManagerDraw : MonoBehaviour
{
}

public class Script_SpriteStudio_ControlPrefab : MonoBehaviour
{
}

public class Script_SpriteStudio_Root : MonoBehaviour
{
    public enum PlayStyle { NO_CHANGE = -1, NORMAL = 0, PINGPONG = 1 }

    // Returning false destroys the root's object when the animation ends.
    public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root scriptRoot, GameObject objectControl);

    public Script_SpriteStudio_DataAnimation DataAnimation = new Script_SpriteStudio_DataAnimation();
    public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;
    public FunctionCallBackPlayEnd FunctionPlayEnd;

    // Times an animation plays before it ends; 0 plays it forever.
    public int TimesPlay = 1;
    public bool FlagHideForce;
    // Plays on while the game's time is stopped.
    public bool isIgnorePause;

    bool started;
    bool paused;
    float frame;
    float rate = 1f;
    int playsLeft;

    public int IndexAnimation { get; private set; }

    public bool StatusIsPlaying { get; private set; }

    public int FrameNoNow { get { return (int)frame; } }

    public int IndexGetAnimation(string name)
    {
        return DataAnimation.Index(name);
    }

    public bool AnimationPlay(int No = -1, int TimesPlay = -1, int FrameInitial = -1, float RateTime = 0f,
        PlayStyle KindStylePlay = PlayStyle.NO_CHANGE, string LabelRangeStart = "", int FrameRangeOffsetStart = int.MinValue,
        string LabelRangeEnd = "", int FrameRangeOffsetEnd = int.MaxValue)
    {
        started = true;
        if (No >= 0) IndexAnimation = No;
        DataAnimation.At(IndexAnimation);
        if (TimesPlay >= 0) this.TimesPlay = TimesPlay;
        if (RateTime != 0f) rate = RateTime;
        frame = FrameInitial >= 0 ? FrameInitial : 0;
        playsLeft = this.TimesPlay;
        paused = false;
        StatusIsPlaying = true;
        return true;
    }

    public void AnimationPause(bool FlagSwitch)
    {
        paused = FlagSwitch;
    }

    void Start()
    {
        if (!started) AnimationPlay();
    }

    void Update()
    {
        if (!StatusIsPlaying || paused) return;
        var animation = DataAnimation.At(IndexAnimation);
        frame += (isIgnorePause ? Time.unscaledDeltaTime : Time.deltaTime) * animation.FramePerSecond * rate;
        while (StatusIsPlaying && frame + 0.0001f >= animation.CountFrame)
        {
            if (playsLeft == 1)
            {
                frame = animation.CountFrame - 1;
                StatusIsPlaying = false;
                if (FunctionPlayEnd != null && !FunctionPlayEnd(this, null)) Destroy(gameObject);
                return;
            }
            if (playsLeft > 1) playsLeft--;
            frame -= animation.CountFrame;
        }
    }
}
