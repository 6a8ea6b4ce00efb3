using UnityEngine;
using System.Collections;
using Obnotia.Utils;
using System.Collections.Generic;

namespace Game
{
	// Each section can have different requirements in order to place different kind of 
	// objects. In this class we define they requirements
	public class DataObjectFormat 
	{
		public string name;

		public int 	  queue_min;					// How many items do we have to place in the same queue
		public int 	  queue_max;					// Maximum number of items to be placed in the same queue

		public int    same_lane;					// How many objects can we place at the same time in the same lanes
		public float  same_lane_factor;				// Probability to choose this queue

		public int 	  one_lane;						// How many objects can we place at the same time in a diff lane
		public float  one_lane_factor;				// Probability to choose this queue

		public int 	  two_lane;						// How many objects can we place at the same time in a diff lane
		public float  two_lane_factor;				// Probability to choose this queue

		public int 	  star;							// How many objects can we place at the same time in a diff lane
		public float  star_factor;					// Probability to choose this queue

		public DataObjectFormat(Hashtable table)
		{
			name =			SCommon.GetString(table, "n");
			queue_min =		SCommon.GetInt(table, "qmin");
			queue_max =		SCommon.GetInt(table, "qmax");
			
			same_lane =		SCommon.GetInt(table, "sl");
			same_lane_factor = SCommon.GetFloat(table, "fsl");
			
			one_lane =		SCommon.GetInt(table, "ol");
			one_lane_factor = SCommon.GetFloat(table, "fol");
			
	        two_lane =		SCommon.GetInt(table, "tl");
			two_lane_factor = SCommon.GetFloat(table, "ftl");

			star =			SCommon.GetInt(table, "st");
			star_factor = SCommon.GetFloat(table, "fst");
		}

		/// <summary>
		/// Copies field by field, so any field added to this class must also be copied here, or
		/// clones keep its default.
		/// </summary>
		public DataObjectFormat clone()
		{
			DataObjectFormat data = new DataObjectFormat();
			data.name =					name;

			data.queue_min =			queue_min;
			data.queue_max =			queue_max;
			
			data.same_lane =			same_lane;
			data.same_lane_factor =		same_lane_factor;
			
			data.one_lane =				one_lane;
			data.one_lane_factor =		one_lane_factor;
			
	        data.two_lane =				two_lane;
			data.two_lane_factor =		two_lane_factor;

			data.star =					star;
			data.star_factor =			star_factor;
			return data;
		}

		/// <summary>
		/// Private, so only clone builds an instance without a Hashtable.
		/// </summary>
		private DataObjectFormat ()
		{
			
		}
	}

	// These values indicate how many of every objects we have to place in the queue
	// Every object have different requirements in order to be located in a queue (so there are not incompatibilities while geting the route)
	public class DataZoneFormat {
		public const int INDEX_COINS = 0;
		public const int INDEX_STARS = 1;
		public const int INDEX_HAZARDS = 2;
		public const int INDEX_ENEMIES = 3;
		public const int TOTAL_INDEX = 4;
		public List<DataObjectFormat> dtObjectsFormat;

		public DataZoneFormat (ArrayList table)
		{
			dtObjectsFormat = new List<DataObjectFormat>();
			for (int i = 0; i < table.Count; i++)
			{
				// Every element must be a Hashtable, or the cast throws InvalidCastException. An
				// empty list gives an empty format list.
				dtObjectsFormat.Add(new DataObjectFormat((Hashtable)table[i]));
			}
		}
		
		/// <summary>
		/// Shallow copy: the new list holds the same DataObjectFormat instances, so editing an
		/// element through the clone also changes the original. Only adding or removing entries is
		/// independent.
		/// </summary>
		public DataZoneFormat clone()
		{
			DataZoneFormat data = new DataZoneFormat();
			for(int i = 0; i < dtObjectsFormat.Count; i ++)
			{
				data.dtObjectsFormat.Add(dtObjectsFormat[i]);
			}
			return data;
		}
		
		/// <summary>
		/// Starts with an empty list so clone can add into it.
		/// </summary>
		private DataZoneFormat ()
		{
			dtObjectsFormat = new List<DataObjectFormat>();
		}
		
		public void Free()
		{
			// After this, clone and any use of dtObjectsFormat throw NullReferenceException.
			dtObjectsFormat = null;
		}
	}
}
