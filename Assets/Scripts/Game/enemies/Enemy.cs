/*
 * Live obstacle enemy, updated each frame by Update. Update refreshes the depth bounds, runs
 * scheduled events, the weapon and any movement, then steps a range state machine against the
 * player before the base update. Health, skin, scale, weapon and shot timing come from a
 * DataHazard. Timed behaviour runs through an event generator that calls back OnEvent. Damage
 * arrives through OnHit and OnContinuousHit; at zero health the enemy stops its events and
 * movement, plays its defeat animation, may drop an item, and is marked for deletion when that
 * animation ends.
 */
using System;

using Game.utils;
using Game.armory;
using Obnotia.Core;

using UnityEngine;

using Random = UnityEngine.Random;

namespace Game.enemies
{
	public class Enemy : GameActor, SIEventObserver
	{
		protected const string FX_APPEAR = "effects/metalhazard_appear";
		protected const string FX_METAL_DISAPPEAR = "effects/metalhazard_disappear";
		protected const string FX_TURBINE_DISAPPEAR = "effects/turbine_disappear";

		/// <summary>
		/// Range states stepped in UpdateStateRangeCollision. FAR waits for the player to come
		/// close, MIDDLE keeps a fixed depth gap ahead of the player, NEAR tests contact each
		/// frame, and OUT ends the checks.
		/// </summary>
		protected const int ST_COLLISION_FAR = 1;
		protected const int ST_COLLISION_MIDDLE = 2;
		protected const int ST_COLLISION_NEAR = 3;
		protected const int ST_COLLISION_OUT = 4;
		protected const int ST_COLLISION_ALIGNING = 5;

		/// <summary>
		/// Event ids passed to m_events.ScheduleEvent and received back in OnEvent.
		/// </summary>
		protected const int EV_FOLLOW_PLAYER = 1;
		protected const int EV_NEXT_SHOOT = 2;
		protected const int EV_APPEAR = 3;
		protected const int EV_RELOAD = 4;

		protected Obnotia.Core.SEventGenerator m_events;
		protected DataHazard m_data;
		protected int m_itemBonus;
		protected PlayerEndless m_player;
		protected int m_stateRangeCollision;
		protected GameObject m_efxAppear;
		protected Movement m_motion;
		protected float m_movementLimitLeft;
		protected float m_movementLimitRight;
		/// <summary>
		/// Depth gap kept in front of the player while following; -1 turns following off.
		/// </summary>
		protected float m_followPlayerDistance;
		protected float m_followPlayerTime; //tiempo de seguimiento al jugador, -1 si es infinito
		protected int m_uniqueId;
		protected string m_strHitEffect;
		protected Weapon m_weapon;

		//----------------

		public int uniqueId { get { return m_uniqueId; } }

		public int itemBonus 
		{ 
			get { return m_itemBonus; }
			set 
			{
				// Values outside 0 to TOTAL_ITEMS - 1 are ignored, so assigning -1 leaves the
				// current bonus unchanged.
				if (value >= 0 && value < DataItem.TOTAL_ITEMS)
					m_itemBonus = value;
			} 
		}

		public string strHitEffect
		{
			get { return m_strHitEffect; }
			set { m_strHitEffect = value; }
		}

		public int typeHazard { get { return m_data.id; } }

		//-------------------

		public Enemy(GameDemo game, PlayerEndless player, float x, float y, float z, DataHazard data)
		: base(game, x, y, z)
		{
			m_data = data;
			m_player = player;
			m_events = new Obnotia.Core.SEventGenerator(this);
			m_typeActor = GameDemo.TYPE_OBJ_OBSTACLE;
			m_health = m_data.health;
			m_strHitEffect = m_data.strHitEffect;
			m_itemBonus = -1;
			m_uniqueId = -1;
			m_motion = null;
			m_movementLimitLeft = m_movementLimitRight = 0;
			m_followPlayerDistance = -1;
			m_followPlayerTime = -1;

			// Picks one of the hazard's skin paths at random before the character is built from
			// it.
			m_skinPath = m_data.totalSkinPaths[Obnotia.Utils.SCommon.GetRandom(0, m_data.totalSkinPaths.Length)];
			
			// The order matters: states must exist before GotoState, and the character must exist
			// before its transform is scaled.
			InitCharacterStates();

			CreateCharacter(m_position, Quaternion.Euler(new Vector3(0, 180, 0)));

			GotoState(GameActor.ST_NORMAL);

			// Only the size is set here; Update sets the bounds' x and y from the position every
			// frame.
			m_boundsBodyDepth.Set(0, 0, data.width, data.depth);

			m_transform.localScale *= m_data.scale;

			// A weapon is built only for a valid weaponIndex. Enemies without a weapon never
			// schedule shooting.
			if (m_data.weaponIndex >= 0 && m_data.weaponIndex < GameDemo.settings.dataWeapons.Count)
			{
				m_weapon = new Weapon(m_game, m_player, this, m_data.weaponOffset, GameDemo.settings.dataWeapons[m_data.weaponIndex], "dummy_object");
				m_weapon.clip.SetActive(false);
				
				m_events.ScheduleEvent(EV_NEXT_SHOOT, Obnotia.Utils.SCommon.GetRandom(m_data.shootFreqMin, m_data.shootFreqMax + 1));

				// The metal2 hazard starts hidden and without collision. Its shooting cycle shows
				// it only while it fires.
				if (m_data.id == DataHazard.HAZARD_METAL2)
				{
					m_clip.SetActive(false);
					m_isCollisionEnabled = false;
				}
			}

			m_stateRangeCollision = ST_COLLISION_FAR;

			(m_game.level as LevelEndless).CreateTutorial(2);
		}

