// Stands in for Unity's legacy Animation and AnimationState: named states that play, cross-fade and stop, and
// advance with game time (Time.deltaTime * speed) once per frame after Update. A Once (Default) state stops and
// rewinds at its end; Loop, PingPong and ClampForever states go on (their time keeps growing, as in Unity).
// On a blank placeholder model, animation[name] of any name is a blank state of BlankLength seconds.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationState
    {
        internal float m_fadeSpeed;     // weight change per second while cross-fading

        public string name { get; internal set; }
        public float length { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public const float BlankLength = 1f;

        List<AnimationState> m_states = new List<AnimationState>();

        public WrapMode wrapMode { get; set; }
        public AnimationState this[string name] { get { return GetState(name); } }
        public bool isPlaying { get { return m_states.Exists(s => s.enabled); } }
        public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

        public bool IsPlaying(string name)
        {
            AnimationState state = m_states.Find(s => s.name == name);
            return state != null && state.enabled;
        }

        // Plays the state at full weight and stops the others (a state already playing is not rewound).
        public bool Play(string animation)
        {
            AnimationState state = GetState(animation);
            if (state == null)
                return false;
            foreach (AnimationState other in m_states)
                if (other != state)
                    StopState(other);
            state.enabled = true;
            state.weight = 1f;
            state.m_fadeSpeed = 0f;
            return true;
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

        // Fades the state in and the others out over fadeLength seconds; the others stop when faded out.
        public void CrossFade(string animation, float fadeLength)
        {
            AnimationState state = GetState(animation);
            if (state == null)
                return;
            if (fadeLength <= 0f)
            {
                Play(animation);
                return;
            }
            foreach (AnimationState other in m_states)
                if (other != state && other.enabled)
                    other.m_fadeSpeed = -1f / fadeLength;
            if (!state.enabled)
                state.weight = 0f;
            state.enabled = true;
            state.m_fadeSpeed = 1f / fadeLength;
        }

        public void Stop()
        {
            foreach (AnimationState state in m_states)
                StopState(state);
        }

        public void Stop(string name)
        {
            AnimationState state = m_states.Find(s => s.name == name);
            if (state != null)
                StopState(state);
        }

        AnimationState GetState(string name)
        {
            AnimationState state = m_states.Find(s => s.name == name);
            if (state == null && gameObject.m_placeholder)
            {
                state = new AnimationState { name = name, length = BlankLength };
                m_states.Add(state);
            }
            return state;
        }

        static void StopState(AnimationState state)
        {
            state.enabled = false;
            state.time = 0f;
            state.weight = 0f;
            state.m_fadeSpeed = 0f;
        }

        // Called by the frame loop after Update.
        internal void Advance(float deltaTime)
        {
            foreach (AnimationState state in m_states)
            {
                if (!state.enabled)
                    continue;
                state.time += deltaTime * state.speed;
                if (state.m_fadeSpeed != 0f)
                {
                    state.weight += state.m_fadeSpeed * deltaTime;
                    if (state.weight >= 1f)
                    {
                        state.weight = 1f;
                        state.m_fadeSpeed = 0f;
                    }
                    else if (state.weight <= 0f)
                    {
                        StopState(state);
                        continue;
                    }
                }
                WrapMode wrap = state.wrapMode != WrapMode.Default ? state.wrapMode : wrapMode;
                if ((wrap == WrapMode.Default || wrap == WrapMode.Once) && (state.speed >= 0f ? state.time >= state.length : state.time <= 0f))
                    StopState(state);
            }
        }

        internal override void OnCloned()
        {
            List<AnimationState> states = m_states;
            m_states = new List<AnimationState>();
            foreach (AnimationState state in states)
                m_states.Add(new AnimationState { name = state.name, length = state.length, time = state.time, speed = state.speed,
                    weight = state.weight, enabled = state.enabled, wrapMode = state.wrapMode, m_fadeSpeed = state.m_fadeSpeed });
        }
    }
}
