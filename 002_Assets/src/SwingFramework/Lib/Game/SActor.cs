using System.Collections.Generic;
using UnityEngine;
using Obnotia.Core;

namespace Obnotia.Game
{
    /// <summary>
    /// Actor of a game: a clip (GameObject) with states that play animations of the clip
    /// </summary>
    public class SActor
    {
        protected GameObject m_clip;
        protected int m_state = 0;

        // animation of each state whose end is signaled (OnEndAnimation)
        private Dictionary<int, string> m_autoSignalStates = new Dictionary<int, string>();
        // animation playing whose end is awaited, null if none
        private string m_signalAnimation = null;

        public GameObject clip
        {
            get { return m_clip; }
            set { m_clip = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="clip">Clip of the actor, it can be set later</param>
        public SActor(GameObject clip)
        {
            m_clip = clip;
        }

        /// <summary>
        /// Adds a state that plays an animation and calls OnEndAnimation() when it ends
        /// </summary>
        protected void AddAutoSignalState(int state, string animation)
        {
            m_autoSignalStates[state] = animation;
        }

        /// <summary>
        /// Goes to a state and plays its animation
        /// </summary>
        /// <returns>false if the state has not been added</returns>
        protected virtual bool GotoState(int state)
        {
            string animation;
            if (!m_autoSignalStates.TryGetValue(state, out animation))
                return false;

            m_state = state;
            m_clip.animation.Play(animation);
            m_signalAnimation = animation;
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
            if (m_signalAnimation != null && !m_clip.animation.IsPlaying(m_signalAnimation))
            {
                m_signalAnimation = null;
                OnEndAnimation();
            }
        }

        /// <summary>
        /// Frees the actor and destroys its clip (with the objects attached to it)
        /// </summary>
        public virtual void Free()
        {
            SApplication.DestroyAndNull(ref m_clip);
        }
    }
}
