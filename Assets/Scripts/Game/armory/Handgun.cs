/*
 * Throws a single fist bullet straight ahead for a set range, then homes it back until it touches
 * the weapon, and only then can the weapon fire again. Update drives a small state machine.
 * ST_NORMAL means ready, 50 means outgoing and 51 means returning. The weapon goes back to
 * ST_NORMAL as soon as the bullet is flagged for deletion. Range and base damage are scaled once,
 * in the constructor, from the strength upgrade count.
 */
using UnityEngine;
using Game.utils;
using Game.enemies;

namespace Game.armory
{
	public class Handgun : Weapon
	{
		protected Bullet m_bulletRef;
		protected Transform m_handBone;
		protected Transform m_boneHand;
		protected GameObject m_fxFireHands;
		protected GameObject m_fxTurbine;
		protected bool m_leftHand;
		protected bool m_fistsOnFire;
		protected float m_range;
		protected float m_initDamage;

		public Handgun.CallbackAttack OnBulletReturned;

		public Handgun(GameDemo game, PlayerEndless player, GameActor owner, Vector3 mountPosition, DataWeapon dtWeapon, string skinPath) : base(game, player, owner, mountPosition, dtWeapon, skinPath)
		{
			m_state = ST_NORMAL;
			m_bulletRef = null;
			// Any mount position other than the right arm offset counts as the left hand.
			m_leftHand = PlayerData.offsetArmRight != mountPosition;
			m_range = m_data.range * (Stats.instance.GetRegister(Stats.REG_STRENGTH_UPGRADES) >= 1 ? GameDemo.settings.dataUpgrades[1].bonus[0] : 1f);
			// At strength level 3, damage is data.damage × bonus[1] × bonus[2]. At level 1 only
			// the range gets bonus[0], and damage stays at data.damage.
			m_initDamage = m_data.damage * (Stats.instance.GetRegister(Stats.REG_STRENGTH_UPGRADES) >= 2 ? GameDemo.settings.dataUpgrades[1].bonus[1] : 1f) * (Stats.instance.GetRegister(Stats.REG_STRENGTH_UPGRADES) >= 3 ? GameDemo.settings.dataUpgrades[1].bonus[2] : 1f);
			m_damage = m_initDamage;
		}

		public bool IsReady()
		{
			return m_state == ST_NORMAL;
		}

		public void SetFactorDamage(float factor)
		{
			// The factor always applies to the scaled base damage, so repeated calls don't
			// compound. For example, a factor of 2 and then 1 returns the damage to its base.
			m_damage = m_initDamage * factor;
		}

		public void SetFistsOnFire(bool value)
		{
			m_fistsOnFire = value;
		}

		public override Bullet Shoot()
		{
			m_bulletRef = new Bullet(m_game, m_player, this, m_data.dataBullet);
			m_bulletRef.SetTargetsId(m_targets);

			Transform aHand;
			if (Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_2) >= 3 && m_fistsOnFire)
			{
				// fx are attached to fist bones. This must do that fire appear on the fist of the closed Baymax.
				if (m_leftHand)
				{
					m_boneHand = Obnotia.Core.SApplication.FindBone(m_bulletRef.clip, "Bip_link_rocket/bip_l_hand");
				}
				else
				{
					m_boneHand = Obnotia.Core.SApplication.FindBone(m_bulletRef.clip, "Bip_link_rocket/bip_r_hand");
				}
				m_fxFireHands = m_game.PlayFx("effects/baymax_fire_fist", m_boneHand.position, new Quaternion());
				m_fxFireHands.transform.parent = m_boneHand;
			}
			else
			{
				// fx is attached to node below fist but visible. This is for put the fx on the opened Baymax.
				aHand = Obnotia.Core.SApplication.FindBone(m_bulletRef.clip, "Bip_link_rocket");
				m_fxTurbine = m_game.PlayFx("effects/baymax_turbine_hand", aHand.position, new Quaternion());
				m_fxTurbine.transform.parent = aHand;
			}

