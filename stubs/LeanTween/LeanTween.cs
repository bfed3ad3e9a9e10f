// A replacement for the LeanTween tween library, written from its callers (the scripts in src/).
// 替代 LeanTween：只有脚本用到的成员。Tweens advance once per frame on scaled time
// (UnityEngine.EngineLoop.OnFrame, Time.deltaTime), write what they animate and call their callbacks.
//
// Semantics kept from the library:
// - a tween takes its start value on its first step (then setOnStart runs), not when it is created;
// - each step adds deltaTime, eases the ratio, writes the value, then calls setOnUpdate;
// - when a tween ends, its final value has been written; setOnComplete runs after every tween
//   of that frame has stepped; with setRepeat(n) (n > 1, or -1 = forever) the tween restarts
//   from its start value, and setOnComplete runs once, when the last loop ends;
// - a tween whose GameObject was destroyed is dropped without completing; cancel(go) stops the
//   tweens of that object (delayedCall(go, ...) included) without completing;
// - alpha(GameObject) only fades Renderers (none here, so on UI objects it only takes its time,
//   as in Unity); alpha(RectTransform) fades the Image on it and the Images/Texts under it;
//   alphaText fades the Text on it and the Texts under it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Eases and loop types (only those the scripts name or the tweens need).</summary>
public enum LeanTweenType
{
    notUsed,
    linear,
    easeInOutQuad,
    easeOutQuart,
    easeInOutSine,
    once,
    clamp,
}

/// <summary>A running tween; the setters return it for chaining.</summary>
public class LTDescr
{
    internal enum Kind
    {
        Callback,       // delayedCall
        Value,          // value(go, from, to, time)
        Move,           // transform.position
        MoveX,          // transform.position.x
        MoveLocal,      // transform.localPosition
        MoveLocalY,     // transform.localPosition.y
        Scale,          // transform.localScale
        Rotate,         // transform.eulerAngles (to a target)
        RotateAround,   // transform rotation + degrees around an axis
        RotateAroundLocal, // transform local rotation + degrees around an axis
        Alpha,          // GameObject alpha (Renderers only)
        CanvasAlpha,    // RectTransform alpha: Image on it, Images and Texts under it
        TextAlpha,      // Text on it and Texts under it
    }

    static int lastId;

    /// <summary>Tween id (unique per tween).</summary>
    public int id { get; private set; }

    internal Kind kind;
    internal GameObject go;          // null for delayedCall without a GameObject
    internal bool hasTarget;
    internal bool toggle = true;     // false once removed (finished or cancelled)
    internal float time;
    internal float passed;
    internal Vector3 from;
    internal Vector3 to;             // given target (or degrees in to.x for rotateAround)
    internal Vector3 axis;
    internal Vector3 origEuler;
    internal bool initialized;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal LeanTweenType loopType = LeanTweenType.once;
    internal int loopCount;

    Action onStart;
    Action<float> onUpdate;
    Action onComplete;
    internal Action<object> onCompleteObject;
    internal object onCompleteParam;

    internal LTDescr(Kind kind, GameObject go, float time)
    {
        id = ++lastId;
        this.kind = kind;
        this.go = go;
        hasTarget = !ReferenceEquals(go, null);
        this.time = time;
    }

