/*
 * A melee companion. In ST_NORMAL it waits for an enemy or obstacle to overlap its bounds, then
 * switches to the slash state with an attached effect and sound. In ST_EVENT_0 it calls OnHit
 * every frame on each overlapping living target. When a hit brings a target's health to zero, it
 * sets that actor's hit effect and, at REG_POWERUP_UPGRADE_1 level 3, may give it a shield drop.
 * Lifetime expiry passes through ST_TRANSITION_END and reaches ST_DESTROYED after 100 ms.
 */
using Obnotia.Core;
using Obnotia.Utils;
using UnityEngine;

namespace Game
{
	public class FriendWasabi:FriendPlayer
	{
		protected const int EV_TO_INIT_ATTACK = 10;
		protected const int EV_FORCE_DISAPPEAR = 12;
		
		protected const float TIME_TO_ATTACK = 1000.0f;
		protected const string BONE_WASABI = "Bone_base_fx/Point_base_wasabi/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1";
		public const string FX_HIT_WASABI_SLASH = "effects/hit_wasabi_slash";
		protected const string FX_WASABI_SLASH = "effects/wasabi_slash_attack";
		
		protected Transform m_boneWasabi;
		protected GameObject m_fxAttackSlash = null;
		
		public FriendWasabi(GameDemo game,PlayerEndless player,DataFriend data)
			:base(game,player,data)
		{
			m_timeAction = m_data.timeAction * (Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_1) >= 1 ? GameDemo.settings.dataUpgrades[3].bonus[0]:1.0f);
			m_fxAttackSlash = null;
			m_boneWasabi = SApplication.FindBone(m_clip,BONE_WASABI);
		}
		
		public override void SetStateAnimations()
		{
			AddState(GameActor.ST_INIT,m_data.animBase + ANIM_APPEAR, 0, true);
			AddState(GameActor.ST_NORMAL,m_data.animBase + ANIM_STAND, 0, false);
			AddState(GameActor.ST_DESTROYED,m_data.animBase + ANIM_DISAPPEAR, 0, true);
			AddState(GameActor.ST_EVENT_0,m_data.animBase + ANIM_ATTACK, GameActor.ALWAYS, false);
		}
		
		public override void OnEvent(int idEvent,params object[] eventParams)
		{
			switch(idEvent)
			{
			case EV_TO_INIT_ATTACK:
				GotoState(GameActor.ST_EVENT_0);
				m_game.AttachFx(ref m_fxAttackSlash,FX_WASABI_SLASH,m_boneWasabi,true);
				break;
			
			case FriendPlayer.EV_LIFE_TIME:
				m_state = ST_TRANSITION_END;
				m_events.ScheduleEvent(EV_FORCE_DISAPPEAR,100.0f);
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
		
		public override void Update(float dt)
		{
			
			// The bounds are centred on the current position on both axes before the collision
			// passes below.
			m_boundsBodyDepth.x = m_position.x - m_boundsBodyDepth.width  * 0.5f;
			m_boundsBodyDepth.y = m_position.z - m_boundsBodyDepth.height  * 0.5f;
			
			// Resetting the world rotation every frame keeps the slash effect unrotated while its
			// bone moves.
			if( m_fxAttackSlash != null)
				m_fxAttackSlash.transform.rotation = Quaternion.identity;
			
			// Only the first overlapping target matters here: the loop breaks as soon as the
			// attack starts. The attack sound is not restarted if it is already playing.
			if( m_state == GameActor.ST_NORMAL)
			{
				for( int i=0;i < m_game.actors.Count ; ++i)
				{
					if( !m_game.actors[i].isAwaitingDeletion && m_game.actors[i].health > 0.0f)
					if( m_game.actors[i].IsType(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE) && m_game.actors[i].HitTestBaseCollision(this) )
					{
						GotoState(GameActor.ST_EVENT_0);
						m_game.AttachFx(ref m_fxAttackSlash,FX_WASABI_SLASH,m_boneWasabi,true);
						if( !AudioManager.instance.IsPlayingSound("snd_bighero6_friend_blue_attack"))
							AudioManager.instance.PlaySound("snd_bighero6_friend_blue_attack",AudioManager.DEFAULT_FADE_TIME);
						break;
					}
				}
				
			}else
			if( m_state == GameActor.ST_EVENT_0 )
			{
				for( int i=0;i < m_game.actors.Count ; ++i)
				{
					if( !m_game.actors[i].isAwaitingDeletion && m_game.actors[i].health > 0.0f)
					if( m_game.actors[i].IsType(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE) && m_game.actors[i].HitTestBaseCollision(this) )
					{
						// A hit that OnHit accepts and that leaves health at exactly 0 counts as a
						// kill, and the actor is then cast to enemies.Enemy.
						if(m_game.actors[i].OnHit(this,m_data.damage))
						{
							if( m_game.actors[i].health == 0.0f)
							{
								enemies.Enemy enemy = (enemies.Enemy)m_game.actors[i];
								// With bonus[2] = 70, rolls of 70 or higher set the shield drop.
								if( Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_1) >= 3 && SCommon.GetRandom(0,100) >= GameDemo.settings.dataUpgrades[3].bonus[2])
				                	enemy.itemBonus = DataItem.ITEM_SHIELD;
								enemy.strHitEffect = FX_HIT_WASABI_SLASH;
							}
						}						
					}
				}
			}
			
			// The base update runs after the combat passes.
			base.Update(dt);
		}
		
		public override void Free()
		{
			SApplication.DestroyAndNull(ref m_fxAttackSlash);
			m_boneWasabi = null;
			
			base.Free();
		}

	}
}
