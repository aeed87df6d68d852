// A stand-in for the iTween library, written for this project: ScaleTo and AudioTo, tweened over game time
// (iTween's default easeOutExpo) and stepped by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
    sealed class Tween
    {
        internal GameObject target;
        internal bool audio;
        internal double start;
        internal float duration;
        internal Vector3 fromScale;
        internal Vector3 toScale;
        internal float fromVolume;
        internal float toVolume;
        internal float fromPitch;
        internal float toPitch;
    }

    /// <summary>
    /// All tweens sit in this one static list, stepped by Step from the engine loop, whereas iTween
    /// attaches a component to each target object.
    /// </summary>
    static readonly List<Tween> tweens = new List<Tween>();

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        // A null target returns without a tween here, unlike iTween, which throws when it adds its
        // component to the target.
        if (target == null)
        {
            return;
        }
        Add(new Tween { target = target, duration = time, fromScale = target.transform.localScale, toScale = scale });
    }

    public static void AudioTo(GameObject target, float volume, float pitch, float time)
    {
        AudioSource source = target == null ? null : target.GetComponent<AudioSource>();
        if (source == null)
        {
            Debug.LogError("iTween Error: AudioTo requires an AudioSource.");
            return;
        }
        Add(new Tween
        {
            target = target,
            audio = true,
            duration = time,
            fromVolume = source.volume,
            toVolume = volume,
            fromPitch = source.pitch,
            toPitch = pitch
        });
    }

    static void Add(Tween tween)
    {
        tween.start = Engine.time;
        tweens.RemoveAll(t => t.target == tween.target && t.audio == tween.audio);
        tweens.Add(tween);
        if (tween.duration <= 0f)
        {
            Apply(tween, 1f);
            tweens.Remove(tween);
        }
    }

    static float Ease(float t)
    {
        return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
    }

    static void Apply(Tween tween, float t)
    {
        float e = Ease(t);
        if (tween.audio)
        {
            AudioSource source = tween.target.GetComponent<AudioSource>();
            if (source != null)
            {
                source.volume = tween.fromVolume + (tween.toVolume - tween.fromVolume) * e;
                source.pitch = tween.fromPitch + (tween.toPitch - tween.fromPitch) * e;
            }
        }
        else
        {
            tween.target.transform.localScale = Vector3.LerpUnclamped(tween.fromScale, tween.toScale, e);
        }
    }

    internal static void Step()
    {
        foreach (Tween tween in tweens.ToArray())
        {
            if (tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            if (!tween.target.activeInHierarchy)
            {
                continue;
            }
            float t = (float)((Engine.time - tween.start) / tween.duration);
            Apply(tween, Math.Min(1f, t + 1e-5f));
            if (t + 1e-5f >= 1f)
            {
                tweens.Remove(tween);
            }
        }
    }

    internal static void Clear()
    {
        tweens.Clear();
    }
}
