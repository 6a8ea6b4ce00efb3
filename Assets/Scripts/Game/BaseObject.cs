namespace Game
{
	public class BaseObject : GameActor
	{
		protected const int ST_TRANSITION = 50;
		protected const int ST_TRANSITION_END = 51;

		protected PlayerEndless m_player;

		public BaseObject(GameDemo game, PlayerEndless player, float x, float y, float z, string skinPath = "")
		: base(game, x, y, z, skinPath)
		{
			m_player = player;
		}

		public override void Free()
		{
			// Clears the player reference before the base class releases its own resources.
			m_player = null;

			base.Free();
		}
	}
}
