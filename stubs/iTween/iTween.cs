// Stand-in for the iTween tweening library (the library is not in the project). A tween is an iTween
// component on its target, as in iTween; it does not animate over its time: on the engine's next frame
// it sets the end value (position, scale, rotation, renderer colour, or for ValueTo it sends the "to"
// value to "onupdate") and then calls "oncomplete" (a method name sent to "oncompletetarget", default
// the target, with "oncompleteparams", or an Action<object>), and removes itself. Hash keys are read
// without regard to case ("EaseType" and "easetype" alike). Stop removes a target's pending tweens.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeOutQuad,
        easeInCubic,
        linear,
        spring,
        easeInBack
    }

    enum Kind
    {
        Move,
        Scale,
        ScaleAdd,
        Rotate,
        Color,
        Value
    }

    Kind kind;
    Hashtable args;
    bool done;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashTable = new Hashtable(args.Length / 2, StringComparer.OrdinalIgnoreCase);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            hashTable.Add(args[i], args[i + 1]);
        }
        return hashTable;
    }

    /// <summary>Readies a target for tweening: a tween that changes nothing.</summary>
    public static void Init(GameObject target)
    {
        Launch(target, Kind.ScaleAdd, Hash("amount", Vector3.zero));
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Kind.Scale, Hash("scale", scale, "time", time));
    }

    public static void ScaleAdd(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.ScaleAdd, Hash("amount", amount, "time", time));
    }

    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, Kind.Color, args); }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.done = true;
            Destroy(tween);
        }
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        if (target == null || args == null) return;
        Hashtable copy = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in args) copy[entry.Key] = entry.Value;
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = copy;
    }

    void Update()
    {
        if (done) return;
        done = true;
        switch (kind)
        {
            case Kind.Move: ApplyMove(); break;
            case Kind.Scale: transform.localScale = EndVector(transform.localScale, "scale"); break;
            case Kind.ScaleAdd: transform.localScale += (Vector3)args["amount"]; break;
            case Kind.Rotate: ApplyRotate(); break;
            case Kind.Color: ApplyColor(); break;
            case Kind.Value: Callback("onupdate", "onupdatetarget", args["to"]); break;
        }
        Callback("oncomplete", "oncompletetarget", args["oncompleteparams"]);
        Destroy(this);
    }

    bool IsLocal
    {
        get { return args.Contains("islocal") && (bool)args["islocal"]; }
    }

    void ApplyMove()
    {
        if (args.Contains("path"))
        {
            Vector3 last;
            object path = args["path"];
            if (path is Transform[])
            {
                Transform[] points = (Transform[])path;
                last = points[points.Length - 1].position;
            }
            else
            {
                Vector3[] points = (Vector3[])path;
                last = points[points.Length - 1];
            }
            if (IsLocal) transform.localPosition = last;
            else transform.position = last;
            return;
        }
        if (IsLocal) transform.localPosition = EndVector(transform.localPosition, "position");
        else transform.position = EndVector(transform.position, "position");
    }

    void ApplyRotate()
    {
        if (IsLocal) transform.localEulerAngles = EndVector(transform.localEulerAngles, "rotation");
        else transform.eulerAngles = EndVector(transform.eulerAngles, "rotation");
    }

    // The whole value under key (a Vector3 or a Transform's matching value), else the current
    // value with any of "x", "y", "z" replaced.
    Vector3 EndVector(Vector3 current, string key)
    {
        object whole = args[key];
        if (whole is Vector3) return (Vector3)whole;
        Transform t = whole as Transform;
        if (t != null)
        {
            if (key == "scale") return t.localScale;
            if (key == "rotation") return IsLocal ? t.localEulerAngles : t.eulerAngles;
            return IsLocal ? t.localPosition : t.position;
        }
        Vector3 result = current;
        if (args.Contains("x")) result.x = Convert.ToSingle(args["x"]);
        if (args.Contains("y")) result.y = Convert.ToSingle(args["y"]);
        if (args.Contains("z")) result.z = Convert.ToSingle(args["z"]);
        return result;
    }

    void ApplyColor()
    {
        bool includeChildren = !args.Contains("includechildren") || (bool)args["includechildren"];
        Renderer[] renderers = includeChildren ? GetComponentsInChildren<Renderer>() : GetComponents<Renderer>();
        foreach (Renderer r in renderers)
        {
            Color c = args.Contains("color") ? (Color)args["color"] : r.material.GetColor("_Color");
            if (args.Contains("r")) c.r = Convert.ToSingle(args["r"]);
            if (args.Contains("g")) c.g = Convert.ToSingle(args["g"]);
            if (args.Contains("b")) c.b = Convert.ToSingle(args["b"]);
            if (args.Contains("a")) c.a = Convert.ToSingle(args["a"]);
            r.material.SetColor("_Color", c);
        }
    }

    void Callback(string key, string targetKey, object param)
    {
        object callback = args[key];
        if (callback == null) return;
        Action<object> action = callback as Action<object>;
        if (action != null)
        {
            action(param);
            return;
        }
        GameObject receiver = args[targetKey] as GameObject ?? gameObject;
        receiver.SendMessage((string)callback, param, SendMessageOptions.DontRequireReceiver);
    }
}
