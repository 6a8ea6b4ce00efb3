/*
 * A puzzle piece record. Its requirement ("v") is the number of friend summons FriendPlayer counts
 * before awarding the piece.
 */
using System.Collections;
using Obnotia.Utils;

namespace Game
{
	public class PuzzleData
	{
		public int value;
		public string name;
		public int requirement;
		
		public PuzzleData(int id,Hashtable table)
		{
			value = id;
			name = SCommon.GetString(table,"n");
			requirement = SCommon.GetInt(table,"v");
		}
	}
}
