// Stand-in for the iTween tweening library: each call adds a small tween to the target that moves it
// (position, scale or CanvasGroup alpha) linearly over the time, with the frame loop, and then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    Vector3 from, to;
    bool moving;
    float delay, time, elapsed;
    string kind;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) => Add(target, "move", position, time, 0f);

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var scale = target.transform.localScale;
        var to = new Vector3(Number(args, "x", scale.x), Number(args, "y", scale.y), Number(args, "z", scale.z));
        Add(target, "scale", to, Number(args, "time", 1f), Number(args, "delay", 0f));
    }

    // Fades the target's CanvasGroup to the alpha.
    public static void CanvasTo(GameObject target, float alpha, float time) => Add(target, "canvas", new Vector3(alpha, 0, 0), time, 0f);

    static float Number(Hashtable args, string key, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;

    static void Add(GameObject target, string kind, Vector3 to, float time, float delay)
    {
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.to = to;
        tween.time = time;
        tween.delay = delay;
    }

    Vector3 Value
    {
        get => kind == "move" ? transform.position : kind == "scale" ? transform.localScale : new Vector3(GetComponent<CanvasGroup>().alpha, 0, 0);
        set
        {
            if (kind == "move") transform.position = value;
            else if (kind == "scale") transform.localScale = value;
            else GetComponent<CanvasGroup>().alpha = value.x;
        }
    }

    void Update()
    {
        if (delay > 0) { delay -= Time.deltaTime; return; }
        if (!moving) { moving = true; from = Value; }
        elapsed += Time.deltaTime;
        Value = Vector3.Lerp(from, to, time > 0 ? elapsed / time : 1f);
        if (elapsed >= time) Destroy(this);
    }
}
