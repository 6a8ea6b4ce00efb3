using UnityEngine;
using System.Collections;
using Obnotia.Utils;

// Conatins the information that comes from the JSON configuration data

namespace Game{
	public class DataAchievement{
		
		public string name;
		public int maxValueRequired;

        public DataAchievement(int id, Hashtable data)
        {
			name = SCommon.GetString(data, "n");
			// Read as a float and truncated toward zero, so 2.9 gives 2.
			maxValueRequired = (int)SCommon.GetFloat(data, "v");
        }

	}

}