    public LTDescr setOnStart(Action onStart)
    {
        this.onStart = onStart;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>Repeat count: n loops in all, -1 forever.</summary>
    public LTDescr setRepeat(int repeat)
    {
        loopCount = repeat;
        if (repeat > 1 || repeat < 0)
            loopType = LeanTweenType.clamp;
        return this;
    }

    public LTDescr setEaseInOutQuad()
    {
        ease = LeanTweenType.easeInOutQuad;
        return this;
    }

    public LTDescr setEaseOutQuart()
    {
        ease = LeanTweenType.easeOutQuart;
        return this;
    }

    public LTDescr setEaseInOutSine()
    {
        ease = LeanTweenType.easeInOutSine;
        return this;
    }

    // ---- stepping (called by LeanTween) ----

    internal bool TargetGone => hasTarget && go == null;

    /// <summary>Advances by dt; returns true when the tween (all its loops) has ended.</summary>
    internal bool Step(float dt)
    {
        if (!initialized)
        {
            initialized = true;
            if (time <= 0f) time = float.Epsilon;
            Init();
            onStart?.Invoke();
            if (!toggle) return false; // cancelled by its own onStart
        }

        passed += dt;
        if (passed > time) passed = time;
        if (passed < 0f) passed = 0f;
        float ratio = passed / time;
        float val = Apply(Ease(ease, ratio));
        // An update that throws is logged; the tween's time runs on and it still ends.
        if (onUpdate != null) EngineLoop.Safe(() => onUpdate(val), "tween");

        if (passed >= time)
        {
            loopCount--;
            passed = float.Epsilon;
            return loopCount == 0 || loopType == LeanTweenType.once;
        }
        return false;
    }

    internal void CallOnCompletes()
    {
        if (onComplete != null)
            onComplete();
        else if (onCompleteObject != null)
            onCompleteObject(onCompleteParam);
    }

    void Init()
    {
        Transform t = hasTarget ? go.transform : null;
        switch (kind)
        {
            case Kind.Callback:
                from = Vector3.zero;
                to = new Vector3(1f, 0f, 0f);
                break;
            case Kind.Value:
                break; // from/to given
            case Kind.Move:
                from = t.position;
                break;
            case Kind.MoveX:
                from = new Vector3(t.position.x, 0f, 0f);
                break;
            case Kind.MoveLocal:
                from = t.localPosition;
                break;
            case Kind.MoveLocalY:
                from = new Vector3(t.localPosition.y, 0f, 0f);
                break;
            case Kind.Scale:
                from = t.localScale;
                break;
            case Kind.Rotate:
                from = t.eulerAngles;
                to = new Vector3(ClosestRot(from.x, to.x), ClosestRot(from.y, to.y), ClosestRot(from.z, to.z));
                break;
            case Kind.RotateAround:
                origEuler = t.eulerAngles;
                from = Vector3.zero;
                break;
            case Kind.RotateAroundLocal:
                origEuler = t.localEulerAngles;
                from = Vector3.zero;
                break;
            case Kind.Alpha:
                from = new Vector3(1f, 0f, 0f); // no Renderers here
                break;
            case Kind.CanvasAlpha:
            {
                Image img = t.GetComponent<Image>();
                from = new Vector3(img != null ? img.color.a : 1f, 0f, 0f);
                break;
            }
            case Kind.TextAlpha:
            {
                Text txt = t.GetComponent<Text>();
                from = new Vector3(txt != null ? txt.color.a : 1f, 0f, 0f);
                break;
            }
        }
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float k)
    {
        return new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k);
    }

    /// <summary>Writes the eased value; returns the float value handed to onUpdate.</summary>
    float Apply(float k)
    {
        Vector3 v = Lerp(from, to, k);
        float val = v.x;
        Transform t = hasTarget ? go.transform : null;
        switch (kind)
        {
            case Kind.Callback:
            case Kind.Value:
            case Kind.Alpha:
                break;
            case Kind.Move:
                t.position = v;
                break;
            case Kind.MoveX:
            {
                Vector3 p = t.position;
                p.x = val;
                t.position = p;
                break;
            }
            case Kind.MoveLocal:
                t.localPosition = v;
                break;
            case Kind.MoveLocalY:
            {
                Vector3 p = t.localPosition;
                p.y = val;
                t.localPosition = p;
                break;
            }
            case Kind.Scale:
                t.localScale = v;
                break;
            case Kind.Rotate:
                t.eulerAngles = v;
                break;
            case Kind.RotateAround:
                t.eulerAngles = new Vector3(origEuler.x + axis.x * val, origEuler.y + axis.y * val, origEuler.z + axis.z * val);
                break;
            case Kind.RotateAroundLocal:
                t.localEulerAngles = new Vector3(origEuler.x + axis.x * val, origEuler.y + axis.y * val, origEuler.z + axis.z * val);
                break;
            case Kind.CanvasAlpha:
                SetImageAlpha(t.GetComponent<Image>(), val);
                ImageAlphaChildren(t, val);
                TextAlphaChildren(t, val);
                break;
            case Kind.TextAlpha:
                SetTextAlpha(t.GetComponent<Text>(), val);
                TextAlphaChildren(t, val);
                break;
        }
        return val;
    }

