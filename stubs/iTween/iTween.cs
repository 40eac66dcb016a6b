// Stand-in for iTween (outside tweening code, not available here): a small working replacement. Each
// call adds an iTween component to the target that moves, scales, rotates, fades or tweens a value over
// "time" seconds (or at "speed" units a second) after "delay", with "easetype", "islocal" and
// "ignoretimescale" (unscaled time, so it also runs at timeScale 0), sending "onupdate" (a value tween
// passes its current value) and "oncomplete" (with "oncompleteparams") by SendMessage to
// "onupdatetarget" / "oncompletetarget", else to the target. A new tween of the same kind stops a
// running one on that object, as iTween does.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutSine,
        easeInOutExpo,
        easeOutExpo
    }

    private Hashtable args;
    private string type;
    private string method;
    private bool started;
    private bool stopped;
    private float delayLeft;
    private float duration;
    private float elapsed;
    private Vector3 from;
    private Vector3 to;
    private Vector3 applied;
    private bool valueIsFloat;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", "to");
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", "from");
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", "to");
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", "from");
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", "to");
    }

    public static void RotateFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", "from");
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", "by");
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "color", "to");
    }

    public static void FadeFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, "color", "from");
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "value", "to");
    }

    private static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = new Hashtable(args);
        tween.type = type;
        tween.method = method;
        tween.delayLeft = Number("delay", 0f, args);
    }

    private void Update()
    {
        if (stopped)
        {
            return;
        }
        float deltaTime = Bool("ignoretimescale") ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!started)
        {
            delayLeft -= deltaTime;
            if (delayLeft > 0f)
            {
                return;
            }
            // No "onstart" callback is sent here, unlike iTween.
            Begin();
            // The part of this frame that came after the delay already counts.
            elapsed = -delayLeft;
        }
        else
        {
            elapsed += deltaTime;
        }
        float percentage = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
        Apply(percentage >= 1f ? to : Ease(percentage));
        if (type == "value")
        {
            args["onupdateparams"] = valueIsFloat ? (object)applied.x : applied;
        }
        CallBack("onupdate");
        // A tween always ends after one run, because "looptype" is not read, unlike iTween, where
        // loop and pingPong restart it.
        if (percentage >= 1f)
        {
            stopped = true;
            CallBack("oncomplete");
            Destroy(this);
        }
    }

    /// <summary>
    /// Takes the start and end values when the delay is over and stops a running tween of the same kind.
    /// </summary>
    private void Begin()
    {
        started = true;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.started && !other.stopped && other.type == type && type != "value")
            {
                other.stopped = true;
                Destroy(other);
            }
        }

        Vector3 current = Current();
        if (type == "value")
        {
            object start = args["from"];
            object end = args["to"];
            valueIsFloat = !(start is Vector3);
            from = valueIsFloat ? new Vector3(Convert.ToSingle(start), 0f, 0f) : (Vector3)start;
            to = valueIsFloat ? new Vector3(Convert.ToSingle(end), 0f, 0f) : (Vector3)end;
        }
        else if (type == "color")
        {
            from = current;
            // Only "alpha" is read here, while iTween's FadeTo also takes "amount".
            to = new Vector3(Number("alpha", current.x, args), 0f, 0f);
        }
        else if (method == "by")
        {
            from = current;
            to = current + new Vector3(Number("x", 0f, args), Number("y", 0f, args), Number("z", 0f, args)) * 360f;
        }
        else
        {
            from = current;
            // Only the x, y and z keys are read, unlike iTween, which also takes a whole Vector3
            // under "position", "scale" or "rotation" (and "amount" for RotateBy) that this stub
            // ignores.
            to = new Vector3(Number("x", current.x, args), Number("y", current.y, args), Number("z", current.z, args));
        }

        if (method == "from")
        {
            Vector3 swap = from;
            from = to;
            to = swap;
        }
        if (type == "rotate" && method != "by")
        {
            to = from + new Vector3(ShortestAngle(from.x, to.x), ShortestAngle(from.y, to.y), ShortestAngle(from.z, to.z));
        }

        duration = args.Contains("speed") ? Vector3.Distance(from, to) / Number("speed", 1f, args) : Number("time", 1f, args);
        applied = from;
        if (method == "from")
        {
            Apply(from);
        }
    }

    private Vector3 Current()
    {
        bool local = Bool("islocal");
        switch (type)
        {
            case "move":
                return local ? transform.localPosition : transform.position;
            case "scale":
                return transform.localScale;
            case "rotate":
                return local ? transform.localEulerAngles : transform.eulerAngles;
            case "color":
                Renderer renderer = GetComponent<Renderer>();
                return new Vector3(renderer != null ? renderer.material.GetColor("_Color").a : 1f, 0f, 0f);
            default:
                return Vector3.zero;
        }
    }

    private void Apply(Vector3 value)
    {
        bool local = Bool("islocal");
        switch (type)
        {
            case "move":
                if (local)
                {
                    transform.localPosition = value;
                }
                else
                {
                    transform.position = value;
                }
                break;
            case "scale":
                transform.localScale = value;
                break;
            case "rotate":
                if (method == "by")
                {
                    Vector3 step = value - applied;
                    transform.Rotate(step.x, step.y, step.z, Space.Self);
                }
                else if (local)
                {
                    transform.localRotation = Quaternion.Euler(value.x, value.y, value.z);
                }
                else
                {
                    transform.rotation = Quaternion.Euler(value.x, value.y, value.z);
                }
                break;
            case "color":
                foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
                {
                    Color color = renderer.material.GetColor("_Color");
                    color.a = value.x;
                    renderer.material.SetColor("_Color", color);
                }
                break;
        }
        applied = value;
    }

    private Vector3 Ease(float t)
    {
        // Only an EaseType value is recognised, unlike iTween, which also takes the ease as a
        // string such as "linear" that here falls back to easeOutExpo.
        EaseType ease = args["easetype"] is EaseType given ? given : EaseType.easeOutExpo;
        float f;
        switch (ease)
        {
            case EaseType.linear:
                f = t;
                break;
            case EaseType.easeOutSine:
                f = (float)Math.Sin(t * Math.PI / 2);
                break;
            case EaseType.easeInOutExpo:
                f = t < 0.5f ? 0.5f * (float)Math.Pow(2, 10 * (2 * t - 1)) : 0.5f * (2f - (float)Math.Pow(2, -10 * (2 * t - 1)));
                break;
            default:
                f = 1f - (float)Math.Pow(2, -10 * t);
                break;
        }
        return from + (to - from) * f;
    }

    private void CallBack(string name)
    {
        string methodName = args[name] as string;
        if (string.IsNullOrEmpty(methodName))
        {
            return;
        }
        GameObject target = args.Contains(name + "target") ? (GameObject)args[name + "target"] : gameObject;
        object parameter = args[name + "params"];
        if (parameter == null)
        {
            target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
    }

    private bool Bool(string key)
    {
        return args[key] is bool value && value;
    }

    private static float Number(string key, float fallback, Hashtable args)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private static float ShortestAngle(float from, float to)
    {
        float difference = (to - from) % 360f;
        if (difference > 180f)
        {
            difference -= 360f;
        }
        else if (difference < -180f)
        {
            difference += 360f;
        }
        return difference;
    }
}
