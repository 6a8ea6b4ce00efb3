/*
 * A companion that fires a WeaponMultidisc straight ahead at enemies, obstacles and items. 150 ms
 * after appearing it enters the attack state, and 400 ms later it shoots once at the player's
 * forward speed. On lifetime expiry or ForceToDisappear it cancels the attack and waits for the
 * weapon to become inactive, with a 3000 ms EV_FORCE_DISAPPEAR as the upper limit before
 * ST_DESTROYED.
 */
using Obnotia.Core;
using Obnotia.Utils;
using Game.armory;
using UnityEngine;

namespace Game
{
	public class FriendTomago:FriendPlayer
	{
		protected const int EV_TO_ATTACK = 10;
		protected const int EV_FORCE_DISAPPEAR = 11;
		protected const int EV_START_ATTACK = 12;
		
		public FriendTomago(GameDemo game,PlayerEndless player,DataFriend data)
			:base(game,player,data)
		{
			// The two REG_POWERUP_UPGRADE_3 bonuses stack: at level 2 or higher the lifetime is
			// timeAction × bonus[0] × bonus[1].
			m_timeAction = m_data.timeAction * (Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_3) >= 1 ? GameDemo.settings.dataUpgrades[5].bonus[0]:1.0f) * (Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_3) >= 2 ? GameDemo.settings.dataUpgrades[5].bonus[1]:1.0f);
			m_weapon = new WeaponMultidisc(game,player,this,m_data.weaponOffset,GameDemo.settings.dataWeapons[m_data.weaponId],2,"dummy_object");
			m_weapon.SetTargets(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE | GameDemo.TYPE_OBJ_ITEM);
			
		}
		
		protected override void OnEndAnimation()
		{
			switch(m_state)
			{
			case GameActor.ST_INIT:
				m_events.ScheduleEvent(EV_START_ATTACK,150.0f);
				break;
			}
			
			base.OnEndAnimation();
		}
		
		public override void ForceToDisappear()
		{
			m_events.CancelAllEvents();
			// The base is not called. Instead of entering ST_DESTROYED at once, the friend waits
			// in ST_TRANSITION_END exactly as it does on lifetime expiry.
			m_state = ST_TRANSITION_END;
			
			((WeaponMultidisc)m_weapon).CancelAttack();
			AudioManager.instance.StopSound("snd_bighero6_friend_homming");
			m_events.ScheduleEvent(EV_FORCE_DISAPPEAR,3000.0f);
			m_player.OnFriendActionEnd(this);
		}
		
		public override void OnEvent(int idEvent,params object[] eventParams)
		{
			switch(idEvent)
			{
			case EV_START_ATTACK:
				m_events.ScheduleEvent(EV_TO_ATTACK,400.0f);
				GotoState(GameActor.ST_EVENT_0);
				break;
			
			case EV_TO_ATTACK:
				// Fires once per EV_TO_ATTACK. The loop sound starts only if it is not already
				// playing.
				m_weapon.ShootDirection(new Vector3(0,0,1),m_player.speedZ);
				if( !AudioManager.instance.IsPlayingSound("snd_bighero6_friend_homming"))
					AudioManager.instance.PlaySound("snd_bighero6_friend_homming",AudioManager.DEFAULT_FADE_TIME);
				break;
			
			case FriendPlayer.EV_LIFE_TIME:
				m_state = ST_TRANSITION_END;
				((WeaponMultidisc)m_weapon).CancelAttack();
				AudioManager.instance.StopSound("snd_bighero6_friend_homming");
				m_events.ScheduleEvent(EV_FORCE_DISAPPEAR,3000.0f);
				m_player.OnFriendActionEnd(this);
				break;
			
			case EV_FORCE_DISAPPEAR:
				AudioManager.instance.StopSound("snd_bighero6_friend_homming");
				GotoState(ST_DESTROYED);
				break;
			
			default:
				base.OnEvent(idEvent,eventParams);
				break;
			}
		}
		
		public override void Update(float dt)
		{
			base.Update(dt);
			
			// Whichever comes first, an inactive weapon or the 3000 ms event, leads to
			// ST_DESTROYED. The pending event is cancelled so it cannot enter the disappear state
			// a second time.
			if( m_state == ST_TRANSITION_END && !m_weapon.IsActive())
			{
				m_events.CancelEvent(EV_FORCE_DISAPPEAR,true);
				AudioManager.instance.StopSound("snd_bighero6_friend_homming");
				GotoState(ST_DESTROYED);
			}
		}
	}
}
