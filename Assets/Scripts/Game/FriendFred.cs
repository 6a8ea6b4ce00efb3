/*
 * A flame-thrower companion built on FriendPlayer's event-driven lifecycle: appear, charge, a
 * sustained attack in ST_EVENT_0, end, then disappear. Animation ends drive the transitions, and
 * scheduled "hack" events call OnEndAnimation themselves if the state has not moved on by then.
 * While attacking, each Update damages every living enemy or obstacle that overlaps its bounds.
 * The REG_POWERUP_UPGRADE_2 register scales damage from level 1 and lifetime from level 2, and
 * from level 3 it sets the player's fists on fire for the length of the attack.
 */
using Obnotia.Core;
using Obnotia.Utils;
using UnityEngine;

namespace Game
{
	public class FriendFred:FriendPlayer
	{
		protected const int EV_TO_INIT_ATTACK = 10;
		protected const int EV_FORCE_DISAPPEAR = 11;
		protected const int EV_ATTACK = 12;
		protected const int EV_HACK_WARNING = 13;
		protected const int ST_ATTACK_CHARGE = 2;
		protected const int ST_ATTACK_END = 3;
		private const string BONE_ATTACK = "point_base_fred/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bone_fx_fire_in";
		private const string FX_ATTACK = "effects/fred_flamethrower";
		private const string ANIM_ATTACK_CHARGE = "_attackstart";
		private const string ANIM_ATTACK_STAND = "_attackstand";
		private const string ANIM_ATTACK_END = "_attackend";
		
		protected GameObject m_fxAttack = null;
		protected Transform m_boneAttack = null;
		
		public FriendFred(GameDemo game,PlayerEndless player,DataFriend data)
			:base(game,player,data)
		{
			// This replaces the lifetime set by the base constructor before OnEndAnimation
			// schedules EV_LIFE_TIME from it. The second bonus applies only at upgrade level 2 or
			// higher; below that the factor is 1.
			m_timeAction = m_data.timeAction * (Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_2) >= 2 ? GameDemo.settings.dataUpgrades[4].bonus[1]:1.0f);
			m_boneAttack = SApplication.FindBone(m_clip,BONE_ATTACK);
			m_damage = m_data.damage * (Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_2) >= 1 ? GameDemo.settings.dataUpgrades[4].bonus[0]:1.0f);
			m_fxAttack = null;
			
