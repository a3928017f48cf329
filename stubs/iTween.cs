// Stand-in for iTween: move, scale, rotate, punch, shake and fade tweens, each an iTween component on its target that advances in Update.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animates a GameObject's position, scale, Euler angles or alpha: each static call adds a
/// component to the target, enters it in a shared static list and reads its settings from a
/// Hashtable, then Update runs down the delay, advances the elapsed time and writes the
/// interpolated value until Complete removes the component and sends the oncomplete message.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, spring, easeInBack, easeOutBack, easeInOutBack }
    public enum LoopType { none, loop, pingPong }

    enum Kind { Move, Scale, Rotate, PunchScale, ShakePosition, Fade }
    enum Mode { To, From, By }

    static readonly List<iTween> tweens = new List<iTween>();

    Kind kind;
    Mode mode;
    Hashtable args;
    float time, delay, elapsed;
    LoopType loopType;
    bool isLocal, ignoreTimeScale, begun, stopped;
    // Vector tweens: the axes given, and the values from and to (punch and shake: start and amount).
    readonly bool[] axes = new bool[3];
    Vector3 from, to;
    // Fade tweens: the objects faded and their alpha from and to.
    readonly List<GameObject> faded = new List<GameObject>();
    readonly List<float> fadeFrom = new List<float>(), fadeTo = new List<float>();

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // An odd last argument is dropped here and the pairs before it are kept; iTween instead
        // logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.To); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.From); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.By); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Mode.To); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, Mode.To); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale, Mode.By); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakePosition, Mode.By); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade, Mode.To); }
    public static void FadeFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade, Mode.From); }

    /// <summary>Removes the tweens on the target; a stopped tween never calls its oncomplete.</summary>
    public static void Stop(GameObject target) { Stop(target, false); }

    public static void Stop(GameObject target, bool includechildren)
    {
        if (target == null) return;
        tweens.RemoveAll(t => t == null);
        foreach (iTween t in tweens.ToArray()) if (t.gameObject == target) t.Kill();
        if (includechildren) foreach (Transform child in target.transform) Stop(child.gameObject, true);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind, Mode mode)
    {
        if (target == null) return;
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.mode = mode;
        t.args = args;
        t.time = Number("time", 1f);
        t.delay = Number("delay", 0f);
        t.loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        t.isLocal = Flag("islocal", false);
        t.ignoreTimeScale = Flag("ignoretimescale", false);
        tweens.Add(t);
        // A From tween jumps to the given value at once and animates back from there; a tween of
        // no time and no delay is done at once.
        bool instant = t.time <= 0 && t.delay <= 0 && t.loopType == LoopType.none;
        if (mode == Mode.From || instant) t.Begin();
        if (instant) { t.Apply(1); t.Complete(); }

        float Number(string key, float fallback) { return args.Contains(key) ? System.Convert.ToSingle(args[key]) : fallback; }
        bool Flag(string key, bool fallback) { return args.Contains(key) ? System.Convert.ToBoolean(args[key]) : fallback; }
    }

    void Update()
    {
        if (stopped) return;
        if (args == null) { Destroy(this); return; }
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0) return;
            dt = -delay;
            delay = 0;
        }
        if (!begun) Begin();
        elapsed += dt;
        if (loopType == LoopType.none && elapsed >= time)
        {
            Apply(1);
            Complete();
            return;
        }
        Apply(Phase());
    }

    float Phase()
    {
        if (time <= 0) return 1;
        float p = elapsed / time;
        int n = (int)p;
        float f = p - n;
        return loopType == LoopType.pingPong && n % 2 == 1 ? 1 - f : f;
    }

    void Kill()
    {
        stopped = true;
        tweens.Remove(this);
        Destroy(this);
    }

    void Complete()
    {
        Kill();
        string method = args["oncomplete"] as string;
        if (method == null) return;
        GameObject target = args["oncompletetarget"] as GameObject;
        if (target == null) target = gameObject;
        // The message carries no argument here, because "oncompleteparams" is ignored; iTween
        // passes that value to the method.
        target.SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
    }

    void Begin()
    {
        begun = true;
        if (kind == Kind.Fade) { BeginFade(); return; }
        // A new punch or shake first puts back the start of one still running on the object.
        if (kind == Kind.PunchScale || kind == Kind.ShakePosition)
            foreach (iTween t in tweens.ToArray())
                if (t != this && t.begun && t.kind == kind && t.gameObject == gameObject) { t.Apply(1); t.Kill(); }
        Vector3 current = Read();
        switch (kind)
        {
            case Kind.Move: to = Given(mode == Mode.By ? Vector3.zero : current, "position"); break;
            case Kind.Scale: to = Given(current, "scale"); break;
            case Kind.Rotate: to = Given(current, "rotation"); break;
            default: to = Given(Vector3.zero, "amount"); break;
        }
        from = current;
        if (mode == Mode.From)
        {
            from = to;
            to = current;
            Write(from);
        }
        else if (kind == Kind.Move && mode == Mode.By) to = current + to;
        else if (kind == Kind.Rotate)
            to = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
    }

    // The value with the axes the arguments give replaced: the Vector3 form first, then x, y and z.
    Vector3 Given(Vector3 value, string vectorKey)
    {
        if (args.Contains(vectorKey))
        {
            value = (Vector3)args[vectorKey];
            axes[0] = axes[1] = axes[2] = true;
        }
        if (args.Contains("x")) { value.x = System.Convert.ToSingle(args["x"]); axes[0] = true; }
        if (args.Contains("y")) { value.y = System.Convert.ToSingle(args["y"]); axes[1] = true; }
        if (args.Contains("z")) { value.z = System.Convert.ToSingle(args["z"]); axes[2] = true; }
        return value;
    }

    /// <summary>
    /// Every tween here moves linearly in t, because "easetype" and "speed" are never read; iTween
    /// eases with easeOutExpo by default and can take a speed in place of a time.
    /// </summary>
    void Apply(float t)
    {
        if (kind == Kind.Fade)
        {
            for (int i = 0; i < faded.Count; i++) SetAlpha(faded[i], fadeFrom[i] + (fadeTo[i] - fadeFrom[i]) * t);
            return;
        }
        Vector3 v;
        if (kind == Kind.PunchScale)
            v = from + to * (Mathf.Sin(t * Mathf.PI * 3) * (1 - t));
        else if (kind == Kind.ShakePosition)
            v = t >= 1 ? from : from + Vector3.Scale(to, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f))) * (1 - t);
        else
            v = from + (to - from) * t;
        Write(v);
    }

    Vector3 Read()
    {
        switch (kind)
        {
            case Kind.Scale: case Kind.PunchScale: return transform.localScale;
            case Kind.Rotate: return isLocal ? transform.localEulerAngles : transform.eulerAngles;
            default: return isLocal ? transform.localPosition : transform.position;
        }
    }

    // Writes the given axes only, so the others keep their values.
    void Write(Vector3 v)
    {
        Vector3 c = Read();
        v = new Vector3(axes[0] ? v.x : c.x, axes[1] ? v.y : c.y, axes[2] ? v.z : c.z);
        switch (kind)
        {
            case Kind.Scale: case Kind.PunchScale: transform.localScale = v; break;
            case Kind.Rotate: if (isLocal) transform.localEulerAngles = v; else transform.eulerAngles = v; break;
            default: if (isLocal) transform.localPosition = v; else transform.position = v; break;
        }
    }

    // "amount" and "alpha" both name the alpha; where a call gives both, "amount" is the one used.
    void BeginFade()
    {
        float value = System.Convert.ToSingle(args.Contains("amount") ? args["amount"] : args.Contains("alpha") ? args["alpha"] : 0f);
        bool children = !args.Contains("includechildren") || System.Convert.ToBoolean(args["includechildren"]);
        foreach (GameObject go in Faded(gameObject, children))
        {
            float alpha;
            if (!GetAlpha(go, out alpha)) continue;
            faded.Add(go);
            fadeFrom.Add(mode == Mode.From ? value : alpha);
            fadeTo.Add(mode == Mode.From ? alpha : value);
            if (mode == Mode.From) SetAlpha(go, value);
        }
    }

    static IEnumerable<GameObject> Faded(GameObject go, bool children)
    {
        yield return go;
        if (!children) yield break;
        foreach (Transform child in go.transform)
            foreach (GameObject g in Faded(child.gameObject, true)) yield return g;
    }

    // The alpha of the object's SpriteText, else of its sprite, else of its renderer's material.
    static bool GetAlpha(GameObject go, out float alpha)
    {
        SpriteText text = go.GetComponent<SpriteText>();
        SpriteRoot sprite = go.GetComponent<SpriteRoot>();
        Renderer r = go.renderer;
        alpha = text != null ? text.Color.a : sprite != null ? sprite.Color.a : r != null ? r.material.color.a : 0f;
        return text != null || sprite != null || r != null;
    }

    static void SetAlpha(GameObject go, float alpha)
    {
        SpriteText text = go.GetComponent<SpriteText>();
        SpriteRoot sprite = go.GetComponent<SpriteRoot>();
        Renderer r = go.renderer;
        if (text != null) { Color c = text.Color; c.a = alpha; text.SetColor(c); }
        else if (sprite != null) { Color c = sprite.Color; c.a = alpha; sprite.Color = c; }
        else if (r != null) { Color c = r.material.color; c.a = alpha; r.material.color = c; }
    }
}
