/*
 * Holds one objective read from the configuration table and picks which Stats register tracks its
 * progress, based on its requirement type.
 */
using UnityEngine;
using System.Collections;
using Obnotia.Utils;

namespace Game
{
	public class DataObjective
	{
		public const int REQ_TYPE_DISTANCE = 0;
		public const int REQ_TYPE_COIN = 1;
		public const int REQ_TYPE_ENEMY = 2;
		public const int REQ_TYPE_STAR = 3;
		public const int REQ_TYPE_HAZARD = 4;
		public const int REQ_TYPE_FRENZYMODE = 10;
		public const int REQ_TYPE_ENEMY_CUMULATIVE = 12;
		
		public const int REWARD_POWERUP_WASABI = 1;
		public const int REWARD_POWERUP_FRED = 2;
		public const int REWARD_POWERUP_TOMAGO = 3;
		public const int REWARD_POWERUP_HONEY = 4;
		public const int REWARD_BOSS = 10;
		
		public string name;
		public int requirement;
		public int type;
		public int reward;
		public bool enabled;
		
		/// <summary>
		/// Index of the Stats register whose counter this objective checks, or -1 when its type has
		/// no mapping.
		/// </summary>
		public int register;

        public DataObjective(int id, Hashtable table)
		{
			name = SCommon.GetString(table, "n");
			requirement = SCommon.GetInt(table, "v");
			type  		= SCommon.GetInt(table, "t");
			reward  	= SCommon.GetInt(table, "r");
			// Only a value of exactly 1 enables the objective; any other value disables it.
			enabled  	= SCommon.GetInt(table, "e") == 1;
			
			switch(type)
			{
			case REQ_TYPE_DISTANCE:
				register = Stats.REG_ACHIEVEMENT_COUNTER_3;
				break;
            case REQ_TYPE_COIN:
                register = Stats.REG_ACHIEVEMENT_COUNTER_5;
				break;
			case REQ_TYPE_ENEMY_CUMULATIVE:
				register = Stats.REG_ENEMIES_DESTROYED;
				break;
			case REQ_TYPE_ENEMY:
				register = Stats.REG_ACHIEVEMENT_COUNTER_2;
				break;
			// Star, hazard and frenzy types, and any unlisted type, get -1 because no register is
			// assigned to them.
			default:
				register = -1;
				break;
			}
		}
	}
}
