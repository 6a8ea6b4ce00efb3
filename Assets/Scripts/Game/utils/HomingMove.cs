/*
 * Moves a point along a direction that is steered, step by step, toward a target actor plus an
 * offset. Each Update splits steering into the XY, XZ and YZ planes. In each plane it measures the
 * angle between the current direction and the way to the target, then rotates the direction by a
 * fraction of that angle. The point advances with each axis scaled against the largest target
 * distance, and the turning fraction grows toward a cap. Without a target it moves straight.
 */
using System;
using UnityEngine;
using Obnotia.Utils;
using Obnotia.Modules;
using Obnotia.Core;
using Game;

namespace Game.utils
{
public class HomingMove : Movement
{
    
    /// <summary>
    /// Plane codes set to 0, 1 and 2 in the constructor and passed to the rotation helpers.
    /// </summary>
    protected int PLANE_XY;
    protected int PLANE_XZ ;
    protected int PLANE_YZ ;

    /// <summary>
    /// Fraction of the measured angle applied per step; Update raises it up to 0.7.
    /// </summary>
    protected float m_factorSpeedAngle = 50 * 0.001f;


    protected GameActor m_actorTarget;
    protected Vector3 m_actorTargetOffset;
    protected Vector3 m_direction;
	

    public HomingMove(Vector3 position, float speed, float factorAngle = 0.05f) :
        base(position.x, position.y, position.z, speed, false, false, false)
    {
        PLANE_XY = 0;
        PLANE_XZ = 1;
        PLANE_YZ = 2;

        m_factorSpeedAngle = factorAngle;

      
    }


    /// <summary>
    /// The start direction is normalized here; SetActorTarget changes only the target and offset
    /// and keeps the direction.
    /// </summary>
    public void GotoTarget(GameActor target, Vector3 direction, Vector3 targetOffset = default(Vector3) )
    {
        m_actorTarget = target;
        m_actorTargetOffset = targetOffset;  
        m_direction = direction;
        m_direction.Normalize();
    }

    public Vector3 GetCurrentDirection()
    {
        return m_direction;
    }

    public void SetActorTarget(GameActor target, Vector3 targetOffset = default(Vector3))
    {
        m_actorTarget = target;
        m_actorTargetOffset = targetOffset;
    }

    public GameActor GetActorTarget()
    {
        return m_actorTarget;
    }


    /// <summary>
    /// Rotates dir within one plane and leaves the third axis untouched. In XY a positive angle
    /// turns (1,0) into (cos a, -sin a). XZ uses -angle, so a positive angle turns +x toward +z; in
    /// YZ a positive angle turns +y toward -z.
    /// </summary>
    private Vector3 RotateCounterclockwise( Vector3 dir, float angle, int plane )
    {
        Vector3 newDir; // update dir vector

        if (plane == PLANE_XY)
        {
            newDir = new Vector3( 
                ( dir.x * Mathf.Cos(angle) + dir.y * Mathf.Sin(angle) ),
                (-dir.x * Mathf.Sin(angle) + dir.y * Mathf.Cos(angle)),
                ( dir.z)
                );
        }
        else if (plane == PLANE_XZ)
        {
            newDir = new Vector3(
                 ( dir.x * Mathf.Cos(-angle) + dir.z * Mathf.Sin(-angle)),
                ( dir.y),
                ( - dir.x * Mathf.Sin(-angle) + dir.z * Mathf.Cos(-angle)) 
                );
        }
        else
        {
            newDir = new Vector3(
                ( dir.x),
                 ( dir.y * Mathf.Cos(angle) + dir.z * Mathf.Sin(angle)) ,
                (-dir.y * Mathf.Sin(angle) + dir.z * Mathf.Cos(angle) )
                );
        }

        return newDir;
    }



