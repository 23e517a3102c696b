// Stand-in for iTween, as far as the game uses it: ScaleTo brings the scale to its end over "time" seconds on the loop, then sends "oncomplete".
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from;
    Vector3 to;
    float time;
    float elapsed;
    string onComplete;
    GameObject onCompleteTarget;

    // Takes "time", "x"/"y"/"z" (or "scale"), "oncomplete" and "oncompletetarget".
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.localScale;
        tween.to = args.ContainsKey("scale") ? (Vector3)args["scale"] : tween.from;
        if (args.ContainsKey("x")) tween.to.x = System.Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) tween.to.y = System.Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) tween.to.z = System.Convert.ToSingle(args["z"]);
        tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        transform.localScale = Vector3.Lerp(from, to, t);
        if (t < 1f) return;
        Destroy(this);
        if (onComplete != null && onCompleteTarget != null)
            onCompleteTarget.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
    }
}
