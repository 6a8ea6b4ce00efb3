// Part of the uniSWF stand-in (not uniSWF API): reads the blank placeholder of a SWF file, the text file
// Application.dataPath + "/Resources/" + swf + ".txt" (e.g. Resources/Swf/bh6_gui_elements.swf.txt).
// Format, one entry a line ('#' starts a comment line):
//   <linkage>[/<instance>/<instance>...] frames=<count> [labels=<LABEL>:<frame>,<LABEL>:<frame>...]
// e.g. "mcGuiScreensMainmenu frames=30" or "mcGuiHud/mcPlayerEnergyBar frames=100" or
// "mcGuiPopupsPowerups1 frames=27 labels=START:1,MID:16,END:17". Anything not listed is a 1-frame clip without labels.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace pumpkin.display
{
	internal static class SwfPlaceholder
	{
		private class Timeline
		{
			public int frames = 1;
			public Dictionary<string, int> labels = new Dictionary<string, int>();
		}

		private static Dictionary<string, Dictionary<string, Timeline>> s_files = new Dictionary<string, Dictionary<string, Timeline>>();

		// Returns the frame count of the symbol or instance path and fills its labels.
		internal static int GetFrames(string swf, string path, Dictionary<string, int> labels)
		{
			Dictionary<string, Timeline> file = GetFile(swf);
			if (!file.ContainsKey(path))
			{
				return 1;
			}
			foreach (KeyValuePair<string, int> kvp in file[path].labels)
			{
				labels[kvp.Key] = kvp.Value;
			}
			return file[path].frames;
		}

		internal static void Reset()
		{
			s_files.Clear();
		}

		private static Dictionary<string, Timeline> GetFile(string swf)
		{
			if (s_files.ContainsKey(swf))
			{
				return s_files[swf];
			}
			Dictionary<string, Timeline> file = new Dictionary<string, Timeline>();
			string path = Application.dataPath + "/Resources/" + swf + ".txt";
			if (File.Exists(path))
			{
				foreach (string rawLine in File.ReadAllLines(path))
				{
					string line = rawLine.Trim();
					if (line.Length == 0 || line.StartsWith("#"))
					{
						continue;
					}
					string[] parts = line.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
					Timeline timeline = new Timeline();
					for (int i = 1; i < parts.Length; i++)
					{
						if (parts[i].StartsWith("frames="))
						{
							timeline.frames = int.Parse(parts[i].Substring(7));
						}
						else if (parts[i].StartsWith("labels="))
						{
							foreach (string label in parts[i].Substring(7).Split(','))
							{
								string[] pair = label.Split(':');
								timeline.labels[pair[0]] = int.Parse(pair[1]);
							}
						}
					}
					file[parts[0]] = timeline;
				}
			}
			else
			{
				Debug.LogWarning("SwfPlaceholder - no placeholder file: " + path);
			}
			s_files[swf] = file;
			return file;
		}
	}
}
