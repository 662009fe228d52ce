// Stand-in for the iTween tween plug-in: each tween is a component on its target that moves a value
// linearly in game time after an optional delay, then ends (or goes back and forth until stopped).
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType
    {
        pingPong
    }

    Hashtable args;
    Func<Vector3> read;
    Func<Vector3, Vector3> goal;
    Action<Vector3> write;
    Vector3 from, to;
    float time, delay, elapsed;
    bool begun, pingPong, stopped;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            hash.Add(args[i], args[i + 1]);
        }
        return hash;
    }

    /// <summary>
    /// Sends each value from "from" to "to" (float or int) to the target's "onupdate" method; the
    /// last one is exactly "to".
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Add(target, args,
            () => new Vector3(Convert.ToSingle(args["from"]), 0f, 0f),
            start => new Vector3(Convert.ToSingle(args["to"]), 0f, 0f),
            value => target.SendMessage((string)args["onupdate"], value.x));
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("x", scale.x, "y", scale.y, "z", scale.z, "time", time));
    }

    /// <summary>
    /// An axis left out of "x", "y", "z" keeps its scale.
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Add(target, args,
            () => target.transform.localScale,
            start => new Vector3(Get(args, "x", start.x), Get(args, "y", start.y), Get(args, "z", start.z)),
            value => target.transform.localScale = value);
    }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        FadeTo(target, Hash("alpha", alpha, "time", time));
    }

    /// <summary>
    /// Moves the alpha of the target's SpriteRenderer colour.
    /// </summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        SpriteRenderer renderer = target.GetComponent<SpriteRenderer>();
        Add(target, args,
            () => new Vector3(renderer.color.a, 0f, 0f),
            start => new Vector3(Get(args, "alpha", start.x), 0f, 0f),
            value => renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, value.x));
    }

    /// <summary>
    /// Ends every tween of the target where it stands, without its oncomplete.
    /// </summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween each in target.components.OfType<iTween>())
        {
            each.stopped = true;
            Destroy(each);
        }
    }

    static float Get(Hashtable args, string key, float otherwise)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    static void Add(GameObject target, Hashtable args, Func<Vector3> read, Func<Vector3, Vector3> goal, Action<Vector3> write)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.read = read;
        tween.goal = goal;
        tween.write = write;
        tween.time = Convert.ToSingle(args["time"]);
        tween.delay = Get(args, "delay", 0f);
        tween.pingPong = Equals(args["looptype"], LoopType.pingPong);
    }

    /// <summary>
    /// The start value is read when the delay is over; a time of 0 ends at the first frame.
    /// </summary>
    void Update()
    {
        if (stopped)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        if (!begun)
        {
            from = read();
            to = goal(from);
            begun = true;
        }
        float t = time > 0f ? (elapsed - delay) / time : 1f;
        if (pingPong)
        {
            t %= 2f;
            write(Lerp(t > 1f ? 2f - t : t));
            return;
        }
        if (t < 1f)
        {
            write(Lerp(t));
            return;
        }
        write(to);
        stopped = true;
        Destroy(this);
        if (args.ContainsKey("oncomplete"))
        {
            GameObject completeTarget = (GameObject)args["oncompletetarget"] ?? gameObject;
            completeTarget.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
        }
    }

    Vector3 Lerp(float t)
    {
        return from + new Vector3((to.x - from.x) * t, (to.y - from.y) * t, (to.z - from.z) * t);
    }
}
