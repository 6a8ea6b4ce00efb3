// Stand-in for uniSWF's pumpkin.display.MovieClip: a symbol of a SWF file, built from its blank placeholder
// (the SWF art is missing; see SwfPlaceholder). `new MovieClip("Swf/f.swf:linkage")` or `new MovieClip("Swf/f.swf", "linkage")`.
// A child looked up by instance name and not there yet is made blank on first lookup (a MovieClip, or a TextField
// when asked for one), with the timeline the placeholder gives to "linkage/child/path".
using pumpkin.swf;
using pumpkin.text;

namespace pumpkin.display
{
	public class MovieClip : MovieClipPlayer
	{
		private SwfURI m_swfUri;
		private string m_placeholderPath;

		public SwfURI swfUri { get { return m_swfUri; } }

		public MovieClip(string uri)
			: this(uri.Substring(0, uri.LastIndexOf(':')), uri.Substring(uri.LastIndexOf(':') + 1))
		{
		}

		public MovieClip(string swf, string linkage)
		{
			m_swfUri = new SwfURI(swf, linkage);
			SetTimeline(linkage);
		}

		// A child instance placed inside a symbol.
		private MovieClip(MovieClip parentClip, string instanceName)
		{
			m_swfUri = new SwfURI(parentClip.m_swfUri.swf, "");
			name = instanceName;
			SetTimeline(parentClip.m_placeholderPath + "/" + instanceName);
		}

		public string getSymbolName()
		{
			return m_swfUri.linkage;
		}

		public override T getChildByName<T>(string name)
		{
			DisplayObject child = FindChild(name);
			if (child == null)
			{
				if (typeof(T) == typeof(TextField))
				{
					child = new TextField();
					child.name = name;
				}
				else if (typeof(T).IsAssignableFrom(typeof(MovieClip)))
				{
					child = new MovieClip(this, name);
				}
				else
				{
					return null;
				}
				addChild(child);
			}
			return child as T;
		}

		private void SetTimeline(string placeholderPath)
		{
			m_placeholderPath = placeholderPath;
			m_totalFrames = SwfPlaceholder.GetFrames(m_swfUri.swf, placeholderPath, m_labels);
		}
	}
}
