// Stand-in for uniSWF's pumpkin.display.Sprite: a container with its own Graphics.
namespace pumpkin.display
{
	public class Sprite : DisplayObjectContainer
	{
		public Graphics graphics = new Graphics();
	}
}
