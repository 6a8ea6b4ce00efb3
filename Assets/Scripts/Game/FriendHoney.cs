/*
 * A healing companion. After its appear animation it sets the player's health regeneration, and
 * every TIME_TO_HEAL ms it replays the heal animation and sound and shows either the heal effect
 * or a shield. At REG_POWERUP_UPGRADE_4 level 1 the rate is scaled by a bonus; from level 3 the
 * player gets a non-frenzy shield. Lifetime expiry or ForceToDisappear sets regeneration back to
 * zero and removes the shield.
 */
using Obnotia.Core;
using Obnotia.Utils;
using UnityEngine;

namespace Game
{
	public class FriendHoney:FriendPlayer
	{
		protected const int EV_TO_INIT_HEAL = 10;
		protected const int EV_TO_HEAL_ANIMATION = 11;
		protected const int EV_FORCE_DISAPPEAR = 12;
	
		protected const float TIME_TO_HEAL = 1500.0f;
		protected const string FX_HEAL_PLAYER = "effects/honeylemon_heal";
		private float m_regenerationRate = 0.0f;
		private GameObject m_fxHeal = null;
	
		public FriendHoney(GameDemo game,PlayerEndless player,DataFriend data)
			:base(game,player,data)
		{
			// The data's damage field is used as the heal rate: a damage of 20 gives a
			// regeneration of 0.02.
			m_regenerationRate = data.damage * 0.001f;
			if( Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_4) >= 1)
				m_regenerationRate *= GameDemo.settings.dataUpgrades[6].bonus[0];
		}
		
		public override void ForceToDisappear()
		{
			m_player.SetNonFrenzyShield(false);
			if( AudioManager.instance.IsPlayingSound("snd_bighero6_honey_shield_loop"))
				AudioManager.instance.StopSound("snd_bighero6_honey_shield_loop");
			m_player.healthRegeneration = 0.0f;
			base.ForceToDisappear();
		}
		
		protected override void OnEndAnimation()
		{
			switch(m_state)
			{
			case GameActor.ST_INIT:
				// base.OnEndAnimation moves to ST_NORMAL and starts the lifetime clock. Ten
				// milliseconds later EV_TO_INIT_HEAL switches to the heal state.
				m_events.ScheduleEvent(EV_TO_INIT_HEAL,10.0f);
				break;
			}
			
			base.OnEndAnimation();
		}
		
		public override void OnEvent(int idEvent,params object[] eventParams)
		{
			switch(idEvent)
			{
			case EV_TO_INIT_HEAL:
				m_player.healthRegeneration = m_regenerationRate;
				GotoState(GameActor.ST_EVENT_0);
				m_events.ScheduleEvent(EV_TO_HEAL_ANIMATION,TIME_TO_HEAL);			
				AudioManager.instance.PlaySound("snd_bighero6_friend_heal",AudioManager.DEFAULT_FADE_TIME);
				
				if( Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_4) >= 3)
				{
					m_player.SetNonFrenzyShield(true);
				}else
				{
					m_game.AttachFx(ref m_fxHeal, FX_HEAL_PLAYER, m_player.boneSpine, false);
				}
				break;
			
			case EV_TO_HEAL_ANIMATION:
				GotoState(GameActor.ST_EVENT_0);
				// The event reschedules itself, so heal pulses repeat until EV_LIFE_TIME cancels
				// it.
				m_events.ScheduleEvent(EV_TO_HEAL_ANIMATION,TIME_TO_HEAL);			
				AudioManager.instance.PlaySound("snd_bighero6_friend_heal",AudioManager.DEFAULT_FADE_TIME);
				
				// Unlike the first pulse, later pulses raise the shield only while the player's
				// health equals PlayerData.health; otherwise they attach the heal effect.
				if( Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_4) >= 3 && m_player.health == PlayerData.health)
				{
					m_player.SetNonFrenzyShield(true);
				}else
				{
					m_game.AttachFx(ref m_fxHeal, FX_HEAL_PLAYER, m_player.boneSpine, false);
				}
				break;
			
			case FriendPlayer.EV_LIFE_TIME:
				m_player.SetNonFrenzyShield(false);
				
				// The state is set directly. ST_DESTROYED follows 1000 ms later through
				// EV_FORCE_DISAPPEAR, and the end of its animation leads to deletion in the base.
				m_state = ST_TRANSITION_END;
				m_events.ScheduleEvent(EV_FORCE_DISAPPEAR,1000.0f);
				m_events.CancelEvent(EV_TO_HEAL_ANIMATION,true);
				m_player.healthRegeneration = 0.0f;
				m_player.OnFriendActionEnd(this);
				break;
			
			case EV_FORCE_DISAPPEAR:
				GotoState(ST_DESTROYED);
				break;
			
			default:
				base.OnEvent(idEvent,eventParams);
				break;
			}
		}
		
		public override void Free()
		{
			SApplication.DestroyAndNull(ref m_fxHeal);
			base.Free();
		}
	}
}
