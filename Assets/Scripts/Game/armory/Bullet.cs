using System.Collections.Generic;
using UnityEngine;
using Game.utils;

namespace Game.armory
{
	/// <summary>
	/// Bullet that moves along a Movement and hits at most one actor per update. It hits only
	/// actors whose type matches the m_targets mask, and never an actor on its exception list.
	/// </summary>
	public class Bullet : GameActor
	{
		public delegate void MotionCallback(Movement motion);

		protected DataBullet m_data;
		protected PlayerEndless m_player;
		protected Weapon m_weaponSource;
		protected Movement m_motion;
		protected bool m_alignForward;
		protected uint m_targets;
		protected List<GameActor> m_exceptionsList;	// actors already hit, not hit again

		public Weapon weaponSource { get { return m_weaponSource; } }
		public Movement motion { get { return m_motion; } }

		public Bullet(GameDemo game, PlayerEndless player, Weapon weapon, DataBullet data)
		: base(game, weapon.x, weapon.y, weapon.z, data.skinPath)
		{
			m_typeActor = GameDemo.TYPE_OBJ_BULLET;
			m_data = data;
			m_player = player;
			m_weaponSource = weapon;
			m_damage = weapon.damage;
			m_motion = null;
			m_alignForward = false;
			m_targets = 0;
			m_exceptionsList = new List<GameActor>();
			// Bounds lie in the x/z plane: Rect.y holds z and Rect.height holds depth. The rect is
			// centred on the bullet.
			m_boundsBodyDepth.Set(m_position.x - m_data.width * 0.5f, m_position.z - m_data.depth * 0.5f, m_data.width, m_data.depth);
			m_transform.localScale *= m_data.scale;
		}

		// actor types that this bullet hits
		public void SetTargetsId(uint targets)
		{
			m_targets = targets;
		}

		public void AddToExceptionList(GameActor actor)
		{
			m_exceptionsList.Add(actor);
		}

		// the bullet follows motion; callback is called when the motion ends; alignForward turns the model to where it flies
		public virtual void SetMovement(Movement motion, MotionCallback callback = null, bool alignForward = false)
		{
			// Only a different motion frees the old one. Passing the current motion again keeps it
			// alive.
			if (m_motion != null && m_motion != motion)
				m_motion.Free();

			m_motion = motion;
			m_alignForward = alignForward;
			// A null callback leaves any endCallback already set on the motion.
			if (callback != null)
				m_motion.endCallback = new Movement.MotionCallback(callback);
		}

		// shot by the player's shield: the bullet is destroyed
		public override bool OnHit(GameActor attacker, float damage)
		{
			isAwaitingDeletion = true;
			return true;
		}

		protected virtual void OnTargetShooting(GameActor actor)
		{
			// The bullet is marked for deletion only when the target accepts the hit. The weapon
			// is told afterwards and may clear the flag to keep the bullet flying.
			if (actor.OnHit(this, m_damage))
			{
				isAwaitingDeletion = true;
				m_weaponSource.OnTargetReached(this, actor);
			}
		}

		protected bool IsTarget(GameActor actor)
		{
			return actor != this && !actor.isAwaitingDeletion && m_exceptionsList.IndexOf(actor) == -1 && actor.HitTestBaseCollision(this);
		}

		public override void Update(float dt)
		{
			if (m_motion != null)
			{
				Vector3 oldPosition = m_virtualPosition;
				m_motion.Update(dt);
				SetPosition(m_motion.x, m_motion.y, m_motion.z);
				// Skipped when the bullet did not move, because a zero vector gives no facing.
				if (m_alignForward && m_virtualPosition != oldPosition)
					m_transform.forward = m_virtualPosition - oldPosition;
			}

			// Bounds are re-centred after the move so this frame's collision test uses the new
			// position.
			m_boundsBodyDepth.x = m_position.x - m_boundsBodyDepth.width * 0.5f;
			m_boundsBodyDepth.y = m_position.z - m_boundsBodyDepth.height * 0.5f;

			if (IsActive() && m_isCollisionEnabled)
			{
				// The player is tested first. If the player is not hit, the actor list is scanned
				// and the scan stops at the first hit.
				if ((m_targets & GameDemo.TYPE_OBJ_PLAYER) != 0 && IsTarget(m_player))
				{
					OnTargetShooting(m_player);
				}
				else
				{
					for (int i = 0; i < m_game.actors.Count; i++)
					{
						if (m_game.actors[i].IsType(m_targets) && IsTarget(m_game.actors[i]))
						{
							OnTargetShooting(m_game.actors[i]);
							break;
						}
					}
				}
			}

			base.Update(dt);
		}

		public override void Free()
		{
			if (m_motion != null)
			{
				m_motion.Free();
				m_motion = null;
			}
			m_exceptionsList = null;
			m_player = null;
			m_data = null;

			base.Free();
		}
	}
}
