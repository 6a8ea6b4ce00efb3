// Stand-in for uniSWF's pumpkin.text.TextField: a dynamic text of a SWF symbol (kept, not drawn).
using pumpkin.display;

namespace pumpkin.text
{
	public class TextField : DisplayObjectContainer
	{
		public string text = "";
	}
}
