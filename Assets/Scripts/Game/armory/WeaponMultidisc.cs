/*
 * Throws several homing discs at once, each at a target chosen inside a rectangle around the
 * weapon, and keeps them retargeting until recalled. Index i in m_bullets and in m_fxbullets
 * belongs to the same disc. State 50 is the attack, during which Update finds new targets.
 * CancelAttack sets state 51 and sends the discs home. Once every disc is inactive, the state
 * becomes 52 and the weapon deactivates itself. BulletDisc adds a target reference, an idle timer
 * and an exception list, so one disc can hit many actors, each only once per flight.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.utils;

namespace Game.armory
{
	public class WeaponMultidisc : Weapon
	{
		protected Rect m_localActionArea;
		protected Rect m_globalActionArea;
		protected int m_numDiscs;
		private List<BulletDisc> m_bullets;
		private List<GameObject> m_fxbullets;

		public WeaponMultidisc(GameDemo game, PlayerEndless player, GameActor owner, Vector3 mountPosition, DataWeapon dtWeapon, int amountDiscs, string skinPath) : base(game, player, owner, mountPosition, dtWeapon, skinPath)
		{
			m_bullets = new List<BulletDisc>();
			m_fxbullets = new List<GameObject>();
			// This starts as a 1000×1000 square centred on the owner, and the range-based area set
			// just below replaces it.
			m_localActionArea.Set(-500, -500, 1000, 1000);
			m_globalActionArea = m_localActionArea;
			m_numDiscs = amountDiscs;
			m_clip.SetActive(false);
			// Range added to randomize target selection
			SetLocalActionArea(new Rect(-m_data.range * 0.5f, 0f, m_data.range, m_data.range));
		}

		public void SetLocalActionArea(Rect area)
		{
			m_localActionArea = area;
			// The local rect uses x across and y along z. For example, range 400 gives x from −200
			// to +200 and z from 0 to 400, ahead of the owner.
			m_globalActionArea.x = m_owner.x + m_localActionArea.x;
			m_globalActionArea.y = m_owner.z + m_localActionArea.y;
			m_globalActionArea.Set(m_owner.x + m_localActionArea.x, m_owner.z  + m_localActionArea.y, m_localActionArea.width, m_localActionArea.height);
		}

		public override bool IsReadyToAttack()
		{
			// The weapon is ready only while it holds no discs.
			return m_bullets.Count == 0;
		}

		public override Bullet ShootDirection(Vector3 direction, float addSpeed = 0f)
		{
			if (m_bullets.Count > 0)
			{
				return null;
			}

			m_state = 50;
			// The list may hold fewer targets than there are discs. Discs without a target fly
			// along the direction with no actor to home on.
			List<GameActor> targets = GetNewRandomTarget(m_numDiscs);
			for (int i = 0; i < m_numDiscs; i++)
			{
				m_bullets.Add(new BulletDisc(m_game, m_player, this, m_data.dataBullet));
				m_bullets[i].z += 20;  // The bullet is higher than the weapon to do it appear above other actors.
				m_bullets[i].SetTargetsId(m_targets);
				HomingMove motion = new HomingMove(position + new Vector3(0f, 0f, 30f), addSpeed + m_data.bulletSpeed, 0.05f); // The bullet is higher than the weapon to do it appear above other actors.
				if (targets.Count > i)
					motion.GotoTarget(targets[i], direction);
				else
					motion.GotoTarget(null, direction);
				m_bullets[i].SetMovement(motion, null, true);
				// Attach effect
				GameObject fx = null;
				// Each disc's fx follows its clip and is stored at the same index as the disc,
				// which is what lets Free pair them up.
				m_game.AttachFx(ref fx, "effects/tomago_disk", m_bullets[i].clip.transform, true);
				m_fxbullets.Add(fx);
				m_game.AddActor(m_bullets[i]);
			}
			// This returns null even when discs were launched, since they are reached through
			// m_bullets.
			return null;
		}

		public void CancelAttack()
		{
			m_state = 51;
			for (int i = m_bullets.Count - 1; i >= 0; i--)
			{
				// Taking each disc out of idle clears its exception list, and then it homes onto
				// the weapon.
				m_bullets[i].SetIdle(false);
				((HomingMove)m_bullets[i].motion).GotoTarget(this, new Vector3(0, 1, 0));
			}
		}

		protected bool IsTargetActor(GameActor actor)
		{
			for (int i = m_bullets.Count - 1; i >= 0; i--)
			{
				if (m_bullets[i].actorTarget == actor)
					return true;
			}
			return false;
		}

		protected List<GameActor> GetNewRandomTarget(int count)
		{
			List<GameActor> targets = new List<GameActor>();
			List<GameActor> enemies = new List<GameActor>();
			List<GameActor> selected = new List<GameActor>();
			for (int i = 0; i < m_game.actors.Count; i++)
			{
				// A candidate must match the target types, be alive and not awaiting deletion, lie
				// in the action area, and not already be some disc's target.
				if (m_game.actors[i].IsType(m_targets) && !m_game.actors[i].isAwaitingDeletion && m_game.actors[i].health > 0 && m_globalActionArea.Contains(new Vector2(m_game.actors[i].position.x, m_game.actors[i].position.z)) && !IsTargetActor(m_game.actors[i]))
				{
					if (m_game.actors[i].IsType(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE))
						enemies.Add(m_game.actors[i]);
					else
						targets.Add(m_game.actors[i]);
				}
			}
			// Enemies and obstacles fill the slots first, in actor-list order, and random other
			// targets take the rest. For example, count 3 with 2 enemies and 5 others gives both
			// enemies, leaves count at 1, and adds one random other.
			if (enemies.Count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					selected.Add(enemies[0]);
					enemies.RemoveAt(0);
					if (enemies.Count == 0)
						break;
				}
			}
			count -= selected.Count;
			if (targets.Count > 0)                      // Choose randomly because the target list can has a lot of targets and Baymax always hit the closer target.
			{
				int rnd = 0;
				for (int i = 0; i < count; i++)
				{
					rnd = Obnotia.Utils.SCommon.GetRandom(0, targets.Count);
					selected.Add(targets[rnd]);
					// Removing each pick stops the same actor from being chosen twice.
					targets.RemoveAt(rnd);
					if (targets.Count == 0)
						break;
				}
			}
			return selected;
		}

		public override void OnTargetReached(Bullet bullet, GameActor target)
		{
			// After a hit, the disc stays alive, drops its target and idles for 500 units of dt.
			// If the target survived, the disc reverses its heading to bounce away.
			bullet.isAwaitingDeletion = false;
			(bullet as BulletDisc).SetActorTarget(null);
			(bullet as BulletDisc).SetIdle(true, 500f);
			if (target.health > 0)
			{
				(bullet.motion as HomingMove).GotoTarget(null, (bullet.motion as HomingMove).GetCurrentDirection() * -1);
			}
		}

		public override void Update(float dt)
		{
			m_boundsBodyDepth.x = m_position.x - m_boundsBodyDepth.width * 0.5f;
			m_boundsBodyDepth.y = m_position.z - m_boundsBodyDepth.height * 0.5f;

			switch (m_state)
			{
				case 50:
					List<GameActor> targets = null;
					GameActor actor = null;
					for (int i = m_bullets.Count - 1; i >= 0; i--)
					{
						// A disc that has left the area is taken out of idle. If its target is
						// gone, is the weapon, or is outside the area, it gets one fresh target,
						// or the weapon itself when none is found.
						if (!m_globalActionArea.Contains(new Vector2(m_bullets[i].position.x, m_bullets[i].position.z)))
						{
							m_bullets[i].SetIdle(false);
							actor = m_bullets[i].actorTarget;
							if (actor == null || actor.isAwaitingDeletion || actor == this || !m_globalActionArea.Contains(new Vector2(actor.position.x, actor.position.z)))
							{
								targets = GetNewRandomTarget(1);
								m_bullets[i].SetActorTarget(targets.Count > 0 ? targets[0] : this);
							}
						}
						else if (!m_bullets[i].IsIdle())
						{
							// Inside the area, a disc that isn't idle is only retargeted when its
							// target is missing or awaiting deletion.
							actor = m_bullets[i].actorTarget;
							if (actor == null || actor != null && (actor.isAwaitingDeletion))
							{
								targets = GetNewRandomTarget(1);
								m_bullets[i].SetActorTarget(targets.Count > 0 ? targets[0] : this);
							}
						}

						if (m_bullets[i].actorTarget == this)
						{
							// A disc that has returned to the weapon during the attack is sent off
							// along +z to look for targets again.
							if (m_bullets[i].HitTestBaseCollision(this))
							{
								(m_bullets[i].motion as HomingMove).GotoTarget(null, new Vector3(0, 0, 1)); // UN-IDLE
							}
						}
					}
					break;

				case 51:
					// Discs that have already been deactivated on reaching the weapon are counted.
					// When all of them are inactive, the recall is complete.
					int countOut = 0;
					for (int i = m_bullets.Count - 1; i >= 0; i--)
					{
						if (m_bullets[i].IsActive())
						{
							if (m_bullets[i].HitTestBaseCollision(this))
							{
								m_bullets[i].SetActive(false);
							}
						}
						else
							countOut++;
					}
					if (countOut == m_bullets.Count)
					{
						m_state = 52;
						SetActive(false);
					}
					break;
			}

			base.Update(dt);
			
			// The area follows the weapon after base.Update moves it. Width and height stay those
			// of the local rect.
			m_globalActionArea.x = m_position.x + m_localActionArea.x;
			m_globalActionArea.y = m_position.z + m_localActionArea.y;
		}

		public override void Free()
		{
			for (int i = m_bullets.Count - 1; i >= 0; i--)
			{
				// Each disc is flagged for the game to remove, and its fx at the same index is
				// destroyed.
				m_bullets[i].isAwaitingDeletion = true;
				m_bullets[i] = null;
				GameObject.Destroy(m_fxbullets[i]);
				m_fxbullets[i] = null;
			}
			m_bullets = null;
			m_fxbullets = null;

			base.Free();
		}

		private class BulletDisc : Bullet
		{
			public GameActor actorTarget
			{
				get { return m_targetRef; }
			}
			private GameActor m_targetRef;
			private bool m_isIdle;
			private float m_timeIdle;

			public BulletDisc(GameDemo game, PlayerEndless player, Weapon weapon, DataBullet data) : base(game, player, weapon, data)
			{
				m_targetRef = null;
				m_isIdle = false;
				m_isRangeControlled = false;
				m_timeIdle = 0f;
			}

			public void SetActorTarget(GameActor target)
			{
				// The target is only set once a movement exists, since it is held by the
				// HomingMove.
				if (m_motion != null)
				{
					Vector3 offset = new Vector3();
					if (target != null && target.IsType(GameDemo.TYPE_OBJ_BOSS))
						offset = target.GetBoundsPosition() - target.position;
					(m_motion as HomingMove).SetActorTarget(target, offset);
					m_targetRef = target;
				}
			}

			public void SetIdle(bool idle, float time = 0f)
			{
				m_isIdle = idle;
				m_timeIdle = time;
				if (!m_isIdle)		// Clear m_exceptionsList to reuse the bullet again.
					m_exceptionsList.Clear();
			}

			public bool IsIdle()
			{
				return m_isIdle;
			}

			public override void SetMovement(Movement motion, MotionCallback callback = null, bool alignForward = false)
			{
				base.SetMovement(motion, callback, alignForward);
				// This keeps m_targetRef in step with the homing target. The motion passed in is
				// cast to HomingMove.
				m_targetRef = (motion as HomingMove).GetActorTarget();
			}

			protected override void OnTargetShooting(GameActor actor)
			{
				// Bullets can have more than 1 target.
				base.OnTargetShooting(actor);
				// Each actor is added once, so the disc won't hit it again until the list is
				// cleared.
				if (m_exceptionsList.IndexOf(actor) == -1)
					m_exceptionsList.Add(actor);     // The exception list is to use the same bullet again but always with different targets.
			}

			public override void Update(float dt)
			{
				base.Update(dt);
				if (m_isIdle)
				{
					// When the idle time runs out, SetIdle(false) clears the exception list, so
					// actors hit earlier can be hit again.
					m_timeIdle -= dt;
					if (m_timeIdle <= 0f)
						SetIdle(false);
				}
			}

			public override void Free()
			{
				m_targetRef = null;

				base.Free();
			}
		}
	}
}
