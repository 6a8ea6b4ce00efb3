/*
 * Builds actor and item records from a parsed Hashtable row. The keys "n", "sc", "k", "w", "d" and
 * "hf" fill the fields. Width and depth are multiplied by the caller's factorDistance to turn
 * table units into world units. DataItem adds the numeric "v" value and the item id constants that
 * Item switches on.
 */
using System;
using System.Collections;
using Obnotia.Utils;

namespace Game
{
	public class DataActor
	{
		public int id;
		public string name;
		public float scale;
		public string skinPath;
		public String[] totalSkinPaths;
		public float width;
		public float depth;
		public string strHitEffect;
		
		public DataActor(int index, Hashtable table, float factorDistance)
		{
			id = index;
			name = SCommon.GetString(table,"n");
			scale	= SCommon.GetFloat(table,"sc");
			// Newlines are stripped before the ';' split so a multi-line cell still splits
			// cleanly. Split always returns at least one element, so an empty route gives an empty
			// skinPath.
			string route = SCommon.GetString(table,"k").Replace("\n","");
			totalSkinPaths = route.Split(';');
			skinPath = totalSkinPaths.Length>0?totalSkinPaths[0]:"";
			width	= SCommon.GetFloat(table,"w") * factorDistance;
			depth	= SCommon.GetFloat(table,"d") * factorDistance;
			strHitEffect	= SCommon.GetString(table,"hf");
		}
	}
	
	public class DataItem:DataActor
	{		
		/// <summary>
		/// Item ids. Item picks its effect and coin bone only for STAR1 to STAR4.
		/// </summary>
		public const int ITEM_COIN	= 0;
		public const int ITEM_STAR1	= 1;
		public const int ITEM_STAR2 = 2;
		public const int ITEM_STAR3 = 3;
		public const int ITEM_STAR4 = 4;
		public const int ITEM_SHIELD = 5;
		public const int TOTAL_ITEMS = 6;
		public float value;
		
		public DataItem(int index, Hashtable table,float factorDistance):base(index,table,factorDistance)
		{
			value = SCommon.GetFloat(table,"v");
		}
	}
}
