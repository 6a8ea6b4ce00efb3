/*
 * Detects a repeated move in the same direction and fires onActiveAction once the repeat count is
 * reached within the time window. Sense counts a press and then locks until Unlock is called, so
 * each press counts only once. Update resets the count when no press arrives for longer than the
 * time limit.
 */
using UnityEngine;
using Obnotia.Core;
using Obnotia.Game;

namespace Game.utils
{
public class DashControl
{

    public delegate void ActivationCallback(bool toLeft);
    public ActivationCallback onActiveAction = null;

    private float m_currentTime; 
    private bool m_isLocked;
    private int m_counterTouch ;
    private bool m_lastDirectionLeft;
    private int m_maxTouch;
    private float m_timeReset;


    /**
     * Create dash control
     * 
     * MaxTouch -> number of touch to takes effect
     * timeLimit -> time to recount dash control
     **/
    public DashControl(int maxTouch = 2, float timeLimit = 400f )
    {
        m_maxTouch = maxTouch;
        m_timeReset = timeLimit;
        m_currentTime = 0;
        m_counterTouch = 0;
        m_isLocked = false;
    }


    /**
     * Register Move
     **/
    public void Sense( bool toLeft )
    {
        if (m_isLocked) return;


        // Example with maxTouch 2: left sets the count to 1, and another left after Unlock makes
        // 2, matches, fires with true and resets to 0. Left then right sets the count back to 1,
        // so the right press starts a new run.
        m_counterTouch++;
        m_isLocked = true;
        // Each press restarts the window, so the limit is measured between presses.
        m_currentTime = 0f;

        if (m_counterTouch >= m_maxTouch)
        {
            if (m_lastDirectionLeft == toLeft)
            {
                if (onActiveAction != null) onActiveAction(toLeft);

                m_counterTouch = 0;
            }
            else
            {
                m_counterTouch = 1;
            }
        }

        m_lastDirectionLeft = toLeft;
    }

    public void Unlock()
    {
        m_isLocked = false;
    }


    /// <summary>
    /// The lock and last direction are left as they are.
    /// </summary>
    public void Reset()
    {
        m_currentTime = 0;
        m_counterTouch = 0;
    }

    /**
     * Dt
     **/
    public void Update( float dt )
    {
        m_currentTime += dt;
        if ( m_currentTime > m_timeReset)
        {
            m_currentTime = 0;
            m_counterTouch = 0;
        }
    }

}
}
