/*
 * Holds one minigame's settings in static fields, filled by ReadData from a list of Hashtables and
 * read back through static properties. Each entry names its kind under key "e" and carries a value
 * under "i" or a position under "x" and "y".
 */
using Obnotia.Core;
using System.Collections;
using System.Collections.Generic;

namespace Minigame
{
	// MiniGame data
	public class MiniGameData
	{
		const string TYPE_PIECE = "piece";
		const string TYPE_TIME = "time";
		const string TYPE_RADIUS = "radius";
		const string TYPE_BODY = "body";
		const string TYPE_HIRO = "hiro";
		const string TYPE_HINT_TIME = "hint_time";
		
		const string TAG_TYPE = "e";
		const string TAG_ID = "i";
		const string TAG_X = "x";
		const string TAG_Y = "y";
		
		static float m_centerX;
		static float m_centerY;
		static List<DragablePieceData> m_pieces;
		static int m_time;
		static float m_radiusTarget;

		static float m_centerHiroX;
		static float m_centerHiroY;
		
		static float m_hintTime;

		//----------------------------------------------------------------
		// Read data
		public static void ReadData(ArrayList data)
		{
			// Each call starts a fresh piece list, but the other fields keep their earlier values
			// when the new data has no entry for them. For repeated scalar entries the last one
			// wins, and before the first call pieces is null.
			m_pieces = new List<DragablePieceData>();
			for (int i = 0; i < data.Count; ++i)
			{
				Hashtable itemData = (Hashtable) data[i];
				string tag = (string) itemData[TAG_TYPE];
				switch (tag)
				{
					case TYPE_PIECE:
						// Values must be boxed floats, since unboxing another numeric type throws.
						// Ids are truncated, so 2.9 becomes order 2.
						m_pieces.Add(new DragablePieceData((int) (float)itemData[TAG_ID], (float)itemData[TAG_X], (float)itemData[TAG_Y]));
						break;
					case TYPE_RADIUS:
						m_radiusTarget = (float) itemData[TAG_ID];
						break;
					case TYPE_TIME:
						m_time = (int) (float) itemData[TAG_ID];
						break;
					case TYPE_BODY:
						m_centerX = (float)itemData[TAG_X];
						m_centerY = (float)itemData[TAG_Y];
						break;
					case TYPE_HIRO:
						m_centerHiroX = (float)itemData[TAG_X];
						m_centerHiroY = (float)itemData[TAG_Y];
						break;
					case TYPE_HINT_TIME:
						m_hintTime = (float) itemData[TAG_ID];
						break;
					default:
						// An unknown kind is logged and skipped, and reading goes on with the next
						// entry.
						SApplication.Error("MiniGameData.ReadData: invalid type: " + tag);
					break;
				}
			}
		}

		public static List<DragablePieceData> pieces
		{
			get { return m_pieces; }
		}

		public static float radiusTarget
		{
			get { return m_radiusTarget; }
		}
		/// <summary>
		/// Stored as a whole number but exposed as a float.
		/// </summary>
		public static float time
		{
			get { return m_time; }
		}

		public static float centerX
		{
			get { return m_centerX; }
		}
		public static float centerY
		{
			get { return m_centerY; }
		}
		public static float centerHiroX
		{
			get { return m_centerHiroX; }
		}
		public static float centerHiroY
		{
			get { return m_centerHiroY; }
		}

		public static float hintTime
		{
			get { return m_hintTime; }
		}
	}
	
	// Pieces data
	public class DragablePieceData
	{
		public int order;
		public float x;
		public float y;
		
		public DragablePieceData(int order, float x, float y)
		{
			this.order = order;
			this.x = x;
			this.y = y;
		}
	}
}
