/*
 * Base class for moving points: holds position, speed, a target position, continue, loop and
 * reversal flags, and a state taken from the ST_ values. This class manages only state, speed and
 * callbacks; Update and Free do nothing here and are overridden by subclasses such as HomingMove.
 */
using UnityEngine;
using Obnotia.Utils;
using Obnotia.Modules;
using Obnotia.Core;
using Game;

namespace Game.utils
{
public class Movement
{

    public static  int TYPE_DEFAULT = 0;

    public static int ST_INDEF = -1;
    public static int ST_INIT = 0;
    public static int ST_MOVEMENT = 1;
    public static int ST_PAUSED = 2;
    public static int ST_END = 3;

    /// <summary>
    /// Speeds at or below MIN_SPEED are replaced by DEFAULT_SPEED; for example, SetSpeed(0) logs an
    /// error and sets 0.1.
    /// </summary>
    private const float MIN_SPEED = 0.00001f;
    private const float DEFAULT_SPEED = 0.1f;

    public delegate void MotionCallback(Movement movement);

    public MotionCallback endCallback = null;
    public MotionCallback cycleCallback = null;

    /*
     * =================  PROTECTED
     */
    protected float m_x;
    protected float m_y;
    protected float m_z;
    protected int m_state;
    protected float m_speed;
    /// <summary>
    /// State saved by SetPause and restored on resume.
    /// </summary>
    protected int m_oldState = 0;
    protected float m_targetX = 0f;
    protected float m_targetY = 0f;
    protected float m_targetZ = 0f;
    protected bool m_isContinue;
    protected bool m_isLoop = true;
    protected bool m_isReversible = true;
    protected int m_typeMovement = 0;
    protected bool m_isAwaitingDelete = false;

   

    public float x { get { return m_x; } }
    public float y { get { return m_y; } }
    public float z { get { return m_z; } }
    public float speed { get { return m_speed; } }
    public int type { get { return m_typeMovement; } }
    public float targetX { get {return m_targetX; } }
    public float targetY { get { return m_targetY; } }
    public float targetZ { get { return m_targetZ; } }
    public bool isAwaitingDelete { get { return m_isAwaitingDelete; } }
    public bool isPaused { get { return(m_state == ST_PAUSED); } }



    /**
     * Creates
     **/
	public Movement(float x, float y, float z, float speed, bool isContinue = false, bool isLoop = true, bool isReversible = true)
    {
        m_x = x;
        m_y = y;
        m_z = z;
        m_state = ST_INIT;
        m_typeMovement = TYPE_DEFAULT;
        m_isContinue = isContinue;
        m_isLoop = isLoop;
        m_isReversible = isReversible;
        SetSpeed(speed);
    }


    //if is not moving, update the init position
    public virtual bool ResetInitPosition(Vector3 initPosition)
    {
        // Position can change only while neither moving nor paused; the return value tells whether
        // it was applied.
        if (m_state != ST_MOVEMENT && m_state != ST_PAUSED)
        {
            m_x = initPosition.x;
            m_y = initPosition.y;
            m_z = initPosition.z;
            return true;
        }
        return false;       
    }

    public void SetSpeed(float speed)
    {
        if (speed > MIN_SPEED)
        {
            m_speed = speed;
        }
        else
        {
            SApplication.Error("SetSpeed: " + speed);
            m_speed = DEFAULT_SPEED;
        }
    }



	public void SetPause(bool pause)
	{
		if (pause)
		{
            // Only a moving motion can be paused, so pausing in any other state does nothing;
            // resuming does nothing unless paused.
            if (m_state == ST_MOVEMENT)
            {
                m_oldState = m_state;
                m_state = ST_PAUSED;
            }
		}
		else
		{
            if (m_state == ST_PAUSED)
                m_state = m_oldState;
		}
	}


    public void CancelMotion()
    {
        // Ends at once without calling endCallback, unlike OnEndMovement.
        m_state = ST_END;
    }

    public void SetAwaitingToDelete(bool value)
    {
        m_isAwaitingDelete = value;
        // Marking for deletion sets ST_INDEF; clearing the flag leaves the state unchanged.
        if (m_isAwaitingDelete)
        {
            m_state = ST_INDEF;
        }


    }


    protected virtual void OnEndMovement()
    {
        // The state is set to ST_END before the callback, so the callback sees the motion as
        // finished.
        m_state = ST_END;
        if (endCallback != null) endCallback(this);
    }

    protected virtual void OnCycleEnd()
    {
      
        if (cycleCallback != null) cycleCallback(this);
    }

    /**
     * Dt
     **/
    public virtual void Update(float dt)
    {

    }

    /**
     * Release and Free memory
     **/
    public virtual void Free()
    {

    }
}
}
