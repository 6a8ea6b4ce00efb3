/*
 * Builds one friend character's settings from a parsed configuration table, scaling sizes and both
 * offsets by factorDist so they match the scene's distance scale. Each offset is a
 * semicolon-separated string parsed with the invariant culture, so a decimal point works whatever
 * the device locale.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using Obnotia.Utils;

// Conatins the information that comes from the JSON configuration data

namespace Game
{
    public class DataFriend
    {
		public const int TYPE_WASABI = 0;
		public const int TYPE_FRED = 1;
		public const int TYPE_TOMAGO = 2;
		public const int TYPE_LEMON = 3;
		public const int TOTAL_TYPES = 4;

		public int type;
		public int quota;
		public int timeAction;
		public float damage;
		public string animBase;
		public string skinPath;
		public float scale;
		public Vector3 offset;
		public int weaponId;
		public Vector3 weaponOffset;
		public float width;
		public float depth;

        /// <summary>
        /// The id passed in becomes the type, matching the TYPE_ constants 0 to 3.
        /// </summary>
        public DataFriend(int id, Hashtable data, float factorDist)
        {
			type = id;
			quota = SCommon.GetInt(data, "q");
			damage = SCommon.GetFloat(data, "f");
			// The integer read from "t" is multiplied by 1000, so 2 becomes 2000.
			timeAction = (int)(SCommon.GetInt(data, "t") * 1000f);
			animBase = SCommon.GetString(data, "ab");
			skinPath = SCommon.GetString(data, "k");
			scale = SCommon.GetFloat(data, "sc");
			width = SCommon.GetFloat(data, "w") * factorDist;
			depth = SCommon.GetFloat(data, "d") * factorDist;

			string positions = SCommon.GetString(data, "op");
			string[] offsetPosString = positions.Split(new char[] { ';' });
			// With fewer than three parts the offset keeps its default zero vector; "1.5;0;2" with
			// factorDist 2 gives (3, 0, 4).
			if (offsetPosString.Length >= 3)
			{
				offset.Set(System.Convert.ToSingle(offsetPosString[0], CultureInfo.InvariantCulture)* factorDist, System.Convert.ToSingle(offsetPosString[1], CultureInfo.InvariantCulture)* factorDist, System.Convert.ToSingle(offsetPosString[2], CultureInfo.InvariantCulture)* factorDist);
			}
			weaponId = SCommon.GetInt(data, "wi");

			positions= SCommon.GetString(data, "wo");
			string[] offsetGunString = positions.Split(new char[] { ';' });
			// Parsed the same way as the body offset, so a short "wo" string leaves the weapon
			// offset at zero.
			if (offsetGunString.Length >= 3)
			{
				weaponOffset.Set(System.Convert.ToSingle(offsetGunString[0], CultureInfo.InvariantCulture)* factorDist, System.Convert.ToSingle(offsetGunString[1], CultureInfo.InvariantCulture)* factorDist, System.Convert.ToSingle(offsetGunString[2], CultureInfo.InvariantCulture)* factorDist);
			}
        }
    }
}