			// The owner's absolute forward speed is added so that the bullet outruns an owner that
			// is moving. It heads m_range along z from the mount position.
			LinearMove motion = new LinearMove(m_position, Mathf.Abs(m_owner.speedZ) + m_data.bulletSpeed, true, false, false);
			motion.GotoPosition( m_position + new Vector3(0f, 0f, m_range), 0f);
			m_bulletRef.SetMovement(motion, null, true);

			m_game.AddActor(m_bulletRef);
			m_state = 50;
			return m_bulletRef;
		}

		public override void OnTargetReached(Bullet bullet, GameActor target)
		{
			// Clearing the flag keeps the bullet alive after a hit so it can fly on and come back.
			// A living target is put on its exception list so it isn't hit again on this throw.
			bullet.isAwaitingDeletion = false;
			if (target.health > 0)
			{
				bullet.AddToExceptionList(target);

				// A living target hit on the way out turns the bullet back at once, before it
				// reaches full range.
				if (m_state == 50)
				{
					OnRangeBullet(bullet);
				}
			}
			else if (m_owner == m_player && m_player.currentFriend != null && m_player.currentFriend.GetId() == DataFriend.TYPE_LEMON && target.IsType(GameDemo.TYPE_OBJ_ENEMY) && (target as Enemy).typeHazard == DataHazard.HAZARD_SHOOTER2 && Obnotia.Utils.SCommon.GetRandom(0, 100) < 10)
			{
				// This voice line plays only when the player's lemon friend is present, a shooter2
				// hazard has just died, and a random roll below 10 in the 0–100 draw comes up.
				AudioManager.instance.PlaySound("vo_bh6_honeylemon_amazing", AudioManager.DEFAULT_FADE_TIME);
			}
		}

		protected void OnRangeBullet(Bullet bullet)
		{
			HomingMove motion = new HomingMove(bullet.position, Mathf.Abs(m_owner.speedZ) + m_data.bulletSpeed, 0.05f);
			// The bullet homes onto the weapon itself. Its first heading is sideways, −x if it is
			// right of the mount and +x otherwise.
			motion.GotoTarget(this, new Vector3( bullet.position.x > m_position.x ? -1f : 1f, 0f, 0f));
			bullet.SetMovement(motion, null, true);
			m_state = 51;
		}

		override public void Update(float dt)
		{
			// this offset should be in senter of the hand's graphic. (handgun is it's own surface hotzone).
			m_boundsBodyDepth.x = m_clip.transform.position.x - m_boundsBodyDepth.width * 0.5f;  
			m_boundsBodyDepth.y = m_clip.transform.position.z - m_boundsBodyDepth.height * 0.5f;

			switch (m_state)
			{
				case 50:
					// The outgoing bullet turns back once it is m_range ahead of the mount along
					// z.
					if (m_bulletRef.z - m_position.z >= m_range)
					{
						OnRangeBullet(m_bulletRef);
					}
					break;

				case 51:
					// Touching the weapon on the way back ends the throw. Flagging the bullet
					// triggers the reset to ST_NORMAL just below.
					if (m_bulletRef.HitTestBaseCollision(this))
					{
						m_bulletRef.isAwaitingDeletion = true;
						if (OnBulletReturned != null) OnBulletReturned(this);
					}
					break;
			}

			// Any deletion of the bullet, whether from its return or from elsewhere, makes the
			// weapon ready again.
			if (m_bulletRef != null && m_bulletRef.isAwaitingDeletion)
			{
				m_state = ST_NORMAL;
			}

			base.Update(dt);
		}

		override public void Free()
		{
			Obnotia.Core.SApplication.DestroyAndNull(ref m_fxFireHands);
			Obnotia.Core.SApplication.DestroyAndNull(ref m_fxTurbine);
			m_bulletRef = null;
			OnBulletReturned = null;

			base.Free();
		}

		public delegate void CallbackAttack(Handgun weapon);
	}
}
