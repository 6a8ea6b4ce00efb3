// Stands in for Unity's legacy Animation and AnimationState: named states that play and stop, and advance with
// game time (Time.deltaTime) once per frame after Update; a state stops and rewinds at its end (Unity's default
// wrap mode). On a blank placeholder model, animation[name] of any name is a blank state of BlankLength seconds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        public string name { get; internal set; }
        public float length { get; internal set; }
        public float time { get; set; }
        public bool enabled { get; set; }
    }

    public class Animation : Behaviour
    {
        public const float BlankLength = 1f;

        List<AnimationState> m_states = new List<AnimationState>();

        public AnimationState this[string name] { get { return GetState(name); } }

        public bool IsPlaying(string name)
        {
            AnimationState state = m_states.Find(s => s.name == name);
            return state != null && state.enabled;
        }

        // Plays the state and stops the others (a state already playing is not rewound).
        public bool Play(string animation)
        {
            AnimationState state = GetState(animation);
            if (state == null)
                return false;
            foreach (AnimationState other in m_states)
                if (other != state)
                    StopState(other);
            state.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in m_states)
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
        }

        // Called by the frame loop after Update.
        internal void Advance(float deltaTime)
        {
            foreach (AnimationState state in m_states)
            {
                if (!state.enabled)
                    continue;
                state.time += deltaTime;
                if (state.time >= state.length)
                    StopState(state);
            }
        }

        internal override void OnCloned()
        {
            List<AnimationState> states = m_states;
            m_states = new List<AnimationState>();
            foreach (AnimationState state in states)
                m_states.Add(new AnimationState { name = state.name, length = state.length, time = state.time, enabled = state.enabled });
        }
    }
}
