// Stand-in for the GoKit tween library (prime31): Go.to runs property tweens in the frames of
// UnityEngine.EngineHost; a tween sets the named properties of its target, linearly, and reaches its
// end values once its delay and duration have passed. Punch shakes and returns to the start value.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
    Linear,
    ExpoInOut,
    BounceOut,
    Punch
}

public class GoTweenConfig
{
    internal readonly List<(string name, object end, bool relative)> properties = new List<(string, object, bool)>();
    internal float delay;
    internal GoEaseType easeType = GoEaseType.Linear;
    internal Action<AbstractGoTween> completeHandler;
    internal Action<AbstractGoTween> iterationStartHandler;

    private GoTweenConfig Add(string name, object end, bool relative)
    {
        properties.Add((name, end, relative));
        return this;
    }

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
    {
        return Add("position", endValue, isRelative);
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return Add("localPosition", endValue, isRelative);
    }

    public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false)
    {
        return Add("localEulerAngles", endValue, isRelative);
    }

    public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
    {
        return Add("localRotation", endValue, isRelative);
    }

    public GoTweenConfig scale(float endValue, bool isRelative = false)
    {
        return Add("localScale", Vector3.one * endValue, isRelative);
    }

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        return Add("localScale", endValue, isRelative);
    }

    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        return Add(propertyName, endValue, isRelative);
    }

    public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
    {
        return Add(propertyName, endValue, isRelative);
    }

    public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue, bool isRelative = false)
    {
        return Add(propertyName, endValue, isRelative);
    }

    public GoTweenConfig setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
    {
        completeHandler = onComplete;
        return this;
    }

    public GoTweenConfig onIterationStart(Action<AbstractGoTween> onIterationStart)
    {
        iterationStartHandler = onIterationStart;
        return this;
    }
}

public abstract class AbstractGoTween
{
    // Returns true once the tween has finished.
    internal abstract bool Advance(float deltaTime);
}

public class GoTween : AbstractGoTween
{
    private readonly object target;
    private readonly float duration;
    private readonly GoTweenConfig config;
    private double elapsed;
    private bool running;
    private PropertyInfo[] props;
    private object[] starts;
    private object[] ends;

    internal GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
    }

    internal override bool Advance(float deltaTime)
    {
        if (target is UnityEngine.Object o && o == null)
        {
            return true;
        }
        elapsed += deltaTime;
        if (!running)
        {
            if (elapsed + EngineHost.Epsilon < config.delay)
            {
                return false;
            }
            running = true;
            Begin();
            config.iterationStartHandler?.Invoke(this);
        }
        bool done = elapsed + EngineHost.Epsilon >= config.delay + duration;
        float t = done || duration <= 0f ? 1f : (float)((elapsed - config.delay) / duration);
        float eased = Ease(Math.Clamp(t, 0f, 1f));
        for (int i = 0; i < props.Length; i++)
        {
            props[i].SetValue(target, Lerp(starts[i], ends[i], eased));
        }
        if (done)
        {
            config.completeHandler?.Invoke(this);
        }
        return done;
    }

    private void Begin()
    {
        int n = config.properties.Count;
        props = new PropertyInfo[n];
        starts = new object[n];
        ends = new object[n];
        for (int i = 0; i < n; i++)
        {
            var p = config.properties[i];
            props[i] = target.GetType().GetProperty(p.name, BindingFlags.Public | BindingFlags.Instance)
                ?? throw new ArgumentException("GoTween: " + target.GetType().Name + " has no property " + p.name);
            starts[i] = props[i].GetValue(target);
            ends[i] = p.relative ? Add(starts[i], p.end) : p.end;
        }
    }

    /// <summary>
    /// Every ease type but Punch returns t unchanged, so ExpoInOut and BounceOut move linearly
    /// here, unlike GoKit, which shapes them with exponential and bounce curves.
    /// </summary>
    private float Ease(float t)
    {
        if (config.easeType != GoEaseType.Punch)
        {
            return t;
        }
        return t <= 0f || t >= 1f ? 0f : (float)(Math.Pow(2, -10 * t) * Math.Sin(t * 2 * Math.PI / 0.3));
    }

    private static object Add(object a, object b)
    {
        switch (a)
        {
            case float f:
                return f + (float)b;
            case Vector2 v:
                var w = (Vector2)b;
                return new Vector2(v.x + w.x, v.y + w.y);
            case Vector3 v3:
                return v3 + (Vector3)b;
            case Quaternion q:
                return q * (Quaternion)b;
            case Color c:
                var d = (Color)b;
                return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
            default:
                return b;
        }
    }

    // Unclamped, so a punch can overshoot.
    private static object Lerp(object a, object b, float t)
    {
        switch (a)
        {
            case float f:
                return f + ((float)b - f) * t;
            case Vector2 v:
                var w = (Vector2)b;
                return new Vector2(v.x + (w.x - v.x) * t, v.y + (w.y - v.y) * t);
            case Vector3 v3:
                return v3 + ((Vector3)b - v3) * t;
            case Quaternion q:
                var e = (Quaternion)b;
                float sign = q.x * e.x + q.y * e.y + q.z * e.z + q.w * e.w < 0f ? -1f : 1f;
                return Quaternion.Normalize(new Quaternion(q.x + (sign * e.x - q.x) * t, q.y + (sign * e.y - q.y) * t, q.z + (sign * e.z - q.z) * t, q.w + (sign * e.w - q.w) * t));
            case Color c:
                var d = (Color)b;
                return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t);
            default:
                return t >= 1f ? b : a;
        }
    }
}

public static class Go
{
    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config);
        lock (EngineHost.gate)
        {
            EngineHost.tweens.Add(tween);
        }
        return tween;
    }
}
