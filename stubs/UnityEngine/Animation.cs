/*
 * Plain stand-in for the Unity engine's Animator, its clips and their events, and ParticleSystem.
 * Nothing is drawn or emitted: the Animator keeps the last state played (parameters steer
 * nothing) and runs the clip named as that state (from its controller's clips), sending each of
 * the clip's events to the components on its own object as the clip's time reaches it; the
 * ParticleSystem keeps its play state and module values.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_HashNames = new Dictionary<int, string>();

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>The name of the state last played, when known.</summary>
        public string stateName { get; private set; }
        int m_State;
        AnimationClip m_Clip;
        float m_Time, m_Fired;

        // A stable hash of the name (FNV-1a); the names are kept so that a hash can be read back.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            lock (s_HashNames) s_HashNames[(int)h] = name;
            return (int)h;
        }
        public static string HashToName(int hash)
        {
            string n;
            lock (s_HashNames) return s_HashNames.TryGetValue(hash, out n) ? n : null;
        }

        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            bool same = m_State == stateNameHash && m_Clip != null && m_Fired < m_Clip.length;
            m_State = stateNameHash;
            stateName = HashToName(stateNameHash);
            // The state's clip starts at the given point; with none given, a clip still playing goes on.
            if (float.IsNegativeInfinity(normalizedTime) && same) return;
            m_Clip = null;
            if (runtimeAnimatorController != null)
                foreach (var clip in runtimeAnimatorController.animationClips)
                    if (clip != null && StringToHash(clip.name) == stateNameHash) { m_Clip = clip; break; }
            m_Time = m_Clip == null ? 0f : Mathf.Max(0f, normalizedTime) * m_Clip.length;
            m_Fired = m_Time > 0f ? m_Time : -1f;
        }

        public void Play(string stateName) { Play(StringToHash(stateName)); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

        // The parameters steer no clip here.
        public void SetFloat(string name, float value) { }
        public void SetFloat(int id, float value) { }
        public void SetInteger(string name, int value) { }

        /// <summary>
        /// The engine's animation step, after Update: the clip moves on by dt and each event it
        /// passes is sent to the components on this object (a method of the event's name taking
        /// nothing, or its float, int, string or the event itself). A clip plays once.
        /// </summary>
        internal void Advance(float dt)
        {
            var clip = m_Clip;
            if (clip == null || m_Fired >= clip.length) return;
            m_Time = System.Math.Min(clip.length, m_Time + dt * speed);
            foreach (var e in clip.events)
            {
                if (e.time <= m_Fired || e.time > m_Time) continue;
                m_Fired = e.time;
                Send(e);
                // An event that plays a state again or another one, or disables this one, ends this clip's events.
                if (m_Clip != clip || m_Fired != e.time || !isActiveAndEnabled) return;
            }
            m_Fired = m_Time;
        }

        void Send(AnimationEvent e)
        {
            bool received = false;
            foreach (var c in gameObject.GetComponents<MonoBehaviour>())
            {
                if (Engine.FindMethod(c.GetType(), e.functionName, 0) == null) continue;
                received = true;
                Engine.Call(c, e.functionName);
            }
            if (!received) Debug.LogError("'" + name + "' AnimationEvent '" + e.functionName + "' has no receiver!");
        }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // The modules are handles: setting a value on a copy writes through to the system.
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public MinMaxCurve startRotation { get { return m_System.m_StartRotation; } set { m_System.m_StartRotation = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }
            public float radius { get { return m_System.m_ShapeRadius; } set { m_System.m_ShapeRadius = value; } }
            public Vector3 box { get { return m_System.m_ShapeBox; } set { m_System.m_ShapeBox = value; } }
        }

        MinMaxGradient m_StartColor = Color.white;
        MinMaxCurve m_StartLifetime = 5f, m_StartRotation = 0f;
        float m_ShapeRadius = 1f;
        Vector3 m_ShapeBox = Vector3.one;

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public float playbackSpeed = 1f;
        public bool isPlaying { get; private set; }
        public float time { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { time = 0f; }
        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
            isPlaying = false;
        }
    }
}
