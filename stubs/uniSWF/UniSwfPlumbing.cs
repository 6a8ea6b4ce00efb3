// Part of the uniSWF stand-in, not uniSWF API: the plumbing the player stand-in (stubs/UnityPlayer) uses in place
// of a mouse and a screen. It acts on the stage of MovieClipOverlayCameraBehaviour by instance name:
// Click / Hover send the mouse events, Dump prints the visible display list, Reset clears the static state
// (tests run several players in one process).
using System.Text;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

public static class UniSwfPlumbing
{
	private static DisplayObject s_hovered = null;

	// The mouse enters, goes down, up and leaves the first visible, mouse-enabled object of that instance name
	// (depth-first; an invisible parent hides its children, mouseChildrenEnabled = false shuts them off). The events
	// go to its "mcCollision" child where it has one (GuiButton listens there). False when there is no such object.
	public static bool Click(string instanceName)
	{
		DisplayObject target = FindTarget(instanceName);
		if (target == null)
		{
			return false;
		}
		if (s_hovered != target)
		{
			LeaveHovered();
			target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_ENTER));
		}
		s_hovered = null;
		target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_DOWN));
		target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_UP));
		target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_LEAVE));
		return true;
	}

	// The mouse enters the object (found as by Click) and stays over it until the next Hover or Click.
	public static bool Hover(string instanceName)
	{
		DisplayObject target = FindTarget(instanceName);
		if (target == null)
		{
			return false;
		}
		if (s_hovered != target)
		{
			LeaveHovered();
			s_hovered = target;
			target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_ENTER));
		}
		return true;
	}

	// The visible display list, one object a line, indented by depth:
	// clips "name current/total [label=LABEL]" (a clip without instance name shows "[linkage]"),
	// text fields "name \"text\"", sprites "name sprite WxH".
	public static string Dump()
	{
		StringBuilder text = new StringBuilder();
		if (MovieClipOverlayCameraBehaviour.s_stage != null)
		{
			Dump(MovieClipOverlayCameraBehaviour.s_stage, 0, text);
		}
		return text.ToString();
	}

	public static void Reset()
	{
		MovieClipOverlayCameraBehaviour.instance = null;
		MovieClipOverlayCameraBehaviour.overlayCameraName = "";
		MovieClipOverlayCameraBehaviour.s_stage = null;
		MovieClipOverlayCameraBehaviour.s_frameTime = 0;
		SwfPlaceholder.Reset();
		s_hovered = null;
	}

	private static void LeaveHovered()
	{
		if (s_hovered != null)
		{
			DisplayObject hovered = s_hovered;
			s_hovered = null;
			hovered.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_LEAVE));
		}
	}

	private static DisplayObject FindTarget(string instanceName)
	{
		if (MovieClipOverlayCameraBehaviour.s_stage == null)
		{
			return null;
		}
		DisplayObject found = Find(MovieClipOverlayCameraBehaviour.s_stage, instanceName);
		DisplayObjectContainer container = found as DisplayObjectContainer;
		if (container != null && container.FindChild("mcCollision") != null)
		{
			return container.FindChild("mcCollision");
		}
		return found;
	}

	private static DisplayObject Find(DisplayObjectContainer parent, string instanceName)
	{
		foreach (DisplayObject child in parent.m_children)
		{
			if (!child.visible)
			{
				continue;
			}
			if (child.name == instanceName && child.mouseEnabled)
			{
				return child;
			}
			DisplayObjectContainer container = child as DisplayObjectContainer;
			if (container != null && container.mouseChildrenEnabled)
			{
				DisplayObject found = Find(container, instanceName);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	private static void Dump(DisplayObjectContainer parent, int depth, StringBuilder text)
	{
		foreach (DisplayObject child in parent.m_children)
		{
			if (!child.visible)
			{
				continue;
			}
			text.Append(' ', depth * 2);
			if (child is MovieClip)
			{
				MovieClip clip = child as MovieClip;
				text.Append(clip.name.Length > 0 ? clip.name : "[" + clip.getSymbolName() + "]");
				text.Append(" " + clip.currentFrame + "/" + clip.totalFrames);
				if (clip.CurrentLabel().Length > 0)
				{
					text.Append(" label=" + clip.CurrentLabel());
				}
			}
			else if (child is TextField)
			{
				text.Append(child.name + " \"" + (child as TextField).text + "\"");
			}
			else if (child is Sprite)
			{
				text.Append(child.name.Length > 0 ? child.name : "[sprite]");
				foreach (UnityEngine.Rect rect in (child as Sprite).graphics.m_rects)
				{
					text.Append(" sprite " + rect.width + "x" + rect.height);
				}
			}
			else
			{
				text.Append(child.name);
			}
			text.Append('\n');
			if (child is DisplayObjectContainer)
			{
				Dump(child as DisplayObjectContainer, depth + 1, text);
			}
		}
	}
}
