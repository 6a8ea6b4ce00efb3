// Stand-in for uniSWF's MovieClipOverlayCameraBehaviour: the component of the GUI camera that owns the Stage.
// Nothing is drawn. In LateUpdate (after all Updates) it moves every clip of the stage one frame per SWF frame,
// 30 fps of unscaled game time (the GUI keeps playing while the game is paused with Time.timeScale = 0), at most
// one frame per call so that the game sees every frame.
// The stage outlives the camera: the GuiManager survives scene loads and keeps its canvases on the same stage,
// so the camera of the next scene gets the same Stage.
using pumpkin.display;
using UnityEngine;

public class MovieClipOverlayCameraBehaviour : MonoBehaviour
{
	public const float SWF_FRAME_TIME = 1.0f / 30.0f;

	public static MovieClipOverlayCameraBehaviour instance = null;
	public static string overlayCameraName = "";

	public Stage stage;
	public Vector2 stageScale = new Vector2(1, 1);

	internal static Stage s_stage = null;
	internal static float s_frameTime = 0;

	public void Awake()
	{
		instance = this;
		if (s_stage == null)
		{
			s_stage = new Stage();
		}
		stage = s_stage;
	}

	public void LateUpdate()
	{
		if (instance != this)
		{
			return;
		}
		s_frameTime += Time.unscaledDeltaTime;
		if (s_frameTime + 0.0001f < SWF_FRAME_TIME)
		{
			return;
		}
		s_frameTime = Mathf.Min(s_frameTime - SWF_FRAME_TIME, SWF_FRAME_TIME);
		NextFrame(stage);
	}

	public void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private static void NextFrame(DisplayObjectContainer container)
	{
		foreach (DisplayObject child in container.m_children)
		{
			if (child is MovieClipPlayer)
			{
				(child as MovieClipPlayer).NextFrame();
			}
			if (child is DisplayObjectContainer)
			{
				NextFrame(child as DisplayObjectContainer);
			}
		}
	}
}