		public void SetUniqueId(int id)
		{
			m_uniqueId = id;
		}

		public virtual void SetHorizontalMovement(float limitLeft, float limitRight)
		{
			if (m_motion != null)
				m_motion.Free();

			m_movementLimitLeft = limitLeft;
			m_movementLimitRight = limitRight;

			LinearMove lm = new LinearMove(m_position, m_data.speed);
			lm.endCallback = OnHorizontalMoveCompleted;

			// Heads first to whichever limit is farther away. At x 0 with limits -5 and 3, the
			// left limit is 5 away and the right is 3, so it moves to -5.
			if (m_position.x - m_movementLimitLeft > m_movementLimitRight - m_position.x)
				lm.GotoPosition(new Vector3(m_movementLimitLeft, m_position.y, m_position.z));
			else lm.GotoPosition(new Vector3(m_movementLimitRight, m_position.y, m_position.z));

			m_motion = lm;
		}

		public void CancelHorizontalMovement()
		{
			// Only flags the motion; Update frees it and clears the reference on its next pass.
			if (m_motion != null)
				m_motion.SetAwaitingToDelete(true);
		}

		public void SetFollowPlayerProperties(float distance, float time = -1)
		{
			m_followPlayerDistance = distance;
			m_followPlayerTime = time;
		}

		public virtual void CancelFollowPlayerAction()
		{
			m_followPlayerDistance = -1;
			m_followPlayerTime = -1;

			// Only the MIDDLE state falls back to FAR; the NEAR and OUT states are kept.
			if (m_stateRangeCollision == ST_COLLISION_MIDDLE)
			{
				m_events.CancelEvent(EV_FOLLOW_PLAYER);
				m_stateRangeCollision = ST_COLLISION_FAR;
			}
		}

		public virtual void RemoveDisappearing()
		{
			// Metal and turbine hazards play a vanish effect; other types disappear without one.
			isAwaitingDeletion = true;

			if (m_data.id == DataHazard.HAZARD_METAL || m_data.id == DataHazard.HAZARD_METAL2)
				m_game.PlayFx(FX_METAL_DISAPPEAR, m_transform.position, m_transform.rotation);
			else if (m_data.id == DataHazard.HAZARD_TURBINE)
				m_game.PlayFx(FX_TURBINE_DISAPPEAR, m_transform.position, m_transform.rotation);
		}

		//-------------------

		protected virtual void InitCharacterStates()
		{
			AddState(GameActor.ST_NORMAL, m_data.animBase + "_stand", 0);
		}

		protected virtual void CreateCharacter(Vector3 position, Quaternion rotation)
		{
			clip = SApplication.Instantiate(m_skinPath, position, rotation);
		}

		protected virtual void OnHorizontalMoveCompleted(Movement motion)
		{
			m_motion.ResetInitPosition(m_position); //para q el estado de motion no cambie
			
			// On arrival, the farther-limit test runs again, which sends the enemy toward the
			// opposite limit, so it keeps patrolling until cancelled.
			if (m_position.x - m_movementLimitLeft > m_movementLimitRight - m_position.x)
				(m_motion as LinearMove).GotoPosition(new Vector3(m_movementLimitLeft, m_motion.y, m_motion.z));
			else (m_motion as LinearMove).GotoPosition(new Vector3(m_movementLimitRight, m_motion.y, m_motion.z));
		}

