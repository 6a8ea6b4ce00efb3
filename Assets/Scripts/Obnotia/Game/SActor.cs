using System.Collections.Generic;
using UnityEngine;
using Obnotia.Core;

namespace Obnotia.Game
{
    /// <summary>
    /// Actor of a game: a clip (GameObject) with states; each state plays an animation of the clip and, at its end,
    /// may notify OnEndAnimation() and go to its next state
    /// </summary>
    public class SActor
    {
        public const int ALWAYS = -1;					// next state: the animation repeats

        protected class StateAnimation
        {
            public string animation;
            public int nextState;
            public bool notifyEnd;

            public StateAnimation(string anim, int next, bool notify)
            {
                animation = anim;
                nextState = next;
                notifyEnd = notify;
            }
        }

        protected GameObject m_clip;
        protected Transform m_transform;
        protected int m_state = 0;
        protected Dictionary<int, StateAnimation> m_animations = new Dictionary<int, StateAnimation>();
        protected float m_globalAnimationSpeed = 1f;

        private float m_animationTime;
        private float m_animationLength;
        private bool m_isAnimationEnded;

        public GameObject clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                m_transform = (m_clip != null) ? m_clip.transform : null;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="clip">Clip of the actor, it can be set later</param>
        public SActor(GameObject clip)
        {
            this.clip = clip;
        }

        /// <summary>
        /// Adds a state that plays an animation; it can be added before the clip exists
        /// </summary>
        /// <param name="nextState">State at the end of the animation: ALWAYS repeats it, 0 stays</param>
        /// <param name="notifyEnd">Calls OnEndAnimation() at the end of the animation</param>
        public void AddState(int state, string anim, int nextState, bool notifyEnd = false)
        {
            m_animations[state] = new StateAnimation(anim, nextState, notifyEnd);
        }

        /// <summary>
        /// Adds a state that plays an animation and calls OnEndAnimation() when it ends
        /// </summary>
        protected void AddAutoSignalState(int state, string animation)
        {
            AddState(state, animation, 0, true);
        }

        /// <summary>
        /// Goes to a state and plays its animation
        /// </summary>
        /// <returns>false if the state has not been added</returns>
        protected virtual bool GotoState(int state)
        {
            StateAnimation stateAnimation;
            if (!m_animations.TryGetValue(state, out stateAnimation))
                return false;

            m_state = state;
            m_animationTime = 0f;
            m_animationLength = m_clip.animation[stateAnimation.animation].length * 1000f;
            m_isAnimationEnded = false;

            m_clip.animation.Stop();
            m_clip.animation.Play(stateAnimation.animation);
            return true;
        }

        /// <summary>
        /// Called when the animation of a state ends
        /// </summary>
        protected virtual void OnEndAnimation()
        {
        }

        public virtual void SetActive(bool active)
        {
            m_clip.SetActive(active);
        }

        /// <param name="dt">Elapsed time in milliseconds</param>
        public virtual void Update(float dt)
        {
            StateAnimation stateAnimation;
            if (m_isAnimationEnded || !m_animations.TryGetValue(m_state, out stateAnimation))
                return;

            m_animationTime += dt * m_globalAnimationSpeed;
            if (m_animationTime < m_animationLength)
                return;

            m_isAnimationEnded = true;
            int state = m_state;
            if (stateAnimation.notifyEnd)
                OnEndAnimation();

            // OnEndAnimation may have chosen another state
            if (m_state != state || !m_isAnimationEnded)
                return;

            if (stateAnimation.nextState == ALWAYS)
                GotoState(state);
            else if (stateAnimation.nextState != 0)
                GotoState(stateAnimation.nextState);
        }

        /// <summary>
        /// Frees the actor and destroys its clip (with the objects attached to it)
        /// </summary>
        public virtual void Free()
        {
            SApplication.DestroyAndNull(ref m_clip);
            m_transform = null;
        }
    }
}
