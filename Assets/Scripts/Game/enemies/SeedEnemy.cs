/*
 * Spawn description for an Enemy. It stores the player, hazard data, bonus item, follow settings
 * and patrol settings. Instantiate builds an Enemy at the stored position and copies those
 * settings onto it through SetInstanceProperties, which subclasses can override.
 */
using Game.armory;
using UnityEngine;

using Random = UnityEngine.Random;

namespace Game.enemies
{
	public class SeedEnemy: SeedGameActor
	{
		protected PlayerEndless m_player;
		protected DataHazard m_data;
		protected int m_itemBonus;
		protected float m_followPlayerDistance;
		protected float m_followPlayerTime;
		protected bool m_isHorizontalMoveEnabled;
		protected float m_movementLimitLeft;
		protected float m_movementLimitRight;
		protected int m_uniqueId;

		//--------

		public DataHazard data { get { return m_data; } }

		public float followPlayerDistance { get { return m_followPlayerDistance; } }
		public float followPlayerTime { get { return m_followPlayerTime; } }
		public bool	isHorizontalMoveEnabled { get { return m_isHorizontalMoveEnabled; } }

		public int uniqueId
		{
			get { return m_uniqueId; }
			set { m_uniqueId = value; }
		}

		public SeedEnemy(GameDemo game, PlayerEndless player, float x, float y, float z, DataHazard data): base(game, x, y, z)
		{
			m_data = data;
			m_player = player;
			m_itemBonus = -1;
			m_typeActor = GameDemo.TYPE_OBJ_OBSTACLE;
			m_followPlayerDistance = -1;
			m_followPlayerTime = -1;
			m_isHorizontalMoveEnabled = false;
			m_movementLimitLeft = 0;
			m_movementLimitRight = 0;
			m_uniqueId = -1;
		}

		public void SetItemBonus(int itemId)
		{
			m_itemBonus = itemId;
		}

		public void SetFollowPlayerProperties(float dz, float time = -1)
		{
			m_followPlayerDistance = dz;
			m_followPlayerTime = time;
		}

		public void SetHorizontalMovement(float limitLeft, float limitRight)
		{
			m_isHorizontalMoveEnabled = true;
			m_movementLimitLeft = limitLeft;
			m_movementLimitRight = limitRight;
		}

		//----------------------

		public override GameActor Instantiate()
		{
			Enemy enemy = new Enemy(m_game, m_player, m_position.x, m_position.y, m_position.z, m_data);

			SetInstanceProperties(enemy); //puede se modificado en sub-clases

			return enemy;
		}

		protected virtual void SetInstanceProperties(Enemy enemy)
		{
			// A bonus of -1 is ignored by the Enemy setter, which leaves the Enemy's own default
			// of -1.
			enemy.itemBonus = m_itemBonus;
			enemy.SetUniqueId(m_uniqueId);

			// Patrol is applied only after SetHorizontalMovement was called, and following only
			// when the distance is positive, so default settings are not copied.
			if (m_isHorizontalMoveEnabled)
				enemy.SetHorizontalMovement(m_movementLimitLeft, m_movementLimitRight);

			if (m_followPlayerDistance > 0)
				enemy.SetFollowPlayerProperties(m_followPlayerDistance, m_followPlayerTime);
		}

		/// <summary>
		/// Clears its own references before the base class drops the game reference.
		/// </summary>
		public override void Free()
		{
			m_player = null;
			m_data = null;
			base.Free();
		}
	}
}
