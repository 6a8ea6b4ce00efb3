/*
 * Sets up one numbered battle spot from scene markers and moves its camera through a small state
 * machine of animated moves. The constructor reads marker positions under the spot root and
 * destroys the marker objects. It also stops the camera-holder clip and creates the camera as a
 * child of that holder, so the holder's animations carry it. Zoom and view-change requests start a
 * transition from a resting state or are queued. OnEndAnimation settles each transition into its
 * resting state, then replays at most one queued request that fits the new state. Update adds a
 * decaying random shake to the camera before the base update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Obnotia.Core;
using Obnotia.Game;

namespace Game
{ 
public class Spot : SActor
{
    /// <summary>
    /// Indices into the hit-marker array read by GetMarker; their order matches the marker names
    /// listed in the constructor.
    /// </summary>
    public const int PLAYER = 0;
    public const int PLAYER_LEFT = 1;
    public const int PLAYER_RIGHT = 2;    
    public const int ENEMY = 3;

    private const string ID_PLAYER = "mp_hit_center";
    private const string ID_PLAYER_LEFT = "mp_hit_left";
    private const string ID_PLAYER_RIGHT = "mp_hit_right";
	private const string ID_ENEMY = "me_hit";

   

    /// <summary>
    /// Scene paths are built as spots/&lt;id&gt;/&lt;name&gt;, so each spot needs child objects
    /// with these names.
    /// </summary>
    private const string MARKER_SPOTS = "spots/";
    private const string MARKER_CAMERA_HOLDER = "cam";
    private const string MARKER_CAMERA = "cam/1"; 
    private const string MARKER_PLAYER = "player";
    private const string MARKER_ENEMY = "enemy";
    private const string CAMERA = "mainCamera";

    /// <summary>
    /// The _TO_ values are transitions and ST_P1, ST_P2, ST_P1_IN and ST_P2_IN are resting states.
    /// ZOOM_IN, ZOOM_OUT and CHANGE_VIEW are only used as queued request codes, never assigned to
    /// m_state.
    /// </summary>
    private const int ST_DIALOGUE = 1000;
    private const int ST_P1_TO_P2 = 1001;
    private const int ST_P2_TO_P1 = 1002;
    private const int ST_P1_TO_IN = 1003;
    private const int ST_IN_TO_P1 = 1004;
    private const int ST_P2_TO_IN = 1005;
    private const int ST_IN_TO_P2 = 1006;
    private const int ST_P1 = 1007;
    private const int ST_P2 = 1008;
    private const int ST_P1_IN = 1009;
    private const int ST_P2_IN = 1010;
    private const int ST_ZOOM_IN = 1011;
    private const int ST_ZOOM_OUT = 1012;
    private const int ST_CHANGE_VIEW = 1013;

    private const string ANIM_DIALOGUE = "cam_dialogue";
    private const string ANIM_P1_TO_P2 = "cam_pos01to02";
    private const string ANIM_P2_TO_P1 = "cam_pos02to01";
    private const string ANIM_P1_TO_IN = "cam_pos01toin";
    private const string ANIM_IN_TO_P1 = "cam_intopos01";
    private const string ANIM_P2_TO_IN = "cam_pos02toin";
    private const string ANIM_IN_TO_P2 = "cam_intopos02";

    /// <summary>
    /// Length of a full shake and the divisor of its decay; level 1 shakes last half of this.
    /// </summary>
    private const int SHAKE_TIME = 400;

    /// <summary>
    /// Hit-marker positions copied once in the constructor, indexed by PLAYER through ENEMY.
    /// </summary>
    private Vector3[] m_markers = null;
    protected GameObject m_camera = null;
    protected Behaviour m_motionBlur = null;
    protected Behaviour m_grayScale = null;
    protected float m_shakeTime;
    protected float m_shakeFactor;
    /// <summary>
    /// Rest local position of the camera, restored when a shake ends.
    /// </summary>
    protected Vector3 m_cameraPosition;
    /// <summary>
    /// Pending request codes, kept free of duplicates by AddToQueue.
    /// </summary>
    protected List<int> m_queueActions = null;

    public Vector3 m_playerPosition;
    public Quaternion m_playerRotation;
    public Vector3 m_enemyPosition;
    public Quaternion m_enemyRotation;
    public Vector3 m_rootPosition;
    public Quaternion m_rootRotation;
    public int m_enemyColor;



    public Vector3 playerPosition { get { return m_playerPosition; } }
    public Quaternion playerRotation { get { return m_playerRotation; } }
    public Vector3 enemyPosition { get { return m_enemyPosition; } }
    public Quaternion enemyRotation { get { return m_enemyRotation; } }
    public Vector3 rootPosition { get { return m_rootPosition; } }
    public Quaternion rootRotation { get { return m_rootRotation; } }

	public bool motionBlur 
    {
        get { return m_motionBlur != null ? m_motionBlur.enabled : false; }
        set { if (m_motionBlur != null) m_motionBlur.enabled = value; }
    }

     public int enemyColor { get { return m_enemyColor; } }
    public bool grayScale { set { if (m_grayScale != null) m_grayScale.enabled = value; } }

	public Spot(int id, int enemyColor):base(null)
	{   

		/// get stage markers
        string[] idMarkers = new string[4]{ ID_PLAYER, ID_PLAYER_LEFT, ID_PLAYER_RIGHT, ID_ENEMY };
		m_markers = new Vector3[idMarkers.Length];
        GameObject markerHolder;
        for(int i=0; i<idMarkers.Length; ++i)
        {
            // Each marker must exist, or reading its transform fails; the object is destroyed once
            // its position is copied.
            markerHolder = GameObject.Find( MARKER_SPOTS + id + "/" + idMarkers[i]);
            m_markers[i] = markerHolder.transform.position;
            UnityEngine.Object.Destroy(markerHolder);
        }

        // spot position
        markerHolder = GameObject.Find( MARKER_SPOTS + id);
        // The root is only read, not destroyed, since the camera holder lives under it.
        m_rootPosition = markerHolder.transform.position;
        m_rootRotation = markerHolder.transform.rotation;

        // Unity markers
        markerHolder = GameObject.Find( MARKER_SPOTS + id + "/" + MARKER_PLAYER);
        m_playerPosition = markerHolder.transform.position;
        m_playerRotation = markerHolder.transform.rotation;
        UnityEngine.Object.Destroy(markerHolder);

        markerHolder = GameObject.Find( MARKER_SPOTS + id + "/" + MARKER_ENEMY);
        m_enemyPosition = markerHolder.transform.position;
        m_enemyRotation = markerHolder.transform.rotation;
        UnityEngine.Object.Destroy(markerHolder);

        //spot clip
        clip = GameObject.Find( MARKER_SPOTS + id + "/" + MARKER_CAMERA_HOLDER);
        // Stopping the holder's clip leaves the camera at rest, matching the ST_P1 state set just
        // below.
        clip.animation.Stop();

        m_state = ST_P1;

        // camera
        markerHolder = GameObject.Find( MARKER_SPOTS + id + "/" + MARKER_CAMERA);
        // The camera is placed at the cam/1 marker pose and then parented to the holder. The cam/1
        // marker itself is destroyed further down.
        m_camera = SApplication.Instantiate(CAMERA, markerHolder.transform.position, markerHolder.transform.rotation);
      
        // Effects are looked up by component name and may be absent; both start disabled, and the
        // motionBlur and grayScale properties null-check before toggling.
        m_motionBlur = (Behaviour)m_camera.GetComponent("MotionBlur");
        if(m_motionBlur != null)
            m_motionBlur.enabled = false;

        m_grayScale =  (Behaviour)m_camera.GetComponent("GrayscaleEffect");
        if (m_grayScale != null) m_grayScale.enabled = false;

        // The camera stays inactive until SetActive(true) is called.
        m_camera.SetActive(false);
        m_camera.transform.parent = clip.transform;

        // free markers
        UnityEngine.Object.Destroy(markerHolder);
        markerHolder = null;

        m_shakeTime = 0f;

        // extra setup
        AddAutoSignalState(ST_DIALOGUE, ANIM_DIALOGUE);
        AddAutoSignalState(ST_P1_TO_P2, ANIM_P1_TO_P2);
        AddAutoSignalState(ST_P2_TO_P1, ANIM_P2_TO_P1);
        AddAutoSignalState(ST_P1_TO_IN, ANIM_P1_TO_IN);
        AddAutoSignalState(ST_IN_TO_P1, ANIM_IN_TO_P1);
        AddAutoSignalState(ST_P2_TO_IN, ANIM_P2_TO_IN);
        AddAutoSignalState(ST_IN_TO_P2, ANIM_IN_TO_P2);
        
        m_queueActions = new List<int>();

        m_enemyColor = enemyColor;

	}

    /// <summary>
    /// Example: ending ST_P1_TO_IN sets ST_P1_IN, after which a queued ZOOM_OUT calls OnZoomOut and
    /// starts ST_IN_TO_P1.
    /// </summary>
    protected override void OnEndAnimation()
    {
        switch (m_state)
        {
            case ST_DIALOGUE:
            case ST_P2_TO_P1:
            case ST_IN_TO_P1:
                m_state = ST_P1;
                break;

            case ST_P1_TO_P2:
            case ST_IN_TO_P2:
                m_state = ST_P2;
                break;

            case ST_P1_TO_IN:
                m_state = ST_P1_IN;
                break;

            case ST_P2_TO_IN:
                m_state = ST_P2_IN;
                break;
        }


        // Scans the queue in insertion order and runs only the first request valid for the new
        // state, then removes it and stops. Requests not yet valid stay queued for a later
        // animation end. Dispatched calls happen in a resting state, so they start a transition
        // instead of queuing again.
        bool call = false;
        for (int i = 0; i < m_queueActions.Count; i++)
        {
            switch (m_queueActions[i])
            {
                case ST_CHANGE_VIEW:
                    switch (m_state)
                    {
                        case ST_P1:
                        case ST_P2:
                            OnChangeView();
                            call = true;
                            break;
                    }
                    break;

                case ST_ZOOM_IN:
                    switch (m_state)
                    {
                        case ST_P1:
                        case ST_P2:
                            OnZoomIn();
                            call = true;
                            break;
                    }
                    break;

                case ST_ZOOM_OUT:
                    switch (m_state)
                    {
                        case ST_P1_IN:
                        case ST_P2_IN:
                            OnZoomOut();
                            call = true;
                            break;
                    }
                    break;
            }

            if (call)
            {
                m_queueActions.RemoveAt(i);
                break;
            }
        }
    }

    protected void AddToQueue(int state)
    {
        // Duplicates are dropped, so repeated requests during one transition queue a single entry.
        if(!m_queueActions.Contains(state))
            m_queueActions.Add(state);
    }

    public Vector3 GetMarker(int id)
    {
        // id is expected to be 0 to 3 (PLAYER to ENEMY); other values throw an index exception.
        return m_markers[id];
    }

    public void DoCameraShake(int level)
    {
        // The rest position is captured only when no shake is running, so a shake started during
        // another does not store a shaken offset as the rest point.
        if (m_shakeTime <= 0)
            m_cameraPosition = m_camera.transform.localPosition;
        // Level 1 or less gives amplitude 6 for 200, level 2 gives 12 for 400, and level 3 and
        // above gives 18 for 400. A new shake replaces the remaining time rather than adding to
        // it.
        m_shakeFactor = (level <= 1 ? 6 : level == 2 ? 12 : 18);
        m_shakeTime = (level <= 1 ? 200 : SHAKE_TIME);
    }

	public override void SetActive(bool active)
	{
			
        // Only the camera's active flag changes; the base implementation is not called.
        m_camera.SetActive(active);
	}

    public void OnStartDialogue()
    {
        GotoState(ST_DIALOGUE);
    }

    /// <summary>
    /// From a resting wide view the zoom starts at once. In any other state, including already
    /// zoomed in, it is queued until the state becomes ST_P1 or ST_P2.
    /// </summary>
    public void OnZoomIn()
    {
        if (m_state == ST_P1)
            GotoState(ST_P1_TO_IN);
        else if (m_state == ST_P2)
            GotoState(ST_P2_TO_IN);
        else
            AddToQueue(ST_ZOOM_IN);
    }

    /// <summary>
    /// Zoom-out is queued only while a zoom-in transition is running; in any other non-zoomed state
    /// the request is ignored.
    /// </summary>
    public void OnZoomOut()
    {
        if (m_state == ST_P1_IN)
            GotoState(ST_IN_TO_P1);
        else if (m_state == ST_P2_IN)
            GotoState(ST_IN_TO_P2);
        else if (m_state == ST_P1_TO_IN || m_state == ST_P2_TO_IN)
            AddToQueue(ST_ZOOM_OUT);
    }

    /// <summary>
    /// Toggles between the two wide positions, queuing the request while any other state holds.
    /// </summary>
    public void OnChangeView()
    {
        if (m_state == ST_P1)
            GotoState(ST_P1_TO_P2);
        else if (m_state == ST_P2)
            GotoState(ST_P2_TO_P1);
        else
             AddToQueue(ST_CHANGE_VIEW);
    }   

    public override void Update(float dt)
    {
        if (m_shakeTime > 0)
        {
            m_shakeTime -= dt;
            if (m_shakeTime <= 0)
            {
                // Snap back to the stored rest position so no offset remains.
                m_camera.transform.localPosition = m_cameraPosition;
            }
            else
            {
                // Amplitude shrinks linearly with remaining time. Level 2 starts at 12*400/400 =
                // 12 and is 3 with 100 left; level 1 starts at 6*200/400 = 3.
                float factor = m_shakeFactor * m_shakeTime / SHAKE_TIME;
                m_camera.transform.localPosition = m_cameraPosition + (UnityEngine.Random.insideUnitSphere * factor);
            }
        }
        // The shake is applied before the base update runs.
        base.Update(dt);
    }

		
	public override void Free()
	{
        // References are cleared before the base cleanup runs.
        m_camera = null;
        m_motionBlur = null;
        m_markers = null;
		m_queueActions = null;
        base.Free();
	}

}
}