		//----------SIEventObserver --------

		public virtual void OnEvent(int idEvent, params object[] eventParams)
		{
			switch (idEvent)
			{
				// The follow time has run out: the state goes back to FAR with following turned
				// off, so the enemy does not lock on again.
				case EV_FOLLOW_PLAYER:
					m_stateRangeCollision = ST_COLLISION_FAR;
					m_followPlayerDistance = -1; //cancel 
					break;

				case EV_NEXT_SHOOT:

					// Metal2 shows an appear effect, fires after a delay of 800 in EV_APPEAR, then
					// EV_RELOAD hides it 750 later and schedules the next cycle.
					if (m_data.id == DataHazard.HAZARD_METAL2)
					{
						m_efxAppear = m_game.PlayFx(FX_APPEAR, m_transform.position, m_transform.rotation);
						m_events.ScheduleEvent(EV_APPEAR, 800);
					}
					else
					{
						// Fires straight along negative z toward the player, then reschedules
						// itself with a random delay taken from the shootFreqMin and shootFreqMax
						// range.
						Bullet bullet = m_weapon.ShootDirection(new Vector3(0, 0, -1), 0);
						bullet.SetTargetsId(GameDemo.TYPE_OBJ_PLAYER);

						m_events.ScheduleEvent(EV_NEXT_SHOOT, Obnotia.Utils.SCommon.GetRandom(m_data.shootFreqMin, m_data.shootFreqMax+1));
					}
					break;

				case EV_APPEAR:
					m_clip.SetActive(true);
					m_isCollisionEnabled = true;

					Bullet appearBullet = m_weapon.ShootDirection(new Vector3(0, 0, -1), 0);
					appearBullet.SetTargetsId(GameDemo.TYPE_OBJ_PLAYER);
					m_events.ScheduleEvent(EV_RELOAD, 750);
					break;

				case EV_RELOAD:
					m_game.PlayFx(FX_METAL_DISAPPEAR, m_transform.position, m_transform.rotation);

					m_clip.SetActive(false);
					m_isCollisionEnabled = false;
					m_events.ScheduleEvent(EV_NEXT_SHOOT, Obnotia.Utils.SCommon.GetRandom(m_data.shootFreqMin, m_data.shootFreqMax + 1));
					break;

			}
		}

		public virtual void OnEventProgress(int idEvent, float time, float totalTime)
		{
		}


		public override void OnEndCompetition()
		{
			base.OnEndCompetition();

			// Only the shooting events are cancelled, so a pending EV_FOLLOW_PLAYER can still
			// fire.
			m_events.CancelEvent(EV_NEXT_SHOOT);
			m_events.CancelEvent(EV_APPEAR);
			m_events.CancelEvent(EV_RELOAD);
		}

		public override bool OnHit(GameActor attacker, float damage)
		{
			// Hits are ignored while the enemy is hidden, after it dies, or outside competition,
			// and false is returned for them.
			if (!m_isCollisionEnabled || !m_isInCompetition)
				return false;

			if (m_strHitEffect.Length > 0)
				m_game.PlayFx(m_strHitEffect, m_transform.position + new Vector3(0, 10), m_transform.rotation);
				
			m_health -= damage;
			
			// The death path runs once, because collision is switched off here and later hits
			// return early.
			if (m_health <= 0)
			{
				m_health = 0;
				m_isCollisionEnabled = false;

				m_events.CancelAllEvents();
				m_stateRangeCollision = ST_COLLISION_OUT;
				CancelHorizontalMovement();

				AudioManager.instance.PlaySound("snd_bighero6_enemy_defeat", AudioManager.DEFAULT_FADE_TIME);
				OnDestroy();

				// itemBonus stays -1 unless a valid index was set; without one, nothing drops.
				if (m_itemBonus >= 0)
				{
					Item item = new Item(m_game, m_player, x, y, z, GameDemo.settings.dataItems[m_itemBonus]);
					m_game.AddActor(item);
				}
			}

			return true;
		}

		public override bool OnContinuousHit(GameActor attacker, float damage)
		{
			if (!m_isCollisionEnabled || !m_isInCompetition)
				return false;

			// A killing tick goes through OnHit, so the death handling and hit effect run. A
			// non-lethal tick only subtracts health: health 10 and damage 4 leave 6, with no
			// effect played.
			if (m_health - damage <= 0)
				OnHit(attacker, damage);
			else m_health -= damage;

			return true;
		}

