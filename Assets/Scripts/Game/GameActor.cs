using UnityEngine;
using Obnotia.Core;
using Obnotia.Game;

namespace Game
{
	/// <summary>
	/// Each actor keeps a lineal (game) position and a virtual (drawn) one. The setters keep the
	/// two in sync.
	/// </summary>
	public class GameActor : SActor
	{
		// states shared by every actor
		public const int ST_NORMAL = 1;
		public const int ST_INIT = 4;
		public const int ST_DESTROYED = 7;
		public const int ST_EVENT_0 = 10;

		/// <summary>
		/// One full wave spans 2π / 0.001, about 6283 units of z.
		/// </summary>
		public const float ANGULAR_SPEED = 0.001f;		// per ms, and per unit of z along the bridge
		public const float AMPLITUDE_BRIDGE = 500f;		// height of the bridge's wave

		private static bool m_isBridgeMode = false;

		protected GameDemo m_game;
		protected uint m_typeActor;
		protected string m_skinPath;
		protected Vector3 m_position;
		protected Vector3 m_virtualPosition;
		protected float m_speedX;
		protected float m_speedY;
		protected float m_speedZ;
		protected float m_health;
		protected float m_damage;
		protected Rect m_boundsBodyDepth;
		protected bool m_isCollisionEnabled;
		protected bool m_isInCompetition;
		protected bool m_isRangeControlled;

		private bool m_isAwaitingDeletion;
		private bool m_isActive;

		//----------

		public float x
		{
			get { return m_position.x; }
			// Every coordinate write recomputes the virtual position. A direct write to m_position
			// leaves it stale until SetPosition is called.
			set { m_position.x = value; m_virtualPosition = GetVirtualPosition(m_position); }
		}

		public float y
		{
			get { return m_position.y; }
			set { m_position.y = value; m_virtualPosition = GetVirtualPosition(m_position); }
		}

		public float z
		{
			get { return m_position.z; }
			set { m_position.z = value; m_virtualPosition = GetVirtualPosition(m_position); }
		}

		public Vector3 position { get { return m_position; } }
		public float speedX { get { return m_speedX; } set { m_speedX = value; } }
		public float speedZ { get { return m_speedZ; } set { m_speedZ = value; } }
		public float health { get { return m_health; } }
		public Rect boundsBodyDepth { get { return m_boundsBodyDepth; } }
		public bool isCollisionEnabled { get { return m_isCollisionEnabled; } }
		public bool isRangeControlled { get { return m_isRangeControlled; } }
		public bool isAwaitingDeletion { get { return m_isAwaitingDeletion; } set { m_isAwaitingDeletion = value; } }

		//----------

		public GameActor(GameDemo game, float x, float y, float z, string skinPath = "") : base(null)
		{
			m_game = game;
			m_typeActor = 0;
			m_position = new Vector3(x, y, z);
			m_virtualPosition = GetVirtualPosition(m_position);
			m_skinPath = skinPath;
			m_health = 1f;
			m_damage = 0f;
			m_boundsBodyDepth = new Rect();
			m_isCollisionEnabled = true;
			m_isInCompetition = true;
			m_isRangeControlled = true;
			m_isAwaitingDeletion = false;
			m_isActive = true;

			if (skinPath != "")
				clip = SApplication.Instantiate(skinPath, m_virtualPosition);
		}

		//---------- bridge: the lineal (game) space is drawn bent along a wave when the level is a bridge

		public static void SetBridgeMode(bool enabled)
		{
			m_isBridgeMode = enabled;
		}

		private static float GetBridgeHeight(float z)
		{
			// In bridge mode, z = 1571 gives sin(1.571) ≈ 1, so the height is 500. Outside bridge
			// mode it is always 0.
			return m_isBridgeMode ? AMPLITUDE_BRIDGE * Mathf.Sin(z * ANGULAR_SPEED) : 0f;
		}

		public static Vector3 GetVirtualPosition(Vector3 linealPosition)
		{
			// Only y changes, so GetLinealPosition undoes this exactly for the same z.
			linealPosition.y += GetBridgeHeight(linealPosition.z);
			return linealPosition;
		}

		public static Vector3 GetLinealPosition(Vector3 virtualPosition)
		{
			virtualPosition.y -= GetBridgeHeight(virtualPosition.z);
			return virtualPosition;
		}

		public float GetLinealY(float virtualY)
		{
			// This uses the actor's own z, not the z the virtual value came from.
			return virtualY - GetBridgeHeight(m_position.z);
		}

		// rotation plus the slope of the bridge under the actor
		public Quaternion GetVirtualRotation(float rx, float ry, float rz)
		{
			// The slope is the derivative of the bridge height. At z = 0 it is 0.5, atan gives
			// about 26.6°, and that is taken off rx.
			float slope = m_isBridgeMode ? AMPLITUDE_BRIDGE * ANGULAR_SPEED * Mathf.Cos(m_position.z * ANGULAR_SPEED) : 0f;
			return Quaternion.Euler(new Vector3(rx - Mathf.Atan(slope) * Mathf.Rad2Deg, ry, rz));
		}

		//----------

		public bool IsType(uint type)
		{
			// The result is true if any bit matches, so a combined mask accepts any of its types.
			return (m_typeActor & type) != 0;
		}

		public void SetPosition(float x, float y, float z)
		{
			m_position.Set(x, y, z);
			m_virtualPosition = GetVirtualPosition(m_position);
		}

		public void SetSpeed(Vector3 speed)
		{
			m_speedX = speed.x;
			m_speedY = speed.y;
			m_speedZ = speed.z;
		}

		public override void SetActive(bool active)
		{
			m_isActive = active;
			base.SetActive(active);
		}

		public bool IsActive()
		{
			return m_isActive;
		}

		public void SetFlipX(bool flip)
		{
			Vector3 scale = m_transform.localScale;
			// Only the sign changes, so repeated calls give the same scale.
			scale.x = flip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
			m_transform.localScale = scale;
		}

		// swaps the model for another one at the same place
		public void SetActorClip(string asset)
		{
			// The new clip copies the old transform's position, rotation and scale, so it must be
			// created before the old one is destroyed.
			GameObject newClip = SApplication.Instantiate(asset, m_transform.position, m_transform.rotation);
			newClip.transform.localScale = m_transform.localScale;
			SApplication.DestroyAndNull(ref m_clip);
			clip = newClip;
		}

		//---------- collisions

		public virtual Vector3 GetBoundsPosition()
		{
			return m_position;
		}

		public virtual bool HitTestBaseCollision(GameActor actor)
		{
			// Both actors need collision enabled. Subclasses must keep boundsBodyDepth current
			// before this runs.
			return m_isCollisionEnabled && actor.isCollisionEnabled && m_boundsBodyDepth.Overlaps(actor.boundsBodyDepth);
		}

		public virtual bool OnHit(GameActor attacker, float damage)
		{
			return false;
		}

		public virtual bool OnContinuousHit(GameActor attacker, float damage)
		{
			return false;
		}

		public virtual void OnEndCompetition()
		{
			m_isInCompetition = false;
		}

		//----------

		public override void Update(float dt)
		{
			base.Update(dt);

			// The transform is placed at the virtual position after the base update.
			m_transform.position = m_virtualPosition;
		}

		public override void Free()
		{
			base.Free();
			m_game = null;
		}
	}
}
