using UnityEngine;
using Obnotia.Utils;
using System.Collections;

// Conatins the information that comes from the JSON configuration data

namespace Game
{
    public class DataCutscene
    {
        public int idCharacter;
		public string text;
		
		public DataCutscene(int id, Hashtable data)
		{
			// Read as a float and truncated toward zero, so 3.7 gives 3.
			idCharacter = (int)SCommon.GetFloat(data, "i");
			text = SCommon.GetString(data, "t");
		}
    }
}