		public virtual void OnDestroy()
		{
			// Adds this destroyed hazard to the level's total.
			m_game.level.totalHazards++;
			
			SetActorClip(m_skinPath+"_defeat");
			AddState(GameActor.ST_DESTROYED, m_data.animBase + "_defeat", 0, true);
			GotoState(GameActor.ST_DESTROYED);
		}

		protected override void OnEndAnimation()
		{
			// Only the defeat animation ending marks the enemy for deletion.
			if (m_state == GameActor.ST_DESTROYED)
				isAwaitingDeletion = true;
		}

		public virtual void UpdateStateRangeCollision(float dt)
		{
			switch (m_stateRangeCollision)
			{
				case ST_COLLISION_FAR:
					// Following applies only when the follow distance exceeds NEAR_PLAYER_DEPTH;
					// the default of -1 falls through to the near check.
					if (m_followPlayerDistance > GameDemo.NEAR_PLAYER_DEPTH)
					{
						// Locks on once the depth gap shrinks to the follow distance: with a
						// distance of 200, the enemy at z 1200 and the player at 1000, the gap is
						// 200 and the state becomes MIDDLE.
						if (m_position.z - m_player.z <= m_followPlayerDistance)
						{
							if (m_player.isInFrenzyMode)
							{
								CancelFollowPlayerAction();
							}
							else 
							{
								m_stateRangeCollision = ST_COLLISION_MIDDLE;

								if (m_followPlayerTime > 0)
									m_events.ScheduleEvent(EV_FOLLOW_PLAYER, m_followPlayerTime);

								//set Z a la misma posición que jugador
								z = m_player.z + m_followPlayerDistance;
							}
						}
					}
					else //NEAR: se salta el state es colision medio
					{
						// Compares the enemy's near edge with the player's far edge in depth.
						// Within NEAR_PLAYER_DEPTH it starts contact checks and drops pending
						// events, which also stops shooting.
						if (m_boundsBodyDepth.y - m_player.boundsBodyDepth.yMax <= GameDemo.NEAR_PLAYER_DEPTH)
						{
							m_stateRangeCollision = ST_COLLISION_NEAR;
							m_events.CancelAllEvents();
						}
					}
					break;

				case ST_COLLISION_MIDDLE:
					if (m_player.isInFrenzyMode)
					{
						CancelFollowPlayerAction();
					}
					//set Z a la misma posición que jugador
					else z = m_player.z + m_followPlayerDistance;
					break;

				case ST_COLLISION_NEAR:

					// Contact deals the hazard's damage once. Passing the player without contact
					// instead resets the level's enemy combo.
					if (m_player.HitTestBaseCollision(this))
					{
						m_player.OnHit(this, m_data.damage);
						m_stateRangeCollision = ST_COLLISION_OUT;
					}
					else if (z <= m_player.z)
					{
						m_stateRangeCollision = ST_COLLISION_OUT;

						m_game.level.comboEnemies = 0;
					}

					break;
			}
		}

		//---------

		public override void Update(float dt)
		{
			// Centres the bounds on the position: with width 40 and x 100, x becomes 80.
			m_boundsBodyDepth.x = m_position.x - m_boundsBodyDepth.width * 0.5f;
			m_boundsBodyDepth.y = m_position.z - m_boundsBodyDepth.height*0.5f;

			m_events.Update(dt);

			if (m_weapon != null)
				m_weapon.Update(dt);

			// Motion is applied before the range check, so that check uses this frame's position.
			if (m_motion != null)
			{
				if (m_motion.isAwaitingDelete)
				{
					m_motion.Free();
					m_motion = null;
				}
				else
				{
					m_motion.Update(dt);
					SetPosition(m_motion.x, m_motion.y, m_motion.z);
				}
			}

			UpdateStateRangeCollision(dt);

			base.Update(dt);
			
			// Keeps the appear effect attached to the enemy while the effect exists.
			if (m_efxAppear != null && m_efxAppear.transform != null)
				m_efxAppear.transform.position = m_transform.position;
		}

		/// <summary>
		/// Notifies the level first, while m_game is still set; base.Free clears that reference
		/// last.
		/// </summary>
		public override void Free()
		{
			(m_game.level as LevelEndless).OnEnemyDeleted(this);

			m_efxAppear = null;
			
			m_data = null;
			
			m_player = null;

			if (m_weapon != null)
			{
				m_weapon.Free();
				m_weapon = null;
			}

			m_events.Free();
			m_events = null;

			if (m_motion != null)
			{
				m_motion.Free();
				m_motion = null;
			}

			base.Free();
		}
	}
}
