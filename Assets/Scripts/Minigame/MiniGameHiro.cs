using UnityEngine;
using Obnotia.Game;

/*Hiro beside the doll: he stands, leads the player when a piece is picked up, and cheers or regrets at the end*/
namespace Minigame
{
    public class MiniGameHiro : SActor
    {
        private const int ST_STAND = 1;
        private const int ST_LEAD = 2;//back to stand at the end of the animation
        private const int ST_WIN = 3;
        private const int ST_LOSE = 4;

        private const string ANIM_STAND = "hiro_stand";
        private const string ANIM_LEAD = "hiro_lead";
        private const string ANIM_WIN = "hiro_win";
        private const string ANIM_LOSE = "hiro_lose";
        /*---------------------------------------------------------------------------------------------------*/
        public MiniGameHiro(GameObject hiro, Vector3 position) : base(hiro)
        {
            m_transform.position = position;
            AddState(ST_STAND, ANIM_STAND, 0);
            AddState(ST_LEAD, ANIM_LEAD, ST_STAND);
            AddState(ST_WIN, ANIM_WIN, 0);
            AddState(ST_LOSE, ANIM_LOSE, 0);
            GotoState(ST_STAND);
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void LeadAnimation()
        {
            GotoState(ST_LEAD);
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void WinAnimation()
        {
            GotoState(ST_WIN);
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void LoseAnimation()
        {
            GotoState(ST_LOSE);
        }
    }
}
