/*
 * Reads one sound entry from a table row. "b" and "o" are true only when they equal 1, while "vo"
 * is true for any nonzero value. The path is "audio/" followed by the name.
 */
using System.Collections;
using Obnotia.Utils;

namespace Game
{
	public class SoundData
	{
		public string name;
		public float volume;
		public bool isBg;
		public bool loop;
		public string path;
		public float pitch;
		public bool isVo;
		
		public SoundData(Hashtable table)
		{
			name = SCommon.GetString(table,"l");
			volume = SCommon.GetFloat(table,"v");
			isBg = SCommon.GetInt(table,"b")==1;
			loop = SCommon.GetInt(table,"o")==1;
			path = "audio/"+name;
			pitch = SCommon.GetFloat(table,"p");
			isVo = (SCommon.GetInt(table,"vo") == 0?false : true);
		}
	}
}
