// Stand-in for iTween, which can't be had here: MoveTo moves an object to "position" over "time"
// seconds, evenly, one step each frame. Positions are not nested, so "islocal" changes nothing.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float duration, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.duration = Convert.ToSingle(args["time"]);
        tween.elapsed = 0;
    }

    void Update()
    {
        if (elapsed >= duration)
            return;
        elapsed = Math.Min(elapsed + Time.deltaTime, duration);
        transform.position = from + (to - from) * (elapsed / duration);
    }
}
