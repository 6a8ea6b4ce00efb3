/*
 * Reads the difficulty sections of the configuration. Each DataSection holds lateral and forward
 * speeds, item, hazard and empty probabilities, and per-item and per-hazard chances keyed by list
 * index. DataZoneEndless sorts named entries into init, factor and limit sections and scales only
 * the init and limit speeds. DataSectionPredef adds a break count and a scaled length.
 */
using UnityEngine;
using System.Collections;
using Obnotia.Utils;
using System.Collections.Generic;
using Game;

namespace Game
{
	public class DataSection {

		public float speedX;
		public float speedZ;
		public float probItems;
		public float probHazards;		// Propability that this obstacle has any hazards
		public float probEmpty;			// Propability that this obstacle is empty
		/// <summary>
		/// Keys are indexes into the item list passed to the constructor, not item names.
		/// </summary>
		public Dictionary<int, float> chanceItems;	   // Total chances of every item
		public Dictionary<int, float> chanceHazards;   // Total chances of every hazard

		public DataSection(Hashtable data, List<DataItem> dtItems, List<DataHazard> dtHazards)
		{
            // A missing speed key yields 0 rather than being read.
            speedX = data.ContainsKey("sx") ? SCommon.GetFloat(data, "sx") : 0;
            speedZ = data.ContainsKey("sz") ? SCommon.GetFloat(data, "sz") : 0;

			probItems = SCommon.GetFloat(data, "pi");
			probHazards = SCommon.GetFloat(data, "ph");
			probEmpty = SCommon.GetFloat(data, "pe");

			chanceItems = new Dictionary<int, float>();
			// Only items whose name appears as a key in the section table get an entry, so an
			// absent item has no key rather than a zero chance.
			for (int i = dtItems.Count -1 ; i >= 0; i--)
			{
			    //Get all item configurations
				if (data.ContainsKey(dtItems[i].name))
				{
					chanceItems[i] = SCommon.GetFloat(data, dtItems[i].name);
				}
			}


			chanceHazards = new Dictionary<int, float>();
			for (int i = dtHazards.Count -1 ; i >= 0; i--)
			{
			    //Get all hazard configurations
				if (data.ContainsKey(dtHazards[i].name))
				{
					chanceHazards[i] = SCommon.GetFloat(data, dtHazards[i].name);
				}
			}
		}

		private DataSection ()
		{
			
		}

		public DataSection clone()
		{
			DataSection data = new DataSection();
			data.speedX = speedX;
			data.speedZ = speedZ;
			data.probItems = probItems;
			data.probHazards = probHazards;
			data.probEmpty = probEmpty;
			// Fresh dictionaries let the copy's chances change without touching this section.
			data.chanceItems = new Dictionary<int, float>();
			foreach(KeyValuePair<int, float> pair in chanceItems)
			{
				data.chanceItems[pair.Key] = pair.Value;
			}
			data.chanceHazards = new Dictionary<int, float>();
			foreach(KeyValuePair<int, float> pair in chanceHazards)
			{
				data.chanceHazards[pair.Key] = pair.Value;
			}
			return data;
		}

		public override string ToString()
		{
			string text = "";
			text += "speedX: " + speedX + "; speedZ: " + speedZ + "; probItems: " + probItems + "; probHazards: " + probHazards + "; probEmpty: " + probEmpty + ";\n";

			text += "chanceItems.Count: " + chanceItems.Count + "\n";
			foreach(KeyValuePair<int, float> pair in chanceItems)
			{
				// Indexes are resolved through the GameDemo.settings lists, so names are right
				// only when those are the lists given to the constructor.
				text += "chanceItem[" + GameDemo.settings.dataItems[pair.Key].name + "]: " + pair.Value + "\n";
			}
			foreach(KeyValuePair<int, float> pair in chanceHazards)
			{
				text += "chanceHazard[" + GameDemo.settings.dataHazards[pair.Key].name + "]: " + pair.Value + "\n";
			}

			return text;
		}

		public void Free()
		{
			chanceItems = null;
			chanceHazards = null;
		}
		
	}
	
	public class DataZoneEndless 
	{		
		public DataSection sectionInit;
		public DataSection sectionFactor;
		public DataSection sectionLimit;

		public DataZoneEndless(ArrayList table, List<DataItem> dtItems, List<DataHazard> dtHazards, float factorDistance)
		{
			string name = "";
			// Entries not named init, factor or limit are skipped, a repeated name overwrites the
			// earlier section, and a name that never appears leaves its section null.
			for (int i = 0; i < table.Count; i++)
			{
                //Parsing the JSON file with the dynamic dificulty configuration
				name = SCommon.GetString((Hashtable)table[i], "n");
				if (name == "init")
				{
					sectionInit = new DataSection((Hashtable)table[i], dtItems, dtHazards);

					// Init speeds are rescaled, so sx 100 with factorDistance 2 gives 0.2; the
					// factor section's speeds stay as read.
					sectionInit.speedX *= factorDistance * 0.001f ;
					sectionInit.speedZ *= factorDistance * 0.001f ;
				}
				else if (name == "factor")
				{
					sectionFactor = new DataSection((Hashtable)table[i], dtItems, dtHazards);
				}
				else if (name == "limit")
				{
					sectionLimit = new DataSection((Hashtable)table[i], dtItems, dtHazards);

					sectionLimit.speedX *= factorDistance * 0.001f ;
					sectionLimit.speedZ *= factorDistance * 0.001f ;
				}
			}
		}
	}

	public class DataSectionPredef : DataSection
	{
		public int zoneBreak;		// How many pieces of length
		public int length;			// How many meters the rail is long

		public DataSectionPredef(Hashtable data, List<DataItem> dtItems, List<DataHazard> dtHazards, float factorDistance)
			: base(data, dtItems, dtHazards)
		{
			zoneBreak = SCommon.GetInt(data, "zb");
			// The length is cast to int after scaling, so sm 50 with factorDistance 0.5 gives 25.
			length = (int)(SCommon.GetInt(data, "sm") * factorDistance);
		}

		public override string ToString()
		{
			string text;
			// Dividing by bonusFactorDistance recovers the configured meters when it equals the
			// factor used at construction: 25 / 0.5 gives 50.
			text  = "zoneBreak: " + zoneBreak + "; sizeMeters: " + (int)(length/GameDemo.settings.bonusFactorDistance) + "; ";
			text += base.ToString();
			
			return text;
		}
	}
}
