/*
 * Loads boss tuning values once from a list of Hashtable rows and keeps the results in a static
 * list. Each row names a property under key "e" and holds one value per boss under keys "i1" and
 * "i2". ReadData builds one BossData per key by scanning every row, scaling distances by
 * factorDistance and turning seconds into milliseconds. The hazard data is looked up by name in
 * the given DataHazard list. ReadData must run before dataList is read, because the list is null
 * until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.enemies
{
	public class BossData
	{
		private const int TOTAL_BOSS = 1;
		private const string TAG_PROPERTY = "e";
		/// <summary>
		/// Column key of the boss being read. ReadData rewrites it to "i1" and then "i2", and it
		/// keeps the last value afterwards.
		/// </summary>
		private static string TAG_VALUE = "i1";
		private DataHazard m_genericData;
		private Rect m_collisionTargetCenter;
		private Rect m_collisionTargetLeft;
		private Rect m_collisionTargetRight;
		private float m_initRotationSpeed;
		private float m_initSeparation;
		private float m_distToPlayer;
		private float m_displacementHorizontal;
		private float m_dualChargeTime;
		private float m_dualShootTime;
		private float m_nextShootTime;
		private int m_countWeakTargets;
		private int m_countWrongTargets;
		private float m_factorDamageWrongTarget;
		private float m_intervalTarget;
		private float m_beamSpeed;
		private float m_beamLeftPause;
		private float m_beamRightPause;
		private float m_beamEndPause;
		private int m_shootersMin, m_shootersMax;
		private int m_shooters2Min, m_shooters2Max;
		private int m_hazardsMin, m_hazardsMax;
		private float m_factorHealthWarning;
		/// <summary>
		/// Stays null until ReadData first runs. Once it is non-null, later ReadData calls return
		/// at once without rereading.
		/// </summary>
		private static List<BossData> m_dataList = null;

		//--------------

		public static void ReadData(ArrayList data, List<DataHazard> dataHazards, float factorDistance)
		{
			if (m_dataList != null)
				return;

			m_dataList = new List<BossData>();

			BossData bossData = null;

			string genType = "";

			// Makes one full pass over all rows per boss column. Pass 1 reads values under "i1"
			// and pass 2 under "i2", so the list ends with two entries in that order.
			for (int i = 1; i <= 2; i++)
			{
				TAG_VALUE = "i" + i;

				bossData = new BossData();

				for (int k = 0; k < data.Count; k++)
				{
					Hashtable table = data[k] as Hashtable;
					// Rows whose "e" value matches no case are skipped. A field whose row is
					// absent keeps its default of zero or null.
					string prop = (string)table[TAG_PROPERTY];

					switch (prop)
					{
						case "genericData":
								genType = (string)table[TAG_VALUE];
							// Searches from the end, so if several hazards share the name, the
							// last one in the list wins. With no match, m_genericData stays null.
							for (int j = dataHazards.Count - 1; j >= 0; j--)
							{
								if (dataHazards[j].name == genType)
								{
									bossData.m_genericData = dataHazards[j];
									break;
								}
							}
							break;

						case "collC":
								bossData.m_collisionTargetCenter = ParseCollision((string)table[TAG_VALUE], factorDistance);
							break;
				
						case "collL":
								bossData.m_collisionTargetLeft = ParseCollision((string)table[TAG_VALUE], factorDistance);
							break;
				
						case "collR":
								bossData.m_collisionTargetRight = ParseCollision((string)table[TAG_VALUE], factorDistance);
							break;
				
						case "initRotationSpeed":
								bossData.m_initRotationSpeed = System.Convert.ToSingle(table[TAG_VALUE]);
							break;
				
						case "initSeparation":
								// Distances are scaled into world units by factorDistance; for
								// example, 2 with a factor of 50 becomes 100.
								bossData.m_initSeparation = System.Convert.ToSingle(table[TAG_VALUE]) * factorDistance;
							break;
				
						case "distToPlayer":
								bossData.m_distToPlayer = System.Convert.ToSingle(table[TAG_VALUE]) * factorDistance;
							break;
				
						case "movementH":
								bossData.m_displacementHorizontal = System.Convert.ToSingle(table[TAG_VALUE]) * factorDistance;
							break;
				
						case "dualChargeTime":
								// Times are read in seconds and stored in milliseconds, so 1.5
								// becomes 1500. The other time fields below do the same.
								bossData.m_dualChargeTime = System.Convert.ToSingle(table[TAG_VALUE]) * 1000f;
							break;
				
						case "dualShootTime":
								bossData.m_dualShootTime = System.Convert.ToSingle(table[TAG_VALUE]) * 1000f;
							break;
				
						case "nextShootTime":
								bossData.m_nextShootTime = System.Convert.ToSingle(table[TAG_VALUE]) * 1000f;
							break;
				
						case "countWeakTargets":
								// Target counts are plain integers and are not scaled.
								bossData.m_countWeakTargets = System.Convert.ToInt32(table[TAG_VALUE]);
							break;
				
						case "countWrongTargets":
								bossData.m_countWrongTargets = System.Convert.ToInt32(table[TAG_VALUE]);
							break;
				
						case "fDamageWrongTarget":
								bossData.m_factorDamageWrongTarget = System.Convert.ToSingle(table[TAG_VALUE]);
							break;
				
						case "intervalTarget":
								bossData.m_intervalTarget = System.Convert.ToSingle(table[TAG_VALUE]) * 1000f;
							break;
				
						case "beamSpeed":
								// Scaled by distance and by 0.001, which matches the millisecond
								// times stored here. For example, 300 with a factor of 2 gives 300
								// * 2 * 0.001 = 0.6.
								bossData.m_beamSpeed = System.Convert.ToSingle(table[TAG_VALUE]) * factorDistance * 0.001f;
							break;
				
						case "beamLeftPause":
								bossData.m_beamLeftPause = System.Convert.ToSingle(table[TAG_VALUE]) * 1000f;
							break;
				
						case "beamRightPause":
								bossData.m_beamRightPause = System.Convert.ToSingle(table[TAG_VALUE]) * 1000f;
							break;
				
						case "beamEndPause":
								bossData.m_beamEndPause = System.Convert.ToSingle(table[TAG_VALUE]) * 1000f;
							break;
				
						case "generateShooters":
								// The value is either "min;max" or a single number used for both;
								// see ParseMinMax.
								ParseMinMax(ref bossData.m_shootersMin, ref bossData.m_shootersMax, (string)table[TAG_VALUE]);
							break;
				
						case "generateShooters2":
								ParseMinMax(ref bossData.m_shooters2Min, ref bossData.m_shooters2Max, (string)table[TAG_VALUE]);
							break;
				
						case "generateHazards":
								ParseMinMax(ref bossData.m_hazardsMin, ref bossData.m_hazardsMax, (string)table[TAG_VALUE]);
							break;
				
						case "factorHealthWarning":
								bossData.m_factorHealthWarning = System.Convert.ToSingle(table[TAG_VALUE]);
							break;
					}
				}

				m_dataList.Add(bossData);
			}
		}

		public static List<BossData> dataList
		{
			get { return m_dataList; }
		}

		//--------------

		protected BossData()
		{
		}

		/// <summary>
		/// Null when ReadData found no hazard with the named type.
		/// </summary>
		public DataHazard		hazardData { get { return m_genericData; } }

		/// <value>The collision target center.</value>
		public Rect				collisionTargetCenter { get { return m_collisionTargetCenter; } }
		public Rect				collisionTargetLeft { get { return m_collisionTargetLeft; } }
		public Rect				collisionTargetRight { get { return m_collisionTargetRight; } }

		public float			initRotationSpeed { get { return m_initRotationSpeed; } }
		public float			initSeparation { get { return m_initSeparation; } }

		/// <summary>
		/// Returns the "distToPlayer" value, already scaled by factorDistance.
		/// </summary>
		public float			distanceAttack { get { return m_distToPlayer; } }
		public float			displacementHorizontal { get { return m_displacementHorizontal; } }

		/// <summary>
		/// Charge time for the Boss straight rays (in milliseconds).
		/// </summary>
		/// <value>The dual charge time.</value>
		public float			dualChargeTime { get { return m_dualChargeTime; } }

		/// <summary>
		/// Shoot time for the Boss straight rays (in milliseconds).
		/// </summary>
		/// <value>The dual shoot time.</value>
		public float			dualShootTime { get { return m_dualShootTime; } }
		/// <summary>
		/// Delay between boss shots, in milliseconds.
		/// </summary>
		public float			nextShootTime { get { return m_nextShootTime; } }
		public int				countWeakTargets { get { return m_countWeakTargets; } }
		public int				countWrongTargets { get { return m_countWrongTargets; } }

		/// <summary>
		/// Factor que determina la cantidad de daño que hacen a la salud del jugador 
		/// los objetivos en posiciones incorrectas.
		/// </summary>
		/// <value>The factor damage wrong target.</value>
		public float			factorDamageWrongTarget { get { return m_factorDamageWrongTarget; } }

		/// <summary>
		/// Tiempo de espera entre los disparos del rayo cuando ataca a los objetivos por orden de color.
		/// </summary>
		/// <value>The interval target.</value>
		public float			intervalTarget { get { return m_intervalTarget; } }

		/// <summary>
		/// Distance per millisecond, already scaled by factorDistance.
		/// </summary>
		public float			beamSpeed { get { return m_beamSpeed; } }
		/// <summary>
		/// Pauses of the beam sweep, all in milliseconds.
		/// </summary>
		public float			beamLeftPause { get { return m_beamLeftPause; } }
		public float			beamRightPause { get { return m_beamRightPause; } }
		public float			beamEndPause { get { return m_beamEndPause; } }

		/// <summary>
		/// Min and max pairs filled by ParseMinMax. When only one number was given, min and max are
		/// equal.
		/// </summary>
		public int				generateShootersMin { get { return m_shootersMin; } }
		public int				generateShootersMax { get { return m_shootersMax; } }

		public int				generateShooters2Min { get { return m_shooters2Min; } }
		public int				generateShooters2Max { get { return m_shooters2Max; } }

		public int				generateHazardsMin { get { return m_hazardsMin; } }
		public int				generateHazardsMax { get { return m_hazardsMax; } }

		public float			factorHealthWarning { get { return m_factorHealthWarning; } }

		//--------------

		static Rect ParseCollision(string format, float factorDistance)
		{
			// Reads "width;depth" into a Rect at the origin, scaled by factorDistance; "2;3" with
			// a factor of 10 gives a size of 20 by 30. With fewer than two parts, the Rect stays
			// all zero.
			Rect result = new Rect();
			string[] array = format.Split(';');

			// Parsing uses the invariant culture, so decimal values must use a dot.
			if (array.Length >= 2)
				result.Set(0, 0, System.Convert.ToSingle(array[0], System.Globalization.CultureInfo.InvariantCulture) * factorDistance, System.Convert.ToSingle(array[1], System.Globalization.CultureInfo.InvariantCulture) * factorDistance);

			return result;
		}

		static void ParseMinMax(ref int dstMin, ref int dstMax, string format, float factorDistance = 1)
		{
			// Values are parsed as floats, scaled, then truncated toward zero by the int cast, so
			// "2.7;5" gives min 2 and max 5, and "3" sets both to 3. An empty string still splits
			// into one empty part, which fails to parse.
			string[] array = format.Split(';');

			if (array.Length > 0)
			{
				dstMin = (int)(System.Convert.ToSingle(array[0], System.Globalization.CultureInfo.InvariantCulture) * factorDistance);

				if (array.Length > 1)
					dstMax = (int)(System.Convert.ToSingle(array[1], System.Globalization.CultureInfo.InvariantCulture) * factorDistance);
				else dstMax = dstMin;
			}
		}
	}
}
