using UnityEngine;
using System.Collections;
using System.Globalization;
using Obnotia.Utils;
using System.Collections.Generic;

// Conatins the information that comes from the JSON configuration data

namespace Game
{
	public class DataHazard : DataActor
    {
		public const int HAZARD_METAL = 0;
		public const int HAZARD_TURBINE = 1;
		public const int HAZARD_SHOOTER = 2;
		public const int HAZARD_SHOOTER2 = 3;
		public const int HAZARD_METAL2 = 4;
		public const int TOTAL_HAZARDS = 5;

		public const int TYPE_HAZARD = 0;
		public const int TYPE_ENEMY = 1;
		public const int TOTAL_TYPES = 2;

        public float health;
        public float damage;
        public float speed;
        public int weaponIndex;
        public List<int> totalWeapons;
        public Vector3 weaponOffset;
        public int shootFreqMin;
        public int shootFreqMax;
        public string animBase;
		public int typeHazard;

        public DataHazard(int index, Hashtable table, float factorDistance)
			: base(index, table, factorDistance)
		{
            health = SCommon.GetFloat(table, "h");
            damage = SCommon.GetFloat(table, "f");
            animBase = SCommon.GetString(table, "ab");

            // We need to adapt the speed to the correct rail helix endless scale
            // Since the helices are smaller, we need to adapt the speed (factorScale * factorSpeed)
            // The POV speed is in km/h because is faster it has to be bigger (from Unity time to real time)

            speed = SCommon.GetFloat(table, "sp") * factorDistance * 0.001f;

			// "wi" is a ';' list of integer weapon ids. The first becomes weaponIndex, and all of
			// them go into totalWeapons in order. int.Parse throws FormatException on any part
			// that is not an integer, which aborts construction.
			string weapons = SCommon.GetString(table, "wi");
			string[] listWeapons = weapons.Split(new char[] { ';' });
			totalWeapons = new List<int>();

            if (listWeapons.Length > 0)
            {
                weaponIndex = int.Parse(listWeapons[0]);
				totalWeapons.Add(weaponIndex);

				for (int i = 1; i < listWeapons.Length; i++)
				{
					totalWeapons.Add(int.Parse(listWeapons[i]));
				}
            }
			// The comparison ignores case, and any value other than "enemy" is treated as a
			// hazard.
			string type = SCommon.GetString(table, "ty").ToLower();

			if (type == "hazard") typeHazard = TYPE_HAZARD;
			else if (type == "enemy") typeHazard = TYPE_ENEMY;
			else typeHazard = TYPE_HAZARD;

			string offset = SCommon.GetString(table, "wo");
            string[] shootoffset = offset.Split(new char[] { ';' });

            // The three parts are parsed with invariant culture and scaled by factorDistance. With
            // fewer than three parts the offset is the zero vector.
            if (shootoffset.Length >= 3)
                weaponOffset = new Vector3(System.Convert.ToSingle(shootoffset[0], CultureInfo.InvariantCulture) * factorDistance, System.Convert.ToSingle(shootoffset[1], CultureInfo.InvariantCulture) * factorDistance, System.Convert.ToSingle(shootoffset[2], CultureInfo.InvariantCulture) * factorDistance);
            else
                weaponOffset = new Vector3();

            string freq = SCommon.GetString(table, "sf");
            string[] shootFreqs = freq.Split(new char[] { ';' });

            // "sf" holds min and max shooting frequencies. With fewer than two parts both stay 0.
            if (shootFreqs.Length >= 2)
            {
                shootFreqMin = int.Parse(shootFreqs[0]);
                shootFreqMax = int.Parse(shootFreqs[1]);
            }
		}
	}
}
