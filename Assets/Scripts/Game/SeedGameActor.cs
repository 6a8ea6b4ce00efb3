/*
 * Describes an actor to be spawned later. It holds a game reference, a position, a skin path, a
 * type bit mask and a column. Subclasses override Instantiate to build the live GameActor from
 * these values; the base version returns null.
 */
using UnityEngine;

namespace Game
{
	public class SeedGameActor
	{
		protected GameDemo m_game;
		protected Vector3 m_position;
		protected string m_skinPath;
		protected uint m_typeActor;
		protected int m_column;

		//----------


		public GameDemo game { get { return m_game; } }
		public Vector3 position { get { return m_position; } }
		public int column { get { return m_column; } }

		//----------

		public SeedGameActor(GameDemo game, float x, float y, float z, string skinPath="")
		{
			m_game = game;
			m_position.Set(x, y, z);
			m_skinPath = skinPath;
			m_typeActor = 0;
			m_column = 0;
		}

		/// <summary>
		/// Tests bit flags: it is true when any bit of type is also set in m_typeActor. With the
		/// constructor's default of 0, every test is false.
		/// </summary>
		public bool IsType(uint type)
		{
			return (m_typeActor & type)!=0;
		}

		public void SetPosition(float x, float y, float z)
		{
			m_position.Set(x, y, z);
		}

		public void SetColumn(int numColumn)
		{
			m_column = numColumn;
		}

		public virtual GameActor Instantiate() { return null; }

		public virtual void Free()
		{
			m_game = null;
		}
	}
}
