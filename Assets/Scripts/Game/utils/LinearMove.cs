/*
 * Moves a point in a straight line at constant speed, one time step per Update call. GotoPosition
 * turns the offset to the target into polar and azimuthal angles, and from those into a fixed
 * velocity vector. Update adds velocity times dt to the position, checks each axis for overshoot
 * and snaps to the endpoint. It then ends the move, restarts from the start point, or turns back,
 * depending on the loop and reversible flags. Position, target, speed, state and those flags live
 * in the Movement base. Update moves nothing until GotoPosition has put the state in ST_MOVEMENT.
 */
using UnityEngine;
using pumpkin.display;

namespace Game.utils
{
	public class LinearMove : Movement
	{
		// DATA //
		protected float m_vx;
		protected float m_vy;
		protected float m_vz;
		protected float m_initX;
		protected float m_initY;
		protected float m_initZ;
		/// <summary>
		/// The point the current leg heads toward: the target on a forward leg, and the start point
		/// on the return leg of a reversible loop.
		/// </summary>
		protected float m_endPointX;
		protected float m_endPointY;
		protected float m_endPointZ;
		protected bool m_toFront; // if the movement is reversible this variable controls the direction of the movement
		protected float m_maxDistance;
		
		protected float m_theta; // polar angle
		protected float m_phi; // azimuthal angle

		/// <summary>
		/// Velocity components smaller than this in magnitude are forced to zero in GotoPosition.
		/// </summary>
		protected float EPS = 0.0001f;
		
		// METHODS //
		public LinearMove(Vector3 position, float speed, bool isContinue = false, bool isLoop = false, bool isReversible = false)
			:base(position.x, position.y, position.z, speed, isContinue, isLoop, isReversible)
		{
			m_initX = m_x;
			m_initY = m_y;
			m_initZ = m_z;
			m_toFront = true;
		}

		public void GotoPosition (Vector3 targetPosition, float newSpeed = 0f)
		{
			m_endPointX = m_targetX = targetPosition.x;
			m_endPointY = m_targetY = targetPosition.y;
			m_endPointZ = m_targetZ = targetPosition.z;
			m_initX = m_x;
			m_initY = m_y;
			m_initZ = m_z;
			
			float dx = targetPosition.x - m_x;
			float dy = targetPosition.y - m_y;
			float dz = targetPosition.z - m_z;
			// A zero-length move finishes at once without entering ST_MOVEMENT, which also keeps
			// m_maxDistance from being zero in GetTheta's division.
			if (dx == 0 && dy == 0 && dz == 0)
			{
				OnEndMovement();
				return;
			}

			// A speed of zero or less keeps the current speed.
			if (newSpeed > 0)
			{
				m_speed = newSpeed;
			}
			m_maxDistance = Mathf.Sqrt(dx*dx + dy*dy + dz*dz);

			m_theta = GetTheta(dx, dy, dz);
			m_phi = GetPhi(dx, dy, dz);

			// Example: an offset of (3, 4, 0) at speed 10 gives theta = pi/2 and phi = atan(4/3),
			// so the velocity is about (6, 8, 0).
			m_vx = m_speed * Mathf.Sin(m_theta) * Mathf.Cos(m_phi);
			m_vy = m_speed * Mathf.Sin(m_theta) * Mathf.Sin(m_phi);
			m_vz = m_speed * Mathf.Cos(m_theta);

			// Float rounding leaves near-zero components; for example, Mathf.Cos of pi/2 is not
			// exactly 0. On an axis with no travel, a tiny negative drift would make Update's
			// less-than check report that axis past its endpoint on the first step.
			if (Mathf.Abs(m_vx) < EPS)
			{
				m_vx = 0f;
			}
			if (Mathf.Abs(m_vy) < EPS)
			{
				m_vy = 0f;
			}
			if (Mathf.Abs(m_vz) < EPS)
			{
				m_vz = 0f;
			}
			m_state = ST_MOVEMENT;
		}