    private void GetNewUnitVector(float x1, float y1, float z1, float x2, float y2, float z2, int plane)
    {
        // TARGET
        Vector3 v1 = new Vector3(x1, y1, z1);
        Vector3 v2 = new Vector3(x2, y2, z2);


        // A zero projection of the current direction in this plane has no angle, so the plane is
        // skipped.
        if (plane == PLANE_XY && v1.x == 0 && v1.y == 0 || plane == PLANE_XZ && v1.x == 0 && v1.z == 0 || plane == PLANE_YZ && v1.y == 0 && v1.z == 0)
        {
            return;
        }

        // NO TARGET
        if ( v2.x == 0 && v2.y == 0 && v2.z == 0 )
        {
            // The target's projection in this plane is zero, leaving nothing to steer toward.
            return;
        }


        // Unit Vectors
        v2.Normalize();
        // The dot product below is clamped to [-1, 1] before Acos, since rounding on unit vectors
        // can push it slightly outside and yield NaN.
        v1.Normalize();

        // Smallest angle between the new direction and the current movement of the particle
        float angle = Mathf.Acos(Mathf.Max(Mathf.Min(1, Vector3.Dot(v1, v2)), -1));
     

        // no rotation
        if (angle == 0) return;


        // The cross product's component normal to the plane tells which side the target is on. The
        // sign flip matches each plane's rotation formula so the step turns toward the target.
        // Example in XY: direction (1,0) and target (0,1) give cross.z 1 and angle -pi/2, which
        // turns toward +y. With factor 0.05 that step is 4.5 degrees.
        Vector3 cross = Vector3.Cross(v1, v2);
   
        // Angle to be added or subtracted
        if (plane == PLANE_XY)
        {
            if (cross.z > 0)
                angle *= -1;
        }
        else if (plane == PLANE_XZ)
        {
            if (cross.y > 0)
                angle *= -1;
        }
        else if (plane == PLANE_YZ)
        {
            if (cross.x > 0)
                angle *= -1;
        }

       // update dir vector
       m_direction = RotateCounterclockwise(m_direction, angle * m_factorSpeedAngle, plane);
    }


    private bool IsNegative( Vector3 dir )
    {
        return (dir.x < 0 || dir.y < 0 || dir.z < 0);
    }
    



    /**
    * Dt
    **/
    public override void Update(float dt)
    {
        // No target: move in a straight line at full speed along m_direction.
        if (m_actorTarget == null)
        {
            m_x += m_speed * m_direction.x * dt;
            m_y += m_speed * m_direction.y * dt;
            m_z += m_speed * m_direction.z * dt;
            return;
        }


        // Vector from the current position to target plus offset. Each of the three plane steps
        // below reads the direction as already rotated by the step before it.
        Vector3 toTarget = new Vector3( 
            ((m_actorTarget.x + m_actorTargetOffset.x) - x),
            ((m_actorTarget.y + m_actorTargetOffset.y) - y),
            ((m_actorTarget.z + m_actorTargetOffset.z) - z));

        //XY
         GetNewUnitVector(m_direction.x, m_direction.y, 0, toTarget.x, toTarget.y, 0, PLANE_XY);
        //XZ
         GetNewUnitVector(m_direction.x, 0, m_direction.z, toTarget.x, 0, toTarget.z, PLANE_XZ);
        //YZ
         GetNewUnitVector(0, m_direction.y, m_direction.z, 0, toTarget.y, toTarget.z, PLANE_YZ);


         // TARGET OFFSET
        float vx = Mathf.Abs(toTarget.x);
        float vy = Mathf.Abs(toTarget.y); 
        float vz = Mathf.Abs(toTarget.z);

        // Example: toTarget (4, -2, 0) gives max 4 and weights 1, 0.5 and 0, so z motion stops and
        // y moves at half rate. When the target is reached exactly, max is 0 and is set to 1 to
        // avoid division by zero.
        float max = Mathf.Max(new float[] { vx, vy, vz });
        if (max == 0)
            max = 1;
        float ax = vx / max;
        float ay = vy / max;
        float az = vz / max;

        //REPOSITION
        m_x += (m_speed * m_direction.x * ax * dt);  
        m_y += (m_speed * m_direction.y * ay * dt);
        m_z += (m_speed * m_direction.z * az * dt);


        // Turning tightens over time: starting at 0.05, the factor reaches the 0.7 cap after about
        // 4643 units of dt.
        m_factorSpeedAngle += 0.00014f * dt;
        if (m_factorSpeedAngle >= 0.7f)
        {
            m_factorSpeedAngle = 0.7f;
        }    	
    }

    /**
    * Release and Free memory
    **/
    public override void Free()
    {

        // Drops the target reference before the base cleanup.
        m_actorTarget = null;
        base.Free();
    }

}
}
