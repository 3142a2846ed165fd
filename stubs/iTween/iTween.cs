// Stand-in for iTween, the third-party tweening library: a tween is a component on the target object that moves,
// scales or tweens a value frame by frame, and calls "onupdate"/"oncomplete" methods by name on a target object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutCubic, easeInOutQuint }

    public enum LoopType { none, loop }

    private string type;
    private Hashtable args;
    private Vector3[] points;
    private float duration;
    private float delay;
    private float elapsed;
    private object valueFrom;
    private object valueTo;
    private EaseType ease = EaseType.linear;
    private LoopType loop = LoopType.none;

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
        Launch(target, "move", args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, "scale", Hash("scale", scale, "time", time));
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "value", args);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Finish(false);
        }
    }

    public static void Stop(GameObject target, string type)
    {
        foreach (iTween tween in target.GetComponents<iTween>().Where(t => t.type == type))
        {
            tween.Finish(false);
        }
    }

    private static void Launch(GameObject target, string type, Hashtable args)
    {
        // A new tween of a kind replaces the running one of that kind, as in iTween; value tweens never conflict.
        if (type != "value")
        {
            Stop(target, type);
        }
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.args = args;
        tween.delay = Get(args, "delay", 0f);
        // Linear when no easetype is given; iTween's own default is easeOutExpo, and this stub
        // knows only three ease types.
        tween.ease = Get(args, "easetype", EaseType.linear);
        tween.loop = Get(args, "looptype", LoopType.none);
        tween.duration = Get(args, "time", 1f);
        if (type == "value")
        {
            tween.valueFrom = args["from"];
            tween.valueTo = args["to"];
        }
    }

    private static T Get<T>(Hashtable args, string key, T fallback)
    {
        object value = args[key];
        if (value == null)
        {
            return fallback;
        }
        if (typeof(T) == typeof(float))
        {
            return (T)(object)Convert.ToSingle(value);
        }
        return (T)value;
    }

    private void Begin()
    {
        if (type == "move")
        {
            // The points are joined by straight segments in this stub, whereas iTween moves along
            // a curve through them.
            var path = new List<Vector3> { transform.position };
            if (args["path"] is Vector3[] pathPoints)
            {
                path.AddRange(pathPoints);
            }
            else
            {
                path.Add((Vector3)args["position"]);
            }
            points = path.ToArray();
            if (args["speed"] != null)
            {
                float length = 0f;
                for (int i = 1; i < points.Length; i++)
                {
                    length += Vector3.Distance(points[i - 1], points[i]);
                }
                duration = length / Convert.ToSingle(args["speed"]);
            }
        }
        else if (type == "scale")
        {
            points = new[] { transform.localScale, (Vector3)args["scale"] };
        }
    }

    private void Update()
    {
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (points == null && type != "value")
        {
            Begin();
        }
        elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        Apply(Ease(ease, t));
        if (t >= 1f)
        {
            if (loop == LoopType.loop)
            {
                elapsed = 0f;
                if (type == "move")
                {
                    transform.position = points[0];
                }
            }
            else
            {
                Finish(true);
            }
        }
    }

    private void Apply(float t)
    {
        switch (type)
        {
            case "move":
                transform.position = AlongPath(points, t);
                break;
            case "scale":
                transform.localScale = Vector3.LerpUnclamped(points[0], points[1], t);
                break;
            case "value":
                object value = valueFrom is Vector2 from2 ? (object)(from2 + ((Vector2)valueTo - from2) * t)
                    : valueFrom is Vector3 from3 ? (object)Vector3.LerpUnclamped(from3, (Vector3)valueTo, t)
                    : Convert.ToSingle(valueFrom) + (Convert.ToSingle(valueTo) - Convert.ToSingle(valueFrom)) * t;
                Send(args["onupdatetarget"] as GameObject ?? gameObject, args["onupdate"] as string, value);
                break;
        }
    }

    private static Vector3 AlongPath(Vector3[] path, float t)
    {
        float total = 0f;
        for (int i = 1; i < path.Length; i++)
        {
            total += Vector3.Distance(path[i - 1], path[i]);
        }
        float left = total * t;
        for (int i = 1; i < path.Length; i++)
        {
            float segment = Vector3.Distance(path[i - 1], path[i]);
            if (left <= segment && segment > 0f)
            {
                return Vector3.LerpUnclamped(path[i - 1], path[i], left / segment);
            }
            left -= segment;
        }
        return path[path.Length - 1];
    }

    private static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
            case EaseType.easeInOutQuint:
                return t < 0.5f ? 16f * t * t * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 5) / 2f;
            default:
                return t;
        }
    }

    private void Finish(bool completed)
    {
        Destroy(this);
        enabled = false;
        if (completed && args["oncomplete"] is string method)
        {
            Send(args["oncompletetarget"] as GameObject ?? gameObject, method, args["oncompleteparams"]);
        }
    }

    // Calls the named method on the target's components: the one that takes the argument, or one without parameters.
    private static void Send(GameObject target, string method, object argument)
    {
        if (string.IsNullOrEmpty(method) || target == null)
        {
            return;
        }
        // Only the first component with a matching method is called; iTween uses SendMessage,
        // which calls the method on every component of the target.
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo match = behaviour.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == method)
                .FirstOrDefault(m => m.GetParameters().Length == 1 && (argument == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(argument))
                                     || m.GetParameters().Length == 0);
            if (match != null)
            {
                match.Invoke(behaviour, match.GetParameters().Length == 1 ? new[] { argument } : null);
                return;
            }
        }
    }
}
