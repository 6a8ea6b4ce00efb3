using UnityEngine;
using Game.utils;

namespace Game.armory
{
	/// <summary>
	/// Actor that stays at a fixed offset from its owner. By default it fires straight bullets at
	/// the owner's targets.
	/// </summary>
	public class Weapon : GameActor
	{
		protected PlayerEndless m_player;
		protected GameActor m_owner;
		protected Vector3 m_mountOffset;
		protected DataWeapon m_data;
		protected uint m_targets;

		public GameActor owner { get { return m_owner; } }
		public float bulletSpeed { get { return m_data.bulletSpeed; } }
		public float damage { get { return m_damage; } }

		/// <summary>
		/// The starting position is the owner's position plus the mount offset.
		/// </summary>
		public Weapon(GameDemo game, PlayerEndless player, GameActor owner, Vector3 mountOffset, DataWeapon dtWeapon, string skinPath)
		: base(game, owner.x + mountOffset.x, owner.y + mountOffset.y, owner.z + mountOffset.z, skinPath)
		{
			m_typeActor = GameDemo.TYPE_OBJ_WEAPON;
			m_player = player;
			m_owner = owner;
			m_mountOffset = mountOffset;
			m_data = dtWeapon;
			m_damage = m_data.damage;
			m_targets = 0;
			m_boundsBodyDepth.Set(m_position.x - m_data.width * 0.5f, m_position.z - m_data.depth * 0.5f, m_data.width, m_data.depth);
		}

		// actor types that its bullets hit
		public void SetTargets(uint targets)
		{
			m_targets = targets;
		}

		// place of the weapon relative to its owner
		public void SetMountOffset(Vector3 offset)
		{
			m_mountOffset = offset;
		}

		public virtual bool IsReadyToAttack()
		{
			return true;
		}

		public virtual Bullet Shoot()
		{
			// The default shot flies along +z.
			return ShootDirection(new Vector3(0f, 0f, 1f));
		}

		// fires a bullet that flies straight along direction until it hits a target or is left behind
		public virtual Bullet ShootDirection(Vector3 direction, float addSpeed = 0f)
		{
			Bullet bullet = new Bullet(m_game, m_player, this, m_data.dataBullet);
			bullet.SetTargetsId(m_targets);

			LinearMove motion = new LinearMove(m_position, addSpeed + m_data.bulletSpeed, true, false, false);
			motion.GotoPosition(m_position + direction, 0f);
			bullet.SetMovement(motion, null, true);

			m_game.AddActor(bullet);
			return bullet;
		}

		// a bullet of this weapon hit target; the bullet is already marked for deletion
		public virtual void OnTargetReached(Bullet bullet, GameActor target)
		{
		}

		public override void Update(float dt)
		{
			// Position is rebuilt from the owner every update, so a new mount offset takes effect
			// on the next update.
			SetPosition(m_owner.x + m_mountOffset.x, m_owner.y + m_mountOffset.y, m_owner.z + m_mountOffset.z);

			base.Update(dt);
		}

		public override void Free()
		{
			// m_owner stays: bullets still flying answer who shot them
			m_player = null;
			// m_player and m_data are dropped. Calls that read them, such as bulletSpeed or a new
			// shot, fail after Free.
			m_data = null;

			base.Free();
		}
	}
}
