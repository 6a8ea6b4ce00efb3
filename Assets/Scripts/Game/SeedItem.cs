/*
 * A seed for an item. It carries no skin, only the DataItem and a position, and Instantiate builds
 * the real Item there with the same player and data.
 */
namespace Game
{
	public class SeedItem : SeedBaseObject
	{
		protected DataItem m_data = null;
		public DataItem data {
			get {
				return m_data;
			}
		}
		
		public SeedItem(GameDemo game,PlayerEndless player,float x, float y, float z,DataItem data):
		base(game,player,x,y,z,"")
		{
			m_data = data;
			m_typeActor = GameDemo.TYPE_OBJ_ITEM;
		}

		public override GameActor Instantiate()
		{
			return new Item(m_game,m_player,m_position.x,m_position.y,m_position.z,m_data);
		}
		
		public override void Free()
		{
			m_data = null;
			base.Free();
		}
		
	}
}
