/*
 * Holds one upgrade read from configuration: three prices from keys a, b and c and three bonuses
 * from w, x and y, stored in that order at indexes 0 to 2 of each list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Obnotia.Utils;

// Conatins the information that comes from the JSON configuration data

namespace Game{

	public class DataUpgrade{
		
		public string name;
		public List<int> price;
        public List<float> bonus;

        public DataUpgrade(int id, Hashtable data)
        {
			name = SCommon.GetString(data, "n");
			price = new List<int>();
			price.Add(SCommon.GetInt(data, "a"));
			price.Add(SCommon.GetInt(data, "b"));
			price.Add(SCommon.GetInt(data, "c"));
			bonus = new List<float>();
			bonus.Add(SCommon.GetFloat(data, "w"));
			bonus.Add(SCommon.GetFloat(data, "x"));
			bonus.Add(SCommon.GetFloat(data, "y"));
        }
	}

}
