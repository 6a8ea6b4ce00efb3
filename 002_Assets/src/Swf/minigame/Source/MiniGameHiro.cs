using UnityEngine;
using Obnotia.Core;

/*Hiro beside the doll: he stands, leads the player when a piece is picked up, and cheers or regrets at the end*/
namespace Minigame
{
    public class MiniGameHiro
    {
        private const string ANIM_STAND = "hiro_stand";
        private const string ANIM_LEAD = "hiro_lead";
        private const string ANIM_WIN = "hiro_win";
        private const string ANIM_LOSE = "hiro_lose";

        private GameObject m_hiro;
        private float m_timeLead;//ms left of the lead animation before going back to stand
        /*---------------------------------------------------------------------------------------------------*/
        public MiniGameHiro(GameObject hiro, Vector3 position)
        {
            m_hiro = hiro;
            m_hiro.transform.position = position;
            m_timeLead = 0f;
            Play(ANIM_STAND);
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void LeadAnimation()
        {
            m_timeLead = Play(ANIM_LEAD);
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void WinAnimation()
        {
            m_timeLead = 0f;
            Play(ANIM_WIN);
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void LoseAnimation()
        {
            m_timeLead = 0f;
            Play(ANIM_LOSE);
        }
        /*---------------------------------------------------------------------------------------------------*/
        //plays an animation from its start and returns its length in ms
        private float Play(string anim)
        {
            Animation animation = m_hiro.animation;
            if (animation == null)
                return 0f;

            animation.Stop();
            animation.Play(anim);
            AnimationState state = animation[anim];
            return (state != null) ? state.length * 1000f : 0f;
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void Update(float dt)
        {
            if (m_timeLead > 0f)
            {
                m_timeLead -= dt;
                if (m_timeLead <= 0f)
                    Play(ANIM_STAND);
            }
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void Free()
        {
            SApplication.DestroyAndNull(ref m_hiro);
        }
    }
}