    static void SetImageAlpha(Image img, float a)
    {
        if (img == null) return;
        Color c = img.color;
        c.a = a;
        img.color = c;
    }

    static void SetTextAlpha(Text txt, float a)
    {
        if (txt == null) return;
        Color c = txt.color;
        c.a = a;
        txt.color = c;
    }

    static void ImageAlphaChildren(Transform t, float a)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            SetImageAlpha(child.GetComponent<Image>(), a);
            ImageAlphaChildren(child, a);
        }
    }

    static void TextAlphaChildren(Transform t, float a)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            SetTextAlpha(child.GetComponent<Text>(), a);
            TextAlphaChildren(child, a);
        }
    }

    /// <summary>The target angle (to, to-360 or to+360) nearest to from, as LeanTween picks it.</summary>
    static float ClosestRot(float from, float to)
    {
        float minusWhole = 0f - (360f - to);
        float plusWhole = 360f + to;
        float toDiffAbs = MathF.Abs(to - from);
        float minusDiff = MathF.Abs(minusWhole - from);
        float plusDiff = MathF.Abs(plusWhole - from);
        if (toDiffAbs < minusDiff && toDiffAbs < plusDiff)
            return to;
        return minusDiff < plusDiff ? minusWhole : plusWhole;
    }

    /// <summary>Eased ratio for r in [0,1] (Penner's formulas, as LeanTween uses them).</summary>
    static float Ease(LeanTweenType type, float r)
    {
        switch (type)
        {
            case LeanTweenType.easeInOutQuad:
                r *= 2f;
                if (r < 1f) return 0.5f * r * r;
                r -= 1f;
                return -0.5f * (r * (r - 2f) - 1f);
            case LeanTweenType.easeOutQuart:
                r -= 1f;
                return -(r * r * r * r - 1f);
            case LeanTweenType.easeInOutSine:
                return -0.5f * (MathF.Cos(MathF.PI * r) - 1f);
            default:
                return r;
        }
    }
}