			// Fallback: if the end of the appear animation is not reported within 1000 ms,
			// EV_HACK_APPEAR runs the ST_INIT handling directly.
			m_events.ScheduleEvent(FriendPlayer.EV_HACK_APPEAR,1000.0f);
		}
		
		/// <summary>
		/// Called from the FriendPlayer constructor, before this class's constructor body runs, so
		/// it may rely only on fields the base has already set, such as m_data. The states that
		/// OnEndAnimation handles (init, charge, end, destroyed) are the ones added with true as
		/// the last argument.
		/// </summary>
		public override void SetStateAnimations()
		{
			AddState(GameActor.ST_INIT,m_data.animBase + ANIM_APPEAR, 0, true);
			AddState(GameActor.ST_NORMAL,m_data.animBase + ANIM_STAND, 0, false);
			AddState(ST_ATTACK_CHARGE,m_data.animBase + ANIM_ATTACK_CHARGE, 0, true);
			AddState(GameActor.ST_EVENT_0,m_data.animBase + ANIM_ATTACK_STAND, 0, false);
			AddState(ST_ATTACK_END,m_data.animBase + ANIM_ATTACK_END, 0, true);
			AddState(GameActor.ST_DESTROYED,m_data.animBase + ANIM_DISAPPEAR, 0, true);
		}
		
		public override void ForceToDisappear()
		{
			// Undoes what the attack set up (loop sound, burning fists, attached effect) before
			// the base cancels all events and enters ST_DESTROYED.
			AudioManager.instance.StopSound("snd_bighero6_flamefred_loop");
			if( Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_2) >= 3)
				m_player.SetFistsOnFire(false);
			SApplication.DestroyAndNull(ref m_fxAttack);
			base.ForceToDisappear();
		}
		
		protected override void OnEndAnimation()
		{
			switch(m_state)
			{
			case GameActor.ST_INIT:
				// The appear animation has ended, so the fallback event is dropped and the charge
				// follows 400 ms later. base.OnEndAnimation, called after this switch, then starts
				// the lifetime and warning timers and moves to ST_NORMAL.
				m_events.CancelEvent(FriendPlayer.EV_HACK_APPEAR,false);
				m_events.ScheduleEvent(EV_TO_INIT_ATTACK,400.0f);
				break;
			
			case ST_ATTACK_CHARGE:
				// This case is reached either when the charge animation ends or when
				// EV_HACK_WARNING fires 466.7 ms after the charge starts. The cancel here,
				// together with the state check in OnEvent, lets only the first of the two switch
				// to the attack stand.
				m_events.CancelEvent(EV_HACK_WARNING,false);
				GotoState(GameActor.ST_EVENT_0);
				m_game.AttachFx(ref m_fxAttack, FX_ATTACK, m_boneAttack, true);
				AudioManager.instance.PlaySound("snd_bighero6_flamefred_loop",AudioManager.DEFAULT_FADE_TIME);
				if( Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_2) >= 3)
					m_player.SetFistsOnFire(true);
				break;
			
			case ST_ATTACK_END:
				m_events.ScheduleEvent(EV_FORCE_DISAPPEAR,100.0f);
				// The state is assigned directly, without an animation change, and before
				// base.OnEndAnimation runs, so the base switch matches none of its cases.
				m_state = ST_TRANSITION_END;
				break;
			}
			
			base.OnEndAnimation();
		}
		
		public override void OnEvent(int idEvent,params object[] eventParams)
		{
			switch(idEvent)
			{
			case EV_TO_INIT_ATTACK:
				GotoState(ST_ATTACK_CHARGE);
				m_events.ScheduleEvent(EV_HACK_WARNING, 466.7f);
				break;
			
			// On lifetime expiry the attack is torn down and the end animation plays. The base
			// behaviour, which goes straight to ST_DESTROYED, is replaced; destruction follows
			// through the end animation and EV_FORCE_DISAPPEAR.
			case FriendPlayer.EV_LIFE_TIME:
				if( Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_2) >= 3)
					m_player.SetFistsOnFire(false);
				SApplication.DestroyAndNull(ref m_fxAttack);
				GotoState(ST_ATTACK_END);
				AudioManager.instance.StopSound("snd_bighero6_flamefred_loop");
				m_player.OnFriendActionEnd(this);
				break;
			
			case EV_FORCE_DISAPPEAR:
				GotoState(GameActor.ST_DESTROYED);
				// Fallback so the friend is still deactivated and flagged for deletion if the end
				// of the disappear animation is not reported within 1633.3 ms.
				m_events.ScheduleEvent(FriendPlayer.EV_HACK_DISAPPEAR,1633.3f);
				break;
			
			case FriendPlayer.EV_HACK_APPEAR:
				if( m_state == GameActor.ST_INIT)
					OnEndAnimation();
				break;
			
			case FriendPlayer.EV_HACK_DISAPPEAR:
				if( m_state == GameActor.ST_DESTROYED)
					OnEndAnimation();
				break;
			
			case EV_HACK_WARNING:
				if( m_state == ST_ATTACK_CHARGE)
					OnEndAnimation();
				break;
			
			default:
				base.OnEvent(idEvent,eventParams);
				break;
			}
		}
		
		public override void Update(float dt)
		{
			base.Update(dt);
			
			if( m_state == GameActor.ST_EVENT_0)
			{
				// x is centred on the friend, but y starts at its z instead of being centred, so
				// the flame area covers z up to z plus the depth.
				m_boundsBodyDepth.x = m_position.x - m_boundsBodyDepth.width  * 0.5f;
				m_boundsBodyDepth.y = m_position.z ;
				
				for( int i=0;i < m_game.actors.Count ; ++i)
				{
					// Skips actors that are dead or awaiting deletion. Damage goes through
					// OnContinuousHit on every frame of overlap, not as a single hit.
					if( !m_game.actors[i].isAwaitingDeletion && m_game.actors[i].health > 0.0f)
					if( m_game.actors[i].IsType(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE) && m_game.actors[i].HitTestBaseCollision(this))
						m_game.actors[i].OnContinuousHit(this,m_damage);
				}
			}
		}
		
		public override void Free()
		{
			SApplication.DestroyAndNull(ref m_fxAttack);
			m_boneAttack = null;
			
			base.Free();
		}
	}
}
