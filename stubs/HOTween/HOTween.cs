// Stand-in for the HOTween tweening library (Holoville.HOTween): a small tween engine written from
// what the game's scripts call. Each tween moves float, Vector2 or Vector3 fields and properties
// of its target, driven every frame by a behaviour kept through scene loads.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType { EaseOutElastic, EaseInExpo, EaseInOutQuad, EaseOutQuad, EaseInSine, EaseInOutElastic, EaseOutBounce }

    public enum LoopType { Yoyo }

    public class TweenParms
    {
        internal readonly List<(string name, object end)> props = new List<(string, object)>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float delay;
        internal int loops = 1;
        internal Action onComplete, onUpdate;

        public TweenParms Prop(string propName, object endValue) { props.Add((propName, endValue)); return this; }
        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Delay(float seconds) { delay = seconds; return this; }

        /// <summary>Plays count times, back and forth; -1 for ever.</summary>
        public TweenParms Loops(int count, LoopType loopType) { loops = count; return this; }

        public TweenParms OnComplete(Action function) { onComplete = function; return this; }
        public TweenParms OnUpdate(Action function) { onUpdate = function; return this; }
    }

    public static class HOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenDriver driver;

        /// <summary>
        /// All three arguments are ignored here: the driver object is always made, and it is always
        /// kept across scene loads.
        /// </summary>
        public static void Init(bool permanentInstance, bool renameInstance, bool allowEditor) { Drive(); }

        /// <summary>
        /// Returns nothing, where HOTween.To gives back the Tweener it made.
        /// </summary>
        public static void To(object target, float duration, TweenParms parms)
        {
            Drive();
            tweens.Add(new Tween(target, duration, parms));
        }

        public static void Kill()
        {
            foreach (Tween t in tweens)
                t.killed = true;
            tweens.Clear();
        }

        public static void Kill(object target)
        {
            foreach (Tween t in tweens.ToArray())
                if (t.target == target)
                {
                    t.killed = true;
                    tweens.Remove(t);
                }
        }

        public static bool IsTweening(object target) { return tweens.Exists(t => t.target == target); }

        static void Drive()
        {
            if (driver == null || driver.destroyed)
            {
                driver = new GameObject("HOTween").AddComponent<TweenDriver>();
                UnityEngine.Object.DontDestroyOnLoad(driver);
            }
        }

        /// <summary>Advances every tween; tweens on objects of an unloaded scene are dropped.</summary>
        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed)
                    continue;
                if (t.target is Component c && c.destroyed)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (t.Step(dt))
                {
                    tweens.Remove(t);
                    t.parms.onComplete?.Invoke();
                }
            }
        }
    }

    class TweenDriver : MonoBehaviour
    {
        void Update() { HOTween.Update(Time.deltaTime); }
    }

    class Tween
    {
        internal readonly object target;
        internal readonly TweenParms parms;
        internal bool killed;
        readonly float duration;
        readonly MemberInfo[] members;
        float[][] start, end;
        float elapsed;

        internal Tween(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            members = new MemberInfo[parms.props.Count];
            for (int i = 0; i < members.Length; i++)
                members[i] = (MemberInfo)target.GetType().GetField(parms.props[i].name) ?? target.GetType().GetProperty(parms.props[i].name);
        }

        /// <summary>Moves the target on by dt; true when the tween has ended by itself.</summary>
        internal bool Step(float dt)
        {
            elapsed += dt;
            if (elapsed < parms.delay)
                return false;
            if (start == null)
            {
                start = new float[members.Length][];
                end = new float[members.Length][];
                for (int i = 0; i < members.Length; i++)
                {
                    start[i] = Parts(Get(members[i]));
                    end[i] = Parts(parms.props[i].end);
                }
            }
            float played = duration > 0f ? (elapsed - parms.delay) / duration : float.MaxValue;
            bool done = parms.loops >= 0 && played >= Math.Max(parms.loops, 1);
            float t;
            if (done)
                t = Math.Max(parms.loops, 1) % 2 == 0 ? 0f : 1f;
            else
            {
                // The loop type argument is ignored and every odd cycle plays backwards, so
                // repeated tweens always run as Yoyo; HOTween also has Restart and Incremental
                // loops.
                int cycle = (int)played;
                t = played - cycle;
                if (cycle % 2 == 1)
                    t = 1f - t;
                t = Ease(parms.ease, t);
            }
            for (int i = 0; i < members.Length; i++)
            {
                float[] value = new float[start[i].Length];
                for (int k = 0; k < value.Length; k++)
                    value[k] = start[i][k] + (end[i][k] - start[i][k]) * t;
                Set(members[i], value);
            }
            parms.onUpdate?.Invoke();
            return done;
        }

        object Get(MemberInfo m)
        {
            return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target);
        }

        void Set(MemberInfo m, float[] v)
        {
            // Only float, Vector2 and Vector3 members can be set in this stub; HOTween also tweens
            // other types, such as Color, Quaternion and Rect.
            Type type = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
            object value = type == typeof(float) ? v[0]
                : type == typeof(Vector2) ? new Vector2(v[0], v[1]) : (object)new Vector3(v[0], v[1], v[2]);
            if (m is FieldInfo field)
                field.SetValue(target, value);
            else
                ((PropertyInfo)m).SetValue(target, value);
        }

        static float[] Parts(object value)
        {
            if (value is Vector2 v2)
                return new[] { v2.x, v2.y };
            if (value is Vector3 v3)
                return new[] { v3.x, v3.y, v3.z };
            return new[] { Convert.ToSingle(value) };
        }

        /// <summary>The share of the way from start to end at time t (0 to 1) of the named curve.</summary>
        internal static float Ease(EaseType ease, float t)
        {
            const double p = 0.3, q = 0.45;
            switch (ease)
            {
                case EaseType.EaseOutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4) * 2 * Math.PI / p) + 1);
                case EaseType.EaseInOutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    double u = t * 2 - 1;
                    double wave = Math.Sin((u - q / 4) * 2 * Math.PI / q);
                    return (float)(u < 0 ? -0.5 * Math.Pow(2, 10 * u) * wave : 0.5 * Math.Pow(2, -10 * u) * wave + 1);
                case EaseType.EaseInExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case EaseType.EaseInOutQuad:
                    return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case EaseType.EaseInSine:
                    return (float)(1 - Math.Cos(t * Math.PI / 2));
                case EaseType.EaseOutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return n * t * t;
                    if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
                    if (t < 2.5 / d) return n * (t -= 2.25f / d) * t + 0.9375f;
                    return n * (t -= 2.625f / d) * t + 0.984375f;
                default:
                    return t * (2 - t);
            }
        }
    }
}