		public override bool ResetInitPosition(Vector3 initPosition)
		{
			if (base.ResetInitPosition(initPosition))
			{
				m_initX = m_x;
				m_initY = m_y;
				m_initZ = m_z;
				return true;
			}
			return false;
		}
		
		private float GetTheta(float dx, float dy, float dz)
		{
			return Mathf.Acos( dz / m_maxDistance );
		}

		/// <summary>
		/// Returns the direction of (dx, dy) in the xy plane within [0, 2pi), restoring the
		/// quadrant that Atan alone loses; e.g. (-1, 1) gives atan(-1) + pi = 3pi/4, and (1, -1)
		/// gives -pi/4 + 2pi = 7pi/4.
		/// </summary>
		private float GetPhi(float dx, float dy, float dz)
		{
			if (dx == 0)
			{
				if (dy >= 0)
				{
					return +Mathf.PI/2f;
				}
				return 3f*Mathf.PI/2f;
			}
			else if (dy == 0)
			{
				if (dx >= 0)
				{
					return 0;
				}
				return Mathf.PI;
			}

			float phi = Mathf.Atan( dy / dx );

			if (dx > 0 && dy > 0)
			{
				return phi;
			}
			else if (dx < 0 && dy > 0)
			{
				return phi + Mathf.PI;
			}
			else if (dx < 0 && dy < 0)
			{
				return phi + Mathf.PI;
			}
			else if (dx > 0 && dy < 0)
			{
				return phi + 2*Mathf.PI;
			}
			return 0;
		}
		
		public override void Update(float dt)
		{
			if (m_state != ST_MOVEMENT)
			{
				return;
			}
			m_x += m_vx * dt;
			m_y += m_vy * dt;
			m_z += m_vz * dt;
			// Continuous movement never ends, so the endpoint check is skipped.
			if (m_isContinue)
			{
				return;
			}
			
			// CHECK
			bool end = false;
			// An axis counts as finished when it goes beyond its endpoint in this leg's direction
			// of travel, judged from the start point on a forward leg and from the target on a
			// return leg. An axis with no travel falls into the less-than test and, with zero
			// velocity there, never triggers.
			if (m_endPointX > (m_toFront ? m_initX : m_targetX))
			{
				end = (m_x > m_endPointX);
			}
			else
			{
				end = (m_x < m_endPointX);
			}
			if (!end)
			{
				if (m_endPointY > (m_toFront ? m_initY : m_targetY))
				{
					end = (m_y > m_endPointY);
				}
				else
				{
					end = (m_y < m_endPointY);
				}
			}
			if (!end)
			{
				if (m_endPointZ > (m_toFront ? m_initZ : m_targetZ))
				{
					end = (m_z > m_endPointZ);
				}
				else
				{
					end = (m_z < m_endPointZ);
				}
			}

			// MOVE FRAMES
			if (end)
			{
				// Snapping to the endpoint drops any overshoot from the last step.
				m_x = m_endPointX;
				m_y = m_endPointY;
				m_z = m_endPointZ;
				
				if (m_isLoop)
				{
					// A reversible loop swaps the endpoint to the other end, flips the direction
					// flag and negates the velocity, so the next leg runs back along the same
					// line.
					if (m_isReversible)
					{
						if (m_toFront)
						{
							m_endPointX = m_initX;
							m_endPointY = m_initY;
							m_endPointZ = m_initZ;
						}
						else
						{
							m_endPointX = m_targetX;
							m_endPointY = m_targetY;
							m_endPointZ = m_targetZ;
						}
						m_toFront = !m_toFront;
						m_vx *= -1;
						m_vy *= -1;
						m_vz *= -1;
					}
					else
					{
						// A plain loop jumps back to the start point and repeats the same leg.
						m_x = m_initX;
						m_y = m_initY;
						m_z = m_initZ;
					}
					OnCycleEnd();
					return;
				}
				OnEndMovement();
			}
		}
	}
}
