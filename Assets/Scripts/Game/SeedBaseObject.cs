/*
 * A placeholder that keeps the player reference for the actor it will create. Free drops that
 * reference before the base frees itself.
 */
namespace Game
{
	public class SeedBaseObject : SeedGameActor
	{
		protected PlayerEndless m_player;
		public PlayerEndless player {
			get {
				return m_player;
			}
		}
		
		public SeedBaseObject(GameDemo game,PlayerEndless player,float x, float y, float z,string skinPath = "")
		: base(game,x,y,z,skinPath)
		{
			m_player = player;
		}
		
		public override void Free()
		{
			m_player = null;			
			
			base.Free();
		}
	}
}
