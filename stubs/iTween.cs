// Stand-in for iTween, the Hashtable-driven tween library: one component per tween on the tweened object,
// scaled game time, linear interpolation for every ease type, callbacks through GameObject.SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    public enum LoopType { none, loop, pingPong }

    public bool isRunning, isPaused;

    enum Kind { Move, Scale, Rotate, Look, Shake, Punch, Value, Audio }

    static readonly List<iTween> live = new List<iTween>();

    Kind kind;
    Hashtable args;
    float time, delay, waited, elapsed;
    LoopType loop;
    bool started, done;
    Func<iTween, Hashtable, Action<float>> prepare;
    Action<float> step;

    // ---- tweens ----

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move, (tw, a) =>
        {
            Transform t = target.transform;
            bool local = Flag(a, "islocal");
            Vector3 from = local ? t.localPosition : t.position;
            Vector3[] pts = null;
            if (a["path"] is Vector3[] path)
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = from;
                path.CopyTo(pts, 1);
            }
            else if (a["position"] is Transform pt) pts = new[] { from, local ? pt.localPosition : pt.position };
            else if (a["position"] is Vector3 pv) pts = new[] { from, pv };
            object look = a["looktarget"];
            Quaternion rot0 = t.rotation;
            return f =>
            {
                if (pts != null)
                {
                    Vector3 p = Along(pts, f);
                    if (local) t.localPosition = p; else t.position = p;
                }
                if (look != null) t.rotation = Quaternion.Slerp(rot0, Facing(t, LookPoint(look), null, rot0), f);
            };
        });
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale, (tw, a) =>
        {
            Transform t = target.transform;
            Vector3 from = t.localScale;
            Vector3 to = a["scale"] is Vector3 s ? s : a["scale"] is Transform st ? st.localScale : Axes(a, from, 1f, false);
            return f => t.localScale = Vector3.Lerp(from, to, f);
        });
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate, (tw, a) =>
        {
            Transform t = target.transform;
            bool local = Flag(a, "islocal");
            Vector3 from = local ? t.localEulerAngles : t.eulerAngles;
            Vector3 to = Axes(a, from, 1f, false);
            return f =>
            {
                Vector3 e = Vector3.Lerp(from, to, f);
                if (local) t.localEulerAngles = e; else t.eulerAngles = e;
            };
        });
    }

    public static void RotateBy(GameObject target, Hashtable args) => RotateLocal(target, args, 360f);

    public static void RotateAdd(GameObject target, Hashtable args) => RotateLocal(target, args, 1f);

    static void RotateLocal(GameObject target, Hashtable args, float unit)
    {
        Launch(target, args, Kind.Rotate, (tw, a) =>
        {
            Transform t = target.transform;
            Vector3 from = t.localEulerAngles;
            Vector3 to = Axes(a, from, unit, true);
            return f => t.localEulerAngles = Vector3.Lerp(from, to, f);
        });
    }

    public static void LookTo(GameObject target, Vector3 looktarget, float time) =>
        LookTo(target, Hash("looktarget", looktarget, "time", time));

    public static void LookTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Look, (tw, a) =>
        {
            Transform t = target.transform;
            Quaternion rot0 = t.rotation;
            string axis = a["axis"] as string;
            return f => t.rotation = Quaternion.Slerp(rot0, Facing(t, LookPoint(a["looktarget"]), axis, rot0), f);
        });
    }

    // Called every frame by the caller; no component: turns part of the way (Time.deltaTime / time).
    public static void LookUpdate(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        float time = Num(args, "time", 1f);
        float f = time > 0f ? Math.Min(1f, Time.deltaTime / time) : 1f;
        t.rotation = Quaternion.Slerp(t.rotation, Facing(t, LookPoint(args["looktarget"]), args["axis"] as string, t.rotation), f);
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Shake, (tw, a) =>
        {
            Transform t = target.transform;
            Vector3 from = t.localPosition;
            Vector3 amp = Axes(a, Vector3.zero, 1f, false);
            return f =>
            {
                float k = 1f - f;
                t.localPosition = from + new Vector3(UnityEngine.Random.Range(-amp.x, amp.x) * k,
                    UnityEngine.Random.Range(-amp.y, amp.y) * k, UnityEngine.Random.Range(-amp.z, amp.z) * k);
            };
        });
    }

    public static void PunchRotation(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Punch, (tw, a) =>
        {
            Transform t = target.transform;
            Vector3 from = t.localEulerAngles;
            Vector3 amount = Axes(a, Vector3.zero, 1f, false);
            // A damped swing: out toward the amount, back past the start, settling at the start.
            return f => t.localEulerAngles = from + amount * (float)(Math.Sin(f * Math.PI * 4.0) * (1.0 - f));
        });
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value, (tw, a) =>
        {
            // Only numbers are tweened here, through Convert.ToSingle, while iTween's ValueTo also
            // takes Vector3, Vector2, Color and Rect values for from and to.
            float v0 = Num(a, "from", 0f), v1 = Num(a, "to", 0f);
            bool asInt = a["from"] is int;
            return f =>
            {
                float v = v0 + (v1 - v0) * f;
                tw.Send("onupdate", asInt ? (object)(int)Math.Round(v) : v);
            };
        });
    }

    public static void AudioTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Audio, (tw, a) =>
        {
            AudioSource src = a["audiosource"] as AudioSource ?? target.GetComponent<AudioSource>();
            float v0 = src.volume, p0 = src.pitch;
            float v1 = Num(a, "volume", v0), p1 = Num(a, "pitch", p0);
            return f =>
            {
                src.volume = Mathf.Lerp(v0, v1, f);
                src.pitch = Mathf.Lerp(p0, p1, f);
            };
        });
    }

    public static void Stop(GameObject target) => Stop(target, false);

    public static void Stop(GameObject target, bool includechildren)
    {
        foreach (iTween tw in Live())
        {
            for (Transform t = tw.transform; t != null; t = includechildren ? t.parent : null)
            {
                if (t == target.transform)
                {
                    tw.Remove();
                    break;
                }
            }
        }
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        // An odd trailing argument is dropped here, whereas iTween's Hash logs an error and
        // returns null for an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    // ---- running ----

    static void Launch(GameObject target, Hashtable args, Kind kind, Func<iTween, Hashtable, Action<float>> prepare)
    {
        iTween tw = target.AddComponent<iTween>();
        tw.kind = kind;
        tw.args = new Hashtable(args);
        tw.prepare = prepare;
        tw.time = Num(args, "time", 1f);
        tw.delay = Num(args, "delay", 0f);
        object lt = args["looptype"];
        tw.loop = lt is LoopType l ? l : lt is string s && Enum.TryParse(s, true, out LoopType p) ? p : LoopType.none;
        live.Add(tw);
    }

    void Update()
    {
        if (done || isPaused) return;
        float dt = Time.deltaTime;
        if (!started)
        {
            waited += dt;
            if (waited < delay) return;
            dt = waited - delay;
            Begin();
        }
        elapsed += dt;
        float f;
        if (loop == LoopType.none)
        {
            if (elapsed >= time)
            {
                Finish();
                return;
            }
            f = elapsed / time;
        }
        else if (time <= 0f) f = 1f;
        else
        {
            if (elapsed >= 2f * time) elapsed -= 2f * time;
            float c = elapsed / time;
            f = c >= 1f ? c - 1f : c;
            if (loop == LoopType.pingPong && c >= 1f) f = 1f - f;
        }
        Step(f);
    }

    // Start values are taken here; a started tween replaces the running older ones of its kind on the object.
    void Begin()
    {
        started = isRunning = true;
        if (kind != Kind.Value)
        {
            foreach (iTween tw in Live())
                if (tw != this && tw.started && tw.kind == kind && tw.gameObject == gameObject) tw.Remove();
        }
        // No onstart message is sent when the tween begins, unlike iTween, which sends onstart to
        // onstarttarget with onstartparams.
        step = prepare(this, args);
    }

    void Step(float f)
    {
        step(f);
        // Non-value tweens send onupdate without an argument here, ignoring onupdateparams, which
        // iTween passes with the message.
        if (kind != Kind.Value) Send("onupdate", null);
    }

    void Finish()
    {
        Step(1f);
        Remove();
        Send("oncomplete", args["oncompleteparams"]);
    }

    void Remove()
    {
        done = true;
        isRunning = false;
        live.Remove(this);
        Destroy(this);
    }

    void Send(string key, object value)
    {
        if (!(args[key] is string method)) return;
        GameObject to = args[key + "target"] as GameObject ?? gameObject;
        if (to == null) return;
        if (value == null) to.SendMessage(method); else to.SendMessage(method, value);
    }

    static iTween[] Live()
    {
        live.RemoveAll(tw => tw == null);
        return live.ToArray();
    }

    // ---- helpers ----

    static float Num(Hashtable args, string key, float fallback) =>
        args[key] == null ? fallback : Convert.ToSingle(args[key]);

    static bool Flag(Hashtable args, string key) => args[key] is bool b && b;

    // x/y/z keys: replace the base's components (add == false) or add key × unit to them.
    static Vector3 Axes(Hashtable args, Vector3 basis, float unit, bool add)
    {
        Vector3 v = basis;
        if (args["x"] != null) v.x = (add ? v.x : 0f) + Num(args, "x", 0f) * unit;
        if (args["y"] != null) v.y = (add ? v.y : 0f) + Num(args, "y", 0f) * unit;
        if (args["z"] != null) v.z = (add ? v.z : 0f) + Num(args, "z", 0f) * unit;
        return v;
    }

    static Vector3 LookPoint(object look) => look is Transform t ? t.position : (Vector3)look;

    // The rotation that faces the point, limited to one euler axis when axis is "x", "y" or "z".
    static Quaternion Facing(Transform t, Vector3 point, string axis, Quaternion current)
    {
        Vector3 dir = point - t.position;
        if (dir.sqrMagnitude < 1e-10f) return current;
        Quaternion q = Quaternion.LookRotation(dir);
        if (string.IsNullOrEmpty(axis)) return q;
        Vector3 e = current.eulerAngles, n = q.eulerAngles;
        if (axis == "x") e.x = n.x;
        else if (axis == "y") e.y = n.y;
        else if (axis == "z") e.z = n.z;
        return Quaternion.Euler(e);
    }

    // Point f (0..1) of the way along the polyline, at constant speed.
    static Vector3 Along(Vector3[] pts, float f)
    {
        float total = 0f;
        for (int i = 1; i < pts.Length; i++) total += (pts[i] - pts[i - 1]).magnitude;
        float d = f * total;
        for (int i = 1; i < pts.Length; i++)
        {
            float seg = (pts[i] - pts[i - 1]).magnitude;
            if (d <= seg && seg > 0f) return Vector3.Lerp(pts[i - 1], pts[i], d / seg);
            d -= seg;
        }
        return pts[pts.Length - 1];
    }
}
