// Stand-in for iTween (not iTween): MoveTo moves the object's local position in a straight line over
// "time" seconds, to "position" or to "x"; Count tells how many moves still run on an object.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
    }

    Vector3 from, to;
    float time, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween move = target.AddComponent<iTween>();
        move.from = target.transform.localPosition;
        move.to = args.ContainsKey("position") ? (Vector3)args["position"] : new Vector3(Convert.ToSingle(args["x"]), move.from.y, move.from.z);
        move.time = Convert.ToSingle(args["time"]);
    }

    public static int Count(GameObject target) => target.components.OfType<iTween>().Count();

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.localPosition = Vector3.Lerp(from, to, elapsed / time);
        if (elapsed >= time)
        {
            Destroy(this);
        }
    }
}
