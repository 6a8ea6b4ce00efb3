/*
 * Turns table rows into bullet and weapon records. Bullets must be loaded before weapons, because
 * each DataWeapon resolves its "b" index into the shared list of DataBullet objects. Lengths are
 * scaled by factorDistance as in DataActor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Obnotia.Utils;

namespace Game
{
	public class DataBullet
	{
		public int id;
		public string name;
		public float scale;
		public string skinPath;
		public float width;
		public float depth;
		
		public DataBullet(int index, Hashtable table, float factorDistance)
		{
			id = index;
			name = SCommon.GetString(table,"n");
			scale = SCommon.GetFloat(table,"sc");
			skinPath = SCommon.GetString(table,"k");
			width = SCommon.GetFloat(table,"w") * factorDistance;
			depth = SCommon.GetFloat(table,"d") * factorDistance;
		}
	}
	
	public class DataWeapon
	{
		public const int TYPE_BOOMER_1 = 0;
		public const int TOTAL_TYPES = 1;
		
		
		public int id;
		public string name;
		public float range;
		public int damage;
		public DataBullet dataBullet;
		public float bulletSpeed;
		public float width;
		public float depth;
		
		public DataWeapon(int index, Hashtable table,List<DataBullet> dtBullets, float factorDistance)
		{
			id = index;
			name = SCommon.GetString(table,"n");
			range = SCommon.GetFloat(table,"r") * factorDistance;
			damage = SCommon.GetInt(table,"dg");
			width = SCommon.GetFloat(table,"w") * factorDistance;
			depth = SCommon.GetFloat(table,"d")  * factorDistance;
			// An index outside the list, including a negative one, leaves dataBullet null instead
			// of throwing, so users of the weapon must handle a missing bullet.
			int bullet = SCommon.GetInt(table,"b");
			if( bullet >= 0 &&  bullet < dtBullets.Count)
				dataBullet = dtBullets[bullet];
			else
				dataBullet = null;
			
			// Scaled to world units and then divided by 1000: a table value of 500 with
			// factorDistance 2 gives 1.0.
			bulletSpeed = SCommon.GetFloat(table,"bs") * factorDistance * 0.001f;
		}
	}
}
