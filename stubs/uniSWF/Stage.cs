// Stand-in for uniSWF's pumpkin.display.Stage: the root of the display list of the overlay camera.
namespace pumpkin.display
{
	public class Stage : DisplayObjectContainer
	{
	}
}