/// <summary>The tween library's entry points (static).</summary>
public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        EngineLoop.OnReset += Reset; // a fresh scene drops the tweens too
    }

    // ---- frame loop ----

    /// <summary>Subscribes exactly once to the frame loop (again after an engine reset).</summary>
    static void Hook()
    {
        EngineLoop.OnFrame -= Update;
        EngineLoop.OnFrame += Update;
    }

    /// <summary>Drops every tween without completing it (for a fresh test).</summary>
    public static void Reset()
    {
        foreach (LTDescr t in tweens) t.toggle = false;
        tweens.Clear();
    }

    static void Update()
    {
        if (tweens.Count == 0) return;
        float dt = Time.deltaTime;
        LTDescr[] current = tweens.ToArray();
        List<LTDescr> finished = null;
        foreach (LTDescr t in current)
        {
            if (!t.toggle) continue;
            if (t.TargetGone)
            {
                Remove(t);
                continue;
            }
            bool done = false;
            EngineLoop.Safe(() => done = t.Step(dt), "tween");
            if (done && t.toggle)
                (finished ??= new List<LTDescr>()).Add(t);
        }
        if (finished == null) return;
        // Completions after all tweens of the frame have stepped, as the library does.
        foreach (LTDescr t in finished)
        {
            if (!t.toggle) continue; // cancelled meanwhile
            Remove(t);
            if (t.TargetGone) continue;
            EngineLoop.Safe(t.CallOnCompletes, "tween onComplete");
        }
    }

    static void Remove(LTDescr t)
    {
        t.toggle = false;
        tweens.Remove(t);
    }

    static LTDescr Push(LTDescr t)
    {
        if (t.hasTarget && t.go == null) return null; // as the library: no tween on a missing object
        Hook();
        tweens.Add(t);
        return t;
    }

    static LTDescr New(LTDescr.Kind kind, GameObject go, Vector3 to, float time)
    {
        if (go == null) return null;
        LTDescr t = new LTDescr(kind, go, time);
        t.to = to;
        return Push(t);
    }

    // ---- tweens ----

    /// <summary>Tweens a float from → to; read it with setOnUpdate.</summary>
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        if (gameObject == null) return null;
        LTDescr t = new LTDescr(LTDescr.Kind.Value, gameObject, time);
        t.from = new Vector3(from, 0f, 0f);
        t.to = new Vector3(to, 0f, 0f);
        return Push(t);
    }

    /// <summary>Tweens a float from → to, calling callOnUpdate each step.</summary>
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr t = value(gameObject, from, to, time);
        return t?.setOnUpdate(callOnUpdate);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return New(LTDescr.Kind.Scale, gameObject, to, time);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return New(LTDescr.Kind.Move, gameObject, to, time);
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        return New(LTDescr.Kind.MoveX, gameObject, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return New(LTDescr.Kind.MoveLocal, gameObject, to, time);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return New(LTDescr.Kind.MoveLocalY, gameObject, new Vector3(to, 0f, 0f), time);
    }

    /// <summary>Rotates to the given euler angles (the nearest way round each axis).</summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return New(LTDescr.Kind.Rotate, gameObject, to, time);
    }

    /// <summary>Adds add degrees around axis (world rotation).</summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        LTDescr t = New(LTDescr.Kind.RotateAround, gameObject, new Vector3(add, 0f, 0f), time);
        if (t != null) t.axis = axis;
        return t;
    }

    /// <summary>Adds add degrees around axis (local rotation).</summary>
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        LTDescr t = New(LTDescr.Kind.RotateAroundLocal, gameObject, new Vector3(add, 0f, 0f), time);
        if (t != null) t.axis = axis;
        return t;
    }

    /// <summary>Fades the object's Renderers (UI objects have none: the tween only takes its time).</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return New(LTDescr.Kind.Alpha, gameObject, new Vector3(to, 0f, 0f), time);
    }

    /// <summary>Fades the Image on the RectTransform and the Images and Texts under it.</summary>
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        if (rectTrans == null) return null;
        return New(LTDescr.Kind.CanvasAlpha, rectTrans.gameObject, new Vector3(to, 0f, 0f), time);
    }

    /// <summary>Fades the Text on the RectTransform and the Texts under it.</summary>
    public static LTDescr alphaText(RectTransform rectTransform, float to, float time)
    {
        if (rectTransform == null) return null;
        return New(LTDescr.Kind.TextAlpha, rectTransform.gameObject, new Vector3(to, 0f, 0f), time);
    }

    // ---- delayed calls ----

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        LTDescr t = new LTDescr(LTDescr.Kind.Callback, null, delayTime);
        t.setOnComplete(callback);
        return Push(t);
    }

    /// <summary>callback receives the completion parameter (null).</summary>
    public static LTDescr delayedCall(float delayTime, Action<object> callback)
    {
        LTDescr t = new LTDescr(LTDescr.Kind.Callback, null, delayTime);
        t.onCompleteObject = callback;
        return Push(t);
    }

    /// <summary>A delayed call tied to gameObject: cancel(gameObject) or destroying it drops it.</summary>
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        if (gameObject == null) return null;
        LTDescr t = new LTDescr(LTDescr.Kind.Callback, gameObject, delayTime);
        t.setOnComplete(callback);
        return Push(t);
    }

    // ---- control ----

    /// <summary>Stops every tween of gameObject without completing it.</summary>
    public static void cancel(GameObject gameObject)
    {
        if (gameObject == null) return;
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            LTDescr t = tweens[i];
            if (t.hasTarget && ReferenceEquals(t.go, gameObject))
            {
                t.toggle = false;
                tweens.RemoveAt(i);
            }
        }
    }

    /// <summary>True while gameObject has a tween (delayed calls tied to it count).</summary>
    public static bool isTweening(GameObject gameObject)
    {
        if (gameObject == null) return false;
        foreach (LTDescr t in tweens)
            if (t.toggle && t.hasTarget && ReferenceEquals(t.go, gameObject))
                return true;
        return false;
    }
}

/// <summary>The extension methods the scripts call.</summary>
public static class LeanTweenExt
{
    public static LTDescr LeanMoveLocal(this Transform transform, Vector3 to, float time)
    {
        return LeanTween.moveLocal(transform.gameObject, to, time);
    }

    public static LTDescr LeanScale(this Transform transform, Vector3 to, float time)
    {
        return LeanTween.scale(transform.gameObject, to, time);
    }

    public static LTDescr LeanMoveLocalY(this GameObject gameObject, float to, float time)
    {
        return LeanTween.moveLocalY(gameObject, to, time);
    }
}
