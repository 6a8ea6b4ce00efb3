/*
 * A collectable. It stays in place until it is no more than playerMagnetZ ahead of the player in z
 * and within playerMagnetX in x. A HomingMove then flies it toward the player, and touching the
 * player grants it through OnItemGrabbed. A bullet from a friend's weapon collects it at once.
 * Star items carry a per-type effect on a coin bone. An item that the player passes by more than
 * 30 units stops in ST_TRANSITION_END, and a missed coin resets the level's coin combo.
 */
using System;
using UnityEngine;
using Obnotia.Core;
using Obnotia.Utils;
using Game.utils;

namespace Game
{
	public class Item : BaseObject
	{
		const string EFFECT_ITEM_FRED	= "effects/coin_fred";
		const string EFFECT_ITEM_HONEY	= "effects/coin_honeylemon";
		const string EFFECT_ITEM_TOMAGO	= "effects/coin_tomago";
		const string EFFECT_ITEM_WASABI	= "effects/coin_wasabi";
		
		const string COIN_BONE_1 = "Bone_powerup01Plane";
		const string COIN_BONE_2 = "Bone_powerup02Plane";
		const string COIN_BONE_3 = "Bone_powerup03Plane";
		const string COIN_BONE_4 = "Bone_powerup04Plane";
		
		protected DataItem m_data = null;
		protected bool m_beginMagnet;
		protected HomingMove m_motion = null;
		protected GameObject m_itemEffect;
		protected GameObject m_fxItemGrabbed;
		protected Transform m_coinBone;
		
		public Item(GameDemo game,PlayerEndless player,float x, float y, float z,DataItem data):
		base(game,player,x,y,z,data.skinPath)
		{
			m_data = data;
			m_typeActor = GameDemo.TYPE_OBJ_ITEM;
			m_boundsBodyDepth.Set(0,0,data.width,data.depth);
			m_clip.transform.localScale = m_clip.transform.localScale * m_data.scale;
			
			String fxItem = "";
			String boneName = "";
			// Only the four star ids set an effect. Coins and shields leave fxItem empty, so no
			// bone lookup is done for them.
			switch(m_data.id)
			{
			case DataItem.ITEM_STAR1:
				fxItem = EFFECT_ITEM_WASABI;		
				boneName = COIN_BONE_1;	
				break;
			
			case DataItem.ITEM_STAR2:
				fxItem = EFFECT_ITEM_FRED;
				boneName = COIN_BONE_2;		
				break;
			
			case DataItem.ITEM_STAR3:
				fxItem = EFFECT_ITEM_TOMAGO;
				boneName = COIN_BONE_3;		
				break;
			
			case DataItem.ITEM_STAR4:
				fxItem = EFFECT_ITEM_HONEY;
				boneName = COIN_BONE_4;		
				break;
			}
			
			if( fxItem != "")
			{
				m_coinBone = SApplication.FindBone(m_clip,boneName);
				if( m_coinBone != null)
				{
					m_game.AttachFx(ref m_itemEffect, fxItem, m_coinBone, true);
				}
			}
		}

		public int GetId()
		{
			return m_data.id;
		}
		
		public override bool OnHit(GameActor attacker,float damage)
		{
			// Every bullet hit returns true, but only bullets whose weapon owner is a FriendPlayer
			// collect the item. Attackers that are not bullets return false.
			if( attacker.IsType(GameDemo.TYPE_OBJ_BULLET))
			{
				armory.Bullet bullet = (armory.Bullet)attacker;
				if( bullet.weaponSource.owner is FriendPlayer)
				{
					m_health = 0.0f;
					
					float distance = m_data.value;
					// At REG_POWERUP_UPGRADE_3 level 3, a coin's value is multiplied by bonus[2].
					// The false argument marks this bullet path; the magnet path passes true.
					if( m_data.id == DataItem.ITEM_COIN && Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_3) >= 3)
					{
						distance *= GameDemo.settings.dataUpgrades[5].bonus[2];
					}
					
					// The item is removed only when the player accepts it. Here the effect plays
					// at the item's position, whereas a magnet grab attaches it to the player's
					// spine.
					if( m_player.OnItemGrabbed(m_data.id,distance,false))
					{
						if( m_data.id == DataItem.ITEM_COIN)
							AudioManager.instance.PlaySound("snd_bighero6_coins",AudioManager.DEFAULT_FADE_TIME);
						if( m_data.strHitEffect.Length>0)
							 m_game.PlayFx(m_data.strHitEffect,m_transform.position, m_transform.rotation);
						m_state = ST_TRANSITION_END;
						isAwaitingDeletion = true;
					}
				}
				
				return true;
			}
			
			return false;
		}
		
		public override void Update (float dt)
		{
			// Movement stops once the item is collected or missed, and while the player's
			// collision is disabled.
			if( m_state != ST_TRANSITION_END	&& m_player.isCollisionEnabled)
			{
				if( m_motion != null)
				{
					m_motion.Update(dt);
					SetPosition(m_motion.x,m_motion.y,m_motion.z);
				}else
				{
					if( (m_position.z - m_player.z) <= GameDemo.settings.playerMagnetZ && Mathf.Abs(m_player.x - m_position.x) < GameDemo.settings.playerMagnetX)
					{
						// The homing speed is 2.5 × the player's forward speed. The motion is
						// created once. ST_TRANSITION is the only state in which collection by
						// touch is tested.
						m_motion = new HomingMove(m_position,2.5f * m_player.forwardSpeed, 1.5f);
						m_motion.GotoTarget(m_player,m_player.position-m_position, new Vector3(0,0,10));
						m_state = ST_TRANSITION;
					}
				}
			}
			
			// The bounds are re-centred on the current position every frame.
			m_boundsBodyDepth.x = m_position.x - m_boundsBodyDepth.width  * 0.5f;
			m_boundsBodyDepth.y = m_position.z - m_boundsBodyDepth.height  * 0.5f;
		
			switch(m_state)
			{
			case ST_TRANSITION:
				
				if( m_player.HitTestBaseCollision(this))
				{
					if(m_player.OnItemGrabbed(m_data.id,m_data.value,true))
					{
						if( m_data.id == DataItem.ITEM_COIN)
							AudioManager.instance.PlaySound("snd_bighero6_coins",AudioManager.DEFAULT_FADE_TIME);
						
						if( m_data.strHitEffect.Length>0)
							m_game.AttachFx(ref m_fxItemGrabbed,m_data.strHitEffect,m_player.boneSpine,true);
						
						m_state = ST_TRANSITION_END;
						isAwaitingDeletion = true;	
					}
				}else
				if( (m_player.z - 30) > z)
				{
					m_state = ST_TRANSITION_END;
					if( m_data.id == DataItem.ITEM_COIN)
					{
						m_game.level.comboCoins = 0;
						m_game.level.countForBonusCoins = 0;
					}
				}
				
			break;
			
			case ST_TRANSITION_END:
			break;
			}
			
			base.Update(dt);
		}
		
		public override void Free()
		{
			SApplication.DestroyAndNull(ref m_itemEffect);
			m_fxItemGrabbed = null;
			m_data = null;
			
			if( m_motion != null)
			{
				m_motion.Free();
				m_motion = null;
			}
			
			base.Free();
		}
	}
}
