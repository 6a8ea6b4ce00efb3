using System.Collections.Generic;
using UnityEngine;
using Obnotia.Core;

namespace Game
{
	public class GameActor
	{
		// states shared by every actor
		public const int ST_NORMAL = 1;
		public const int ST_INIT = 4;
		public const int ST_DESTROYED = 7;
		public const int ST_EVENT_0 = 10;

		public const int ALWAYS = -1;					// next state: the animation repeats

		public const float ANGULAR_SPEED = 0.001f;		// per ms, and per unit of z along the bridge
		public const float AMPLITUDE_BRIDGE = 500f;		// height of the bridge's wave

		protected class StateAnimation
		{
			public string animation;
			public int nextState;
			public bool notifyEnd;

			public StateAnimation(string anim, int next, bool notify)
			{
				animation = anim;
				nextState = next;
				notifyEnd = notify;
			}
		}

		private static bool m_isBridgeMode = false;

		protected GameDemo m_game;
		protected uint m_typeActor;
		protected GameObject m_clip;
		protected Transform m_transform;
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
		protected int m_state;
		protected Dictionary<int, StateAnimation> m_animations;
		protected float m_globalAnimationSpeed;

		private bool m_isAwaitingDeletion;
		private bool m_isActive;
		private float m_animationTime;
		private float m_animationLength;
		private bool m_isAnimationEnded;

		//----------

		public GameObject clip
		{
			get { return m_clip; }
			set
			{
				m_clip = value;
				m_transform = (m_clip != null) ? m_clip.transform : null;
			}
		}

		public float x
		{
			get { return m_position.x; }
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

		public GameActor(GameDemo game, float x, float y, float z, string skinPath = "")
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
			m_state = 0;
			m_animations = new Dictionary<int, StateAnimation>();
			m_globalAnimationSpeed = 1f;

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
			return m_isBridgeMode ? AMPLITUDE_BRIDGE * Mathf.Sin(z * ANGULAR_SPEED) : 0f;
		}

		public static Vector3 GetVirtualPosition(Vector3 linealPosition)
		{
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
			return virtualY - GetBridgeHeight(m_position.z);
		}

		// rotation plus the slope of the bridge under the actor
		public Quaternion GetVirtualRotation(float rx, float ry, float rz)
		{
			float slope = m_isBridgeMode ? AMPLITUDE_BRIDGE * ANGULAR_SPEED * Mathf.Cos(m_position.z * ANGULAR_SPEED) : 0f;
			return Quaternion.Euler(new Vector3(rx - Mathf.Atan(slope) * 57.29578f, ry, rz));
		}

		//----------

		public bool IsType(uint type)
		{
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

		public void SetActive(bool active)
		{
			m_isActive = active;
			if (m_clip != null)
				m_clip.SetActive(active);
		}

		public bool IsActive()
		{
			return m_isActive;
		}

		public void SetFlipX(bool flip)
		{
			Vector3 scale = m_transform.localScale;
			scale.x = flip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
			m_transform.localScale = scale;
		}

		// swaps the model for another one at the same place
		public void SetActorClip(string asset)
		{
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
			return m_isCollisionEnabled && actor.isCollisionEnabled && m_boundsBodyDepth.Overlaps(actor.boundsBodyDepth);
		}

		public virtual bool OnHit(GameActor abusive, float damage)
		{
			return false;
		}

		public virtual bool OnContinuousHit(GameActor abusive, float damage)
		{
			return false;
		}

		public virtual void OnEndCompetition()
		{
			m_isInCompetition = false;
		}

		//---------- states: each one plays an animation; at its end it may notify OnEndAnimation and go to the next state

		public void AddState(int state, string anim, int nextState, bool notifyEnd = false)
		{
			m_animations[state] = new StateAnimation(anim, nextState, notifyEnd);
		}

		protected virtual bool GotoState(int state)
		{
			StateAnimation stateAnimation;
			if (!m_animations.TryGetValue(state, out stateAnimation))
				return false;

			m_state = state;
			m_animationTime = 0f;
			m_animationLength = 0f;
			m_isAnimationEnded = false;

			if (m_clip != null && m_clip.animation != null)
			{
				AnimationState animState = m_clip.animation[stateAnimation.animation];
				if (animState != null)
					m_animationLength = animState.length * 1000f;
				m_clip.animation.Stop();
				m_clip.animation.Play(stateAnimation.animation);
			}
			return true;
		}

		protected virtual void OnEndAnimation()
		{
		}

		private void UpdateAnimation(float dt)
		{
			StateAnimation stateAnimation;
			if (m_isAnimationEnded || !m_animations.TryGetValue(m_state, out stateAnimation))
				return;

			m_animationTime += dt * m_globalAnimationSpeed;
			if (m_animationTime < m_animationLength)
				return;

			m_isAnimationEnded = true;
			int state = m_state;
			if (stateAnimation.notifyEnd)
				OnEndAnimation();

			// OnEndAnimation may have chosen another state
			if (m_state != state || !m_isAnimationEnded)
				return;

			if (stateAnimation.nextState == ALWAYS)
				GotoState(state);
			else if (stateAnimation.nextState != 0)
				GotoState(stateAnimation.nextState);
		}

		//----------

		public virtual void Update(float dt)
		{
			UpdateAnimation(dt);

			if (m_transform != null)
				m_transform.position = m_virtualPosition;
		}

		public virtual void Free()
		{
			SApplication.DestroyAndNull(ref m_clip);
			m_transform = null;
			m_game = null;
		}
	}
}
