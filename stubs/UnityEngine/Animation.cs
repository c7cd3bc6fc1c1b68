// Stand-in for the Unity engine: Animation, Animator, curves and particle systems; they hold what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        // Length in seconds; clips the project does not hold count as one second.
        public float length { get; set; } = 1f;
    }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
        string m_Playing;

        public AnimationClip clip { get; set; }
        // Unknown names get a blank one-second clip, so callers can read its length.
        public AnimationClip GetClip(string name)
        {
            if (name == null) return null;
            if (!m_Clips.TryGetValue(name, out AnimationClip c)) m_Clips[name] = c = new AnimationClip { name = name };
            return c;
        }
        public bool Play() { if (clip == null) return false; m_Playing = clip.name; return true; }
        public bool Play(string animation) { m_Playing = animation; return true; }
        public void CrossFade(string animation, float fadeLength) { m_Playing = animation; }
        public void Stop() { m_Playing = null; }
        public bool IsPlaying(string name) => m_Playing != null && m_Playing == name;
    }

    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        // The state last passed to Play.
        public string currentState { get; private set; }
        public void Play(string stateName) { currentState = stateName; }
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Evaluates by straight lines between keys (no tangents).
    public sealed class AnimationCurve
    {
        public Keyframe[] keys { get; set; }
        public AnimationCurve(params Keyframe[] keys)
        {
            var l = new List<Keyframe>(keys ?? new Keyframe[0]);
            l.Sort((a, b) => a.time.CompareTo(b.time));
            this.keys = l.ToArray();
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)) { m_Smooth = true };
        bool m_Smooth;

        // Inserts a key in time order; -1 if a key already sits at that time.
        public int AddKey(float time, float value)
        {
            var l = new List<Keyframe>(keys);
            int i = 0;
            while (i < l.Count && l[i].time < time) i++;
            if (i < l.Count && l[i].time == time) return -1;
            l.Insert(i, new Keyframe(time, value));
            keys = l.ToArray();
            return i;
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = keys;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
            {
                if (time > k[i].time) continue;
                float span = k[i].time - k[i - 1].time;
                float t = span > 0f ? (time - k[i - 1].time) / span : 1f;
                if (m_Smooth) t = t * t * (3f - 2f * t);
                return k[i - 1].value + (k[i].value - k[i - 1].value) * t;
            }
            return k[k.Length - 1].value;
        }
    }

    public sealed class ParticleSystem : Component
    {
        float m_ShapeRadius = 1f, m_ShapeLength = 5f;
        MinMaxCurve m_Rate = new MinMaxCurve(10f);

        public ShapeModule shape => new ShapeModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
        }

        // Modules are views onto their system, as in the engine: setting a copy changes the system.
        public struct ShapeModule
        {
            readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }
            public float radius { get => m_System.m_ShapeRadius; set => m_System.m_ShapeRadius = value; }
            public float length { get => m_System.m_ShapeLength; set => m_System.m_ShapeLength = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve rate { get => m_System.m_Rate; set => m_System.m_Rate = value; }
        }
    }
}
