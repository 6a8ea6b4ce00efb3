/*
 * Streams rows of items, obstacles and enemies ahead of the camera for an endless run across four
 * fixed columns. The constructor lays the columns out around the camera and keeps the player at
 * half speed until StartCreation sets full speed and arms generation. Each Update builds a whole
 * zone of rows when the camera's far view reaches the next pending row Z. It then turns at most
 * one stored row, the nearest one, into game actors once it comes into view. Between zones,
 * section speeds and spawn weights are scaled toward their limits. Pausing shifts all pending rows
 * by the distance the camera moved, and column locks keyed by enemy id stop seeds in that column
 * from spawning.
 */
using System.Collections.Generic;
using System.Linq;
using Game.enemies;
using Obnotia.Core;
using Obnotia.Utils;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Holds the generator's layout, zone data and pending rows; one instance is driven by its
	/// owner through StartCreation, Update, SetPaused and Free.
	/// </summary>
	public class ObjectsGenerator
	{
		/// <summary>
		/// Width in world units spanned by the four columns; static, and overwritten from settings
		/// by every constructor call.
		/// </summary>
		public static float PAGE_WIDTH = 800f;

		/// <summary>
		/// Distance between neighbouring column centres; recomputed in the constructor once
		/// PAGE_WIDTH is replaced.
		/// </summary>
		public static float OFFSET_COLUMN = ObjectsGenerator.PAGE_WIDTH / PAGE_COLUMNS;

		/// <summary>
		/// X of column 0's centre; column n sits at INIT_COLUMN + OFFSET_COLUMN * n.
		/// </summary>
		public static float INIT_COLUMN = 0f;

		/// <summary>
		/// Z length of one generated zone, taken from settings in the constructor.
		/// </summary>
		public static float ZONE_SIZE = 10000f;

		public const int PAGE_COLUMNS = 4;

		public const float HALF_PAGE_COLUMNS = 2f;

		/// <summary>
		/// ST_INIT lasts until StartCreation; ST_PROGRESS is the only state in which Update
		/// generates or spawns. ST_PAUSED is entered and left through SetPaused, and ST_END is set
		/// by CancelGeneration and never left.
		/// </summary>
		private const int ST_INIT = 0;

		private const int ST_PROGRESS = 1;

		private const int ST_PAUSED = 2;

		private const int ST_END = 3;

		/// <summary>
		/// Row slot categories for the weighted draw; their order fixes the order of the cumulative
		/// thresholds in GenerateRowObjects.
		/// </summary>
		private const int OBJ_ITEM = 0;

		private const int OBJ_HAZARD = 1;

		private const int OBJ_EMPTY = 2;

		private const int TOTAL_OBJECTS = 3;

		private DataZoneEndless m_dataZone;

		private DataZoneFormat m_dataZoneFormat;

		private int m_state;

		/// <summary>
		/// World Z of the next row to place. It grows by endlessObjectsDispersion per row and is
		/// compared with the camera's far view to decide when to build a zone.
		/// </summary>
		private float m_nextRowZ;

		private Camera m_camera;

		private DataSection m_currentSection;

		/// <summary>
		/// One slot per column (four), reused for every row and cleared at its start.
		/// </summary>
		private List<SeedGameActor> m_rowBuffer;

		private GameDemo m_game;

		private LevelEndless m_levelRef;

		private int m_countZones;

		/// <summary>
		/// Working copy of the format data; its lane and star weights are scaled once per zone
		/// after the first.
		/// </summary>
		private DataZoneFormat m_currentFormat;

		/// <summary>
		/// Camera Z captured on pause, used on resume to shift pending rows.
		/// </summary>
		private float m_cameraZBeforePaused;

		/// <summary>
		/// Bit mask from Stats; bit n set allows star item n and bonus id n.
		/// </summary>
		private int m_powerupsUnlocked;

		/// <summary>
		/// Only one enemy at a time holds the blocking follow-player behaviour. This flag and the
		/// holder's id are cleared only by CheckToUnlockColumn with that id.
		/// </summary>
		private bool m_isFollowPlayerBlocked;

		private int m_idFollowPlayerBlocker;

		/// <summary>
		/// Seeds created in the current zone, grouped by data id; rebuilt by CreateZone.
		/// </summary>
		private List<List<SeedItem>> m_itemsSection;

		private List<List<SeedEnemy>> m_hazardsSection;

		/// <summary>
		/// Rows awaiting spawn, lowest Z first; each inner list holds only the non-null seeds of
		/// one row and is never empty.
		/// </summary>
		private List<List<SeedGameActor>> m_seedContainer;

		/// <summary>
		/// Column of the current coin or star lane; -1 until the first item of a zone.
		/// </summary>
		private int m_indexCoin;

		private int m_uniqueEnemyId;

		private bool m_isExtendedActionEnemyEnabled;

		/// <summary>
		/// Remaining queued items per format index, four entries; only the coin entry is consumed
		/// at the start of each row.
		/// </summary>
		private List<int> m_queueFormat;

		/// <summary>
		/// Enemy unique id mapped to a column; seeds reaching spawn in any locked column are freed
		/// without being spawned.
		/// </summary>
		private Dictionary<int, int> m_lockColumns;

		/// <summary>
		/// Needs a camera tagged MainCamera and a player that is a PlayerEndless; also resets the
		/// static layout values from global settings.
		/// </summary>
		public ObjectsGenerator(GameDemo game, LevelEndless level, DataZoneEndless dtZone, DataZoneFormat dtZoneFormat)
		{
			this.m_dataZone = dtZone;
			this.m_dataZoneFormat = dtZoneFormat;
			this.m_game = game;
			this.m_levelRef = level;
			this.m_uniqueEnemyId = 0;
			this.m_isExtendedActionEnemyEnabled = false;
			ObjectsGenerator.ZONE_SIZE = (float)GameDemo.settings.endlessZoneSize;
			ObjectsGenerator.PAGE_WIDTH = GameDemo.settings.endlessZoneWidth;
			ObjectsGenerator.OFFSET_COLUMN = ObjectsGenerator.PAGE_WIDTH / PAGE_COLUMNS;
			this.m_nextRowZ = 0f;
			this.m_countZones = 0;
			this.m_isFollowPlayerBlocked = false;
			this.m_idFollowPlayerBlocker = -1;
			this.m_currentSection = null;
			this.m_currentFormat = null;
			this.m_itemsSection = null;
			this.m_hazardsSection = null;
			this.m_seedContainer = new List<List<SeedGameActor>>();
			this.m_rowBuffer = new List<SeedGameActor>();
			// Four null slots, one per column.
			for (int i = 3; i >= 0; i--)
			{
				this.m_rowBuffer.Add(null);
			}
			this.m_queueFormat = new List<int>();
			for (int j = 3; j >= 0; j--)
			{
				this.m_queueFormat.Add(0);
			}
			this.m_lockColumns = new Dictionary<int, int>();
			this.m_camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
			// With width 800 and offset 200, this gives camera X + (200 - 800) * 0.5 = camera X -
			// 300, so the columns sit at -300, -100, 100 and 300 relative to the camera.
			ObjectsGenerator.INIT_COLUMN = this.m_camera.transform.position.x + (ObjectsGenerator.OFFSET_COLUMN - ObjectsGenerator.PAGE_WIDTH) * 0.5f;
			(this.m_levelRef.player as PlayerEndless).SetLimitMovement(ObjectsGenerator.INIT_COLUMN - 0.8f * GameDemo.settings.bonusFactorDistance, this.m_camera.transform.position.x + (ObjectsGenerator.PAGE_WIDTH - ObjectsGenerator.OFFSET_COLUMN) * 0.5f + 0.8f * GameDemo.settings.bonusFactorDistance);
			// Cloned so that per-zone scaling leaves the zone data itself unchanged.
			this.m_currentSection = this.m_dataZone.sectionInit.clone();
			this.m_currentFormat = this.m_dataZoneFormat.clone();
			// Half speed holds until StartCreation copies the full section speeds.
			this.m_levelRef.player.speedX = this.m_currentSection.speedX * 0.5f;
			this.m_levelRef.player.speedZ = this.m_currentSection.speedZ * 0.5f;
			this.m_powerupsUnlocked = Stats.instance.GetRegister(Stats.REG_OBJECTIVES_UNLOCKED);
			this.m_state = ST_INIT;
		}

		/// <summary>
		/// Acts only once, from ST_INIT. Placing the first row at the edge of the far view makes
		/// the very next Update build a zone.
		/// </summary>
		public void StartCreation()
		{
			if (this.m_state != ST_INIT)
			{
				return;
			}
			this.m_levelRef.player.speedX = this.m_currentSection.speedX;
			this.m_levelRef.player.speedZ = this.m_currentSection.speedZ;
			this.m_nextRowZ = this.m_camera.transform.position.z + GameDemo.settings.cameraFarView;
			this.m_state = ST_PROGRESS;
		}

		public int GetCountZonesCreated()
		{
			return this.m_countZones;
		}

		/// <summary>
		/// True once the far view reaches the end of the content built so far, so a zone is always
		/// built ahead of what the camera can see.
		/// </summary>
		public bool IsCreationZoneEnabled()
		{
			return this.m_state == ST_PROGRESS && this.m_camera.transform.position.z + GameDemo.settings.cameraFarView >= this.m_nextRowZ;
		}

		/// <summary>
		/// Pausing is accepted only from ST_PROGRESS and resuming only from ST_PAUSED; any other
		/// call logs a warning and returns without a change.
		/// </summary>
		public void SetPaused(bool pause)
		{
			SApplication.Warn("ObjectsGenerator::SetPaused() - " + pause);
			if (pause)
			{
				if (this.m_state == ST_PAUSED || this.m_state != ST_PROGRESS)
				{
					SApplication.Warn("return 1");
					return;
				}
			}
			else if (!pause && this.m_state != ST_PAUSED)
			{
				SApplication.Warn("return 2");
				return;
			}
			if (pause)
			{
				if (this.m_state != ST_PROGRESS)
				{
					SApplication.Warn("return 3");
					return;
				}
				SApplication.Warn("ST_PAUSED");
				this.m_state = ST_PAUSED;
				this.m_cameraZBeforePaused = this.m_camera.transform.position.z;
			}
			else
			{
				// Example: paused at Z 1000 and resumed at 1300, a row waiting at 2500 moves to
				// 2800, so content keeps the same distance ahead of the camera.
				float deltaZ = this.m_camera.transform.position.z - this.m_cameraZBeforePaused;
				this.m_nextRowZ += deltaZ;
				for (int i = this.m_seedContainer.Count - 1; i >= 0; i--)
				{
					for (int j = this.m_seedContainer[i].Count - 1; j >= 0; j--)
					{
						Vector3 position = this.m_seedContainer[i][j].position;
						this.m_seedContainer[i][j].SetPosition(position.x, position.y, position.z + deltaZ);
					}
				}
				SApplication.Warn("ST_PROGRESS");
				this.m_state = ST_PROGRESS;
			}
		}

		/// <summary>
		/// After this, Update and StartCreation do nothing; pending seeds stay until Free.
		/// </summary>
		public void CancelGeneration()
		{
			this.m_state = ST_END;
		}

		/// <summary>
		/// The first lock for an id wins; repeated calls with the same id keep the original column.
		/// </summary>
		public void CheckToLockColumn(int idLock, int column)
		{
			if (!this.m_lockColumns.ContainsKey(idLock))
			{
				this.m_lockColumns.Add(idLock, column);
			}
		}

		/// <summary>
		/// Also frees the follow-player block when this id holds it; unknown ids are ignored.
		/// </summary>
		public void CheckToUnlockColumn(int idLock)
		{
			if (this.m_lockColumns.ContainsKey(idLock))
			{
				this.m_lockColumns.Remove(idLock);
			}
			if (this.m_isFollowPlayerBlocked && this.m_idFollowPlayerBlocker == idLock)
			{
				this.m_isFollowPlayerBlocked = false;
				this.m_idFollowPlayerBlocker = -1;
			}
		}

		/// <summary>
		/// Builds rows from the caller's section at the current nextRowZ, with no scaling and
		/// without counting the zone.
		/// </summary>
		public void CreateCustomZone(DataSection dataSection, int length)
		{
			this.CreateZone(dataSection, length);
		}

		/// <summary>
		/// The first zone uses the initial section unchanged; every later one first scales each
		/// value through UpdateSectionProperty.
		/// </summary>
		private void CreateNextZone()
		{
			if (this.m_countZones > 0)
			{
				// Speeds are copied to the player straight away, so the player speeds up as soon
				// as the zone is built, before its rows come into view.
				this.m_currentSection.speedX = this.UpdateSectionProperty(this.m_currentSection.speedX, this.m_dataZone.sectionFactor.speedX, this.m_dataZone.sectionLimit.speedX);
				this.m_levelRef.player.speedX = this.m_currentSection.speedX;
				this.m_currentSection.speedZ = this.UpdateSectionProperty(this.m_currentSection.speedZ, this.m_dataZone.sectionFactor.speedZ, this.m_dataZone.sectionLimit.speedZ);
				this.m_levelRef.player.speedZ = this.m_currentSection.speedZ;
				this.m_currentSection.probItems = this.UpdateSectionProperty(this.m_currentSection.probItems, this.m_dataZone.sectionFactor.probItems, this.m_dataZone.sectionLimit.probItems);
				this.m_currentSection.probHazards = this.UpdateSectionProperty(this.m_currentSection.probHazards, this.m_dataZone.sectionFactor.probHazards, this.m_dataZone.sectionLimit.probHazards);
				this.m_currentSection.probEmpty = this.UpdateSectionProperty(this.m_currentSection.probEmpty, this.m_dataZone.sectionFactor.probEmpty, this.m_dataZone.sectionLimit.probEmpty);
				for (int i = 0; i < this.m_currentSection.chanceItems.Count; i++)
				{
					// Keys are read by index on each pass, so writing a value back does not break
					// iteration. sectionFactor and sectionLimit must contain every key found here.
					KeyValuePair<int, float> keyValuePair = this.m_currentSection.chanceItems.ElementAt(i);
					this.m_currentSection.chanceItems[keyValuePair.Key] = this.UpdateSectionProperty(keyValuePair.Value, this.m_dataZone.sectionFactor.chanceItems[keyValuePair.Key], this.m_dataZone.sectionLimit.chanceItems[keyValuePair.Key]);
				}
				for (int j = 0; j < this.m_currentSection.chanceHazards.Count; j++)
				{
					KeyValuePair<int, float> keyValuePair = this.m_currentSection.chanceHazards.ElementAt(j);
					this.m_currentSection.chanceHazards[keyValuePair.Key] = this.UpdateSectionProperty(keyValuePair.Value, this.m_dataZone.sectionFactor.chanceHazards[keyValuePair.Key], this.m_dataZone.sectionLimit.chanceHazards[keyValuePair.Key]);
				}
				for (int k = 0; k < DataZoneFormat.TOTAL_INDEX; k++)
				{
					// These weights have no limit and are truncated to int each zone: 10 with
					// factor 0.9 becomes 9, then 8 (from 8.1), then 7 (from 7.2).
					this.m_currentFormat.dtObjectsFormat[k].same_lane = (int)this.UpdateSectionProperty((float)this.m_currentFormat.dtObjectsFormat[k].same_lane, this.m_currentFormat.dtObjectsFormat[k].same_lane_factor, -1f);
					this.m_currentFormat.dtObjectsFormat[k].one_lane = (int)this.UpdateSectionProperty((float)this.m_currentFormat.dtObjectsFormat[k].one_lane, this.m_currentFormat.dtObjectsFormat[k].one_lane_factor, -1f);
					this.m_currentFormat.dtObjectsFormat[k].two_lane = (int)this.UpdateSectionProperty((float)this.m_currentFormat.dtObjectsFormat[k].two_lane, this.m_currentFormat.dtObjectsFormat[k].two_lane_factor, -1f);
					this.m_currentFormat.dtObjectsFormat[k].star = (int)this.UpdateSectionProperty((float)this.m_currentFormat.dtObjectsFormat[k].star, this.m_currentFormat.dtObjectsFormat[k].star_factor, -1f);
				}
			}
			// Zone length is truncated to int from ZONE_SIZE.
			this.CreateZone(this.m_currentSection, (int)ObjectsGenerator.ZONE_SIZE);
			this.m_countZones++;
		}

		/// <summary>
		/// Resets the per-zone lists, the coin lane and the queues, then adds rows until nextRowZ
		/// has moved past length.
		/// </summary>
		private void CreateZone(DataSection dataSection, int length)
		{
			this.m_itemsSection = new List<List<SeedItem>>();
			int i;
			for (i = 0; i < DataItem.TOTAL_ITEMS; i++)
			{
				this.m_itemsSection.Add(new List<SeedItem>());
			}
			this.m_hazardsSection = new List<List<SeedEnemy>>();
			int j;
			for (j = 0; j < DataHazard.TOTAL_HAZARDS; j++)
			{
				this.m_hazardsSection.Add(new List<SeedEnemy>());
			}
			this.m_indexCoin = -1;
			for (int k = this.m_queueFormat.Count - 1; k >= 0; k--)
			{
				this.m_queueFormat[k] = 0;
			}
			float startZ = this.m_nextRowZ;
			// Because the test is <=, a length of 10000 with a dispersion of 500 gives 21 rows, at
			// start through start + 10000, leaving nextRowZ at start + 10500.
			while (this.m_nextRowZ - startZ <= (float)length)
			{
				this.GenerateRowObjects(dataSection);
			}
		}

		/// <summary>
		/// Fills the four slots of one row at m_nextRowZ, positions the non-null ones and stores
		/// them as a pending row, then advances m_nextRowZ.
		/// </summary>
		private void GenerateRowObjects(DataSection dataSection)
		{
			int roll = 0;
			int objectType = OBJ_EMPTY;
			int hazardCount = 0;
			int enemyCount = 0;
			int itemCount = 0;
			SeedEnemy seedEnemy = null;
			SeedItem seedItem = null;
			for (int i = this.m_rowBuffer.Count - 1; i >= 0; i--)
			{
				this.m_rowBuffer[i] = null;
			}
			int queuedCount = 0;
			// Only the coin index produces a seed here, so at most one queued coin per row, parked
			// in column 0 and moved into the lane column after the draw.
			for (int j = this.m_queueFormat.Count - 1; j >= 0; j--)
			{
				if (this.m_queueFormat[j] != 0 && queuedCount < this.m_rowBuffer.Count && j == DataZoneFormat.INDEX_COINS)
				{
					seedItem = this.CreateCoin(0f, 0f, dataSection);
					if (seedItem != null)
					{
						this.m_rowBuffer[queuedCount] = seedItem;
						this.m_itemsSection[seedItem.data.id].Add(seedItem);
						itemCount++;
						queuedCount++;
						this.m_queueFormat[j]--;
					}
				}
			}
			// Cumulative int weights: item 30, hazard 50 and empty 20 give [30, 80, 100], so a
			// roll of 1-30 picks an item, 31-80 a hazard and 81-100 an empty slot.
			List<int> thresholds = new List<int>();
			int totalProb = 0;
			for (int type = 0; type < TOTAL_OBJECTS; type++)
			{
				switch (type)
				{
				case OBJ_ITEM:
					totalProb += (int)dataSection.probItems;
					break;
				case OBJ_HAZARD:
					totalProb += (int)dataSection.probHazards;
					break;
				case OBJ_EMPTY:
					totalProb += (int)dataSection.probEmpty;
					break;
				}
				thresholds.Add(totalProb);
			}
			// Columns are drawn left to right; any slot already filled, such as by a lane swap, is
			// skipped.
			for (int column = queuedCount; column < this.m_rowBuffer.Count; column++)
			{
				if (this.m_rowBuffer[column] == null && totalProb > 0)
				{
					objectType = OBJ_EMPTY;
					roll = SCommon.GetRandom(1, thresholds[thresholds.Count - 1] + 1);
					for (int type = 0; type < thresholds.Count; type++)
					{
						// The first threshold reached decides, with no redraw. A hazard is refused
						// once the row has an enemy or three obstacles, and an item is refused
						// once the row has one, so a refused pick leaves the slot empty.
						if (thresholds[type] >= roll)
						{
							if (type != OBJ_HAZARD || enemyCount <= 0)
							{
								if (type != OBJ_HAZARD || hazardCount < this.m_rowBuffer.Count - 1)
								{
									if (type != OBJ_ITEM || itemCount <= 0)
									{
										objectType = type;
										break;
									}
								}
							}
							break;
						}
					}
					switch (objectType)
					{
					case OBJ_ITEM:
						seedItem = this.CreateItem(0f, 0f, objectType, dataSection);
						if (seedItem != null)
						{
							int id = seedItem.data.id;
							// A star item whose bit in the unlocked mask is clear is discarded,
							// and its column stays empty.
							if (id >= DataItem.ITEM_STAR1 && id <= DataItem.ITEM_STAR4 && (this.m_powerupsUnlocked & 1 << id) <= 0)
							{
								seedItem.Free();
								seedItem = null;
							}
						}
						if (seedItem != null)
						{
							itemCount++;
							// The zone's first item fixes the lane at its own column; later items
							// move the lane by the offset from GetOffsetLane and swap into that
							// column.
							if (this.m_indexCoin == -1)
							{
								this.m_indexCoin = column;
								this.m_rowBuffer[column] = seedItem;
							}
							else
							{
								int offset = 0;
								if (seedItem.data.id == DataItem.ITEM_COIN)
								{
									offset = this.GetOffsetLane(this.m_currentFormat.dtObjectsFormat[DataZoneFormat.INDEX_COINS]);
								}
								else
								{
									offset = this.GetOffsetLane(this.m_currentFormat.dtObjectsFormat[DataZoneFormat.INDEX_STARS]);
								}
								if (offset != 0)
								{
									// A move that would leave columns 0-3 goes the other way
									// instead: lane 3 with +1 becomes 2, and lane 1 with -2
									// becomes 3.
									int newIndex = this.m_indexCoin + offset;
									if (newIndex >= 0 && newIndex < PAGE_COLUMNS)
									{
										this.m_indexCoin = newIndex;
									}
									else
									{
										this.m_indexCoin -= offset;
									}
								}
								if (this.m_indexCoin == column)
								{
									this.m_rowBuffer[column] = seedItem;
								}
								else
								{
									SeedGameActor swapped = this.m_rowBuffer[this.m_indexCoin];
									this.m_rowBuffer[this.m_indexCoin] = seedItem;
									this.m_rowBuffer[column] = swapped;
								}
							}
							// Items start a run of follow-up items in later rows, with a length
							// drawn from the format's queue_min and queue_max + 1.
							int queueLength = 0;
							if (seedItem.data.id == DataItem.ITEM_COIN)
							{
								queueLength = SCommon.GetRandom(this.m_currentFormat.dtObjectsFormat[DataZoneFormat.INDEX_COINS].queue_min, this.m_currentFormat.dtObjectsFormat[DataZoneFormat.INDEX_COINS].queue_max + 1);
								this.m_queueFormat[DataZoneFormat.INDEX_COINS] = queueLength;
							}
							else
							{
								queueLength = SCommon.GetRandom(this.m_currentFormat.dtObjectsFormat[DataZoneFormat.INDEX_STARS].queue_min, this.m_currentFormat.dtObjectsFormat[DataZoneFormat.INDEX_STARS].queue_max + 1);
								this.m_queueFormat[DataZoneFormat.INDEX_STARS] = queueLength;
							}
							this.m_itemsSection[seedItem.data.id].Add(seedItem);
						}
						break;
					case OBJ_HAZARD:
						seedEnemy = this.CreateHazard(0f, 0f, dataSection, hazardCount);
						if (seedEnemy != null)
						{
							// Enemies and obstacles roll 0-100 against the format's star value for
							// a bonus; enemyCount and hazardCount feed the limits above.
							bool hasBonus = false;
							roll = SCommon.GetRandom(0, 101);
							if (seedEnemy.IsType(GameDemo.TYPE_OBJ_ENEMY))
							{
								hasBonus = (roll <= this.m_currentFormat.dtObjectsFormat[DataZoneFormat.INDEX_ENEMIES].star);
								enemyCount++;
							}
							else if (seedEnemy.IsType(GameDemo.TYPE_OBJ_OBSTACLE))
							{
								hasBonus = (roll <= this.m_currentFormat.dtObjectsFormat[DataZoneFormat.INDEX_HAZARDS].star);
								hazardCount++;
							}
							// The bonus id is roll + 1, attached only if that bit is set in the
							// unlocked mask.
							if (hasBonus)
							{
								roll = SCommon.GetRandom(0, 4);
								if ((this.m_powerupsUnlocked & 1 << roll + 1) > 0)
								{
									seedEnemy.SetItemBonus(1 + roll);
								}
							}
							this.m_hazardsSection[seedEnemy.data.id].Add(seedEnemy);
						}
						// A null from CreateHazard leaves the column empty.
						this.m_rowBuffer[column] = seedEnemy;
						break;
					}
				}
			}
			// Moves the parked queued coin from column 0 into the lane column kept from the
			// previous row, so a queue of 3 set at lane 2 puts a coin in column 2 for the next
			// three rows.
			if (queuedCount > 0 && queuedCount - 1 != this.m_indexCoin)
			{
				SeedGameActor swappedActor = this.m_rowBuffer[this.m_indexCoin];
				this.m_rowBuffer[this.m_indexCoin] = this.m_rowBuffer[queuedCount - 1];
				this.m_rowBuffer[queuedCount - 1] = swappedActor;
			}
			// An empty row is not stored, but Z still advances, so it leaves a gap.
			List<SeedGameActor> row = new List<SeedGameActor>();
			for (int column = 0; column < this.m_rowBuffer.Count; column++)
			{
				if (this.m_rowBuffer[column] != null)
				{
					this.m_rowBuffer[column].SetPosition(ObjectsGenerator.INIT_COLUMN + ObjectsGenerator.OFFSET_COLUMN * (float)column, this.m_levelRef.player.y, this.m_nextRowZ);
					this.m_rowBuffer[column].SetColumn(column);
					row.Add(this.m_rowBuffer[column]);
				}
			}
			if (row.Count > 0)
			{
				this.m_seedContainer.Add(row);
			}
			// Dispersion is the Z spacing between consecutive rows.
			this.m_nextRowZ += GameDemo.settings.endlessObjectsDispersion;
		}

		/// <summary>
		/// Weights are truncated after scaling. With same 5, one 3 and two 2, a roll of 1-5 returns
		/// 0, 6-8 returns ±1 and 9-10 returns ±2.
		/// </summary>
		private int GetOffsetLane(DataObjectFormat format)
		{
			int sameLane = (int)((float)format.same_lane * format.same_lane_factor);
			int oneLane = (int)((float)format.one_lane * format.one_lane_factor);
			int twoLane = (int)((float)format.two_lane * format.two_lane_factor);
			int roll = SCommon.GetRandom(1, sameLane + oneLane + twoLane + 1);
			if (roll <= sameLane)
			{
				return 0;
			}
			// Direction is +1 when the draw is 1 and -1 otherwise.
			int direction = (SCommon.GetRandom(1, 3) != 1) ? -1 : 1;
			if (roll <= sameLane + oneLane)
			{
				return direction;
			}
			return 2 * direction;
		}

		/// <summary>
		/// Weighted pick over chanceItems in dictionary enumeration order; returns null when the
		/// summed int weights are zero. Position is set later by GenerateRowObjects.
		/// </summary>
		private SeedItem CreateItem(float px, float pz, int type, DataSection data)
		{
			List<int> thresholds = new List<int>();
			List<int> keys = new List<int>();
			int total = 0;
			Dictionary<int, float> chances = null;
			if (type == OBJ_ITEM)
			{
				chances = data.chanceItems;
			}
			if (chances == null)
			{
				return null;
			}
			foreach (KeyValuePair<int, float> keyValuePair in chances)
			{
				thresholds.Add(total += (int)keyValuePair.Value);
				keys.Add(keyValuePair.Key);
			}
			if (total <= 0)
			{
				return null;
			}
			int selectedId = -1;
			int random = SCommon.GetRandom(1, total + 1);
			for (int i = 0; i < thresholds.Count; i++)
			{
				if (thresholds[i] >= random)
				{
					selectedId = keys[i];
					break;
				}
			}
			SeedItem result = null;
			if (selectedId >= 0)
			{
				result = new SeedItem(this.m_game, this.m_levelRef.player as PlayerEndless, px, this.m_levelRef.player.y, pz, GameDemo.settings.dataItems[selectedId]);
			}
			return result;
		}

		/// <summary>
		/// Always builds a coin from the settings data.
		/// </summary>
		private SeedItem CreateCoin(float px, float pz, DataSection data)
		{
			return new SeedItem(this.m_game, this.m_levelRef.player as PlayerEndless, px, this.m_levelRef.player.y, pz, GameDemo.settings.dataItems[DataItem.ITEM_COIN]);
		}

		/// <summary>
		/// Same weighted pick as CreateItem, limited to the star ids ITEM_STAR1 to ITEM_STAR4.
		/// </summary>
		private SeedItem CreateStar(float px, float pz, DataSection data)
		{
			List<int> thresholds = new List<int>();
			List<int> keys = new List<int>();
			int total = 0;
			foreach (KeyValuePair<int, float> keyValuePair in data.chanceItems)
			{
				if (keyValuePair.Key >= DataItem.ITEM_STAR1 && keyValuePair.Key <= DataItem.ITEM_STAR4)
				{
					thresholds.Add(total += (int)keyValuePair.Value);
					keys.Add(keyValuePair.Key);
				}
			}
			if (total <= 0)
			{
				return null;
			}
			int selectedId = -1;
			int random = SCommon.GetRandom(1, total + 1);
			for (int i = 0; i < thresholds.Count; i++)
			{
				if (thresholds[i] >= random)
				{
					selectedId = keys[i];
					break;
				}
			}
			SeedItem result = null;
			if (selectedId >= 0)
			{
				result = new SeedItem(this.m_game, this.m_levelRef.player as PlayerEndless, px, this.m_levelRef.player.y, pz, GameDemo.settings.dataItems[selectedId]);
			}
			return result;
		}

		/// <summary>
		/// Weighted pick over chanceHazards; the concrete seed type follows the picked data's
		/// typeHazard, and other types yield null.
		/// </summary>
		private SeedEnemy CreateHazard(float px, float pz, DataSection data, int countHazards)
		{
			List<int> thresholds = new List<int>();
			List<int> keys = new List<int>();
			int total = 0;
			foreach (KeyValuePair<int, float> keyValuePair in data.chanceHazards)
			{
				thresholds.Add(total += (int)keyValuePair.Value);
				keys.Add(keyValuePair.Key);
			}
			if (total <= 0)
			{
				return null;
			}
			int selectedId = -1;
			int random = SCommon.GetRandom(1, total + 1);
			for (int i = 0; i < thresholds.Count; i++)
			{
				if (thresholds[i] >= random)
				{
					// Shooters and metal2 are allowed only while countHazards is 0. Otherwise the
					// draw ends with no pick and the method returns null rather than drawing
					// again.
					if ((keys[i] == DataHazard.HAZARD_SHOOTER || keys[i] == DataHazard.HAZARD_SHOOTER2 || keys[i] == DataHazard.HAZARD_METAL2) && countHazards > 0)
					{
						break;
					}
					selectedId = keys[i];
					break;
				}
			}
			if (selectedId < 0)
			{
				return null;
			}
			SeedEnemy result = null;
			// TYPE_HAZARD builds a plain SeedEnemy and TYPE_ENEMY a SeedEnemyBot.
			switch (GameDemo.settings.dataHazards[selectedId].typeHazard)
			{
			case DataHazard.TYPE_HAZARD:
				result = new SeedEnemy(this.m_game, this.m_levelRef.player as PlayerEndless, px, this.m_levelRef.player.y, pz, GameDemo.settings.dataHazards[selectedId]);
				break;
			case DataHazard.TYPE_ENEMY:
				result = new SeedEnemyBot(this.m_game, this.m_levelRef.player as PlayerEndless, px, this.m_levelRef.player.y, pz, GameDemo.settings.dataHazards[selectedId]);
				break;
			}
			return result;
		}

		/// <summary>
		/// Runs just before an enemy spawns. A unique id is assigned only when follow-player
		/// properties are set, and that id later keys the column lock.
		/// </summary>
		private void SetEnemyActionProperties(SeedEnemyBot enemy)
		{
			int random = SCommon.GetRandom(0, 101);
			if (this.m_isExtendedActionEnemyEnabled)
			{
				// Extended mode: 75-100 adds a sweep from column 0 to column 3 and, if no block is
				// held, an untimed follow that takes the block. 50-74 gives only that blocking
				// follow, 25-49 a timed follow that takes no block, and below 25 nothing.
				if (random >= 75)
				{
					enemy.SetHorizontalMovement(ObjectsGenerator.INIT_COLUMN, ObjectsGenerator.INIT_COLUMN + ObjectsGenerator.OFFSET_COLUMN * 3f);
					if (!this.m_isFollowPlayerBlocked)
					{
						enemy.SetFollowPlayerProperties((float)SCommon.GetRandom(GameDemo.settings.enemyRelativeDistanceMin, GameDemo.settings.enemyRelativeDistanceMax), -1f);
						enemy.uniqueId = this.GetUniqueEnemyId();
						this.m_isFollowPlayerBlocked = true;
						this.m_idFollowPlayerBlocker = enemy.uniqueId;
						return;
					}
				}
				else if (random >= 50)
				{
					if (!this.m_isFollowPlayerBlocked)
					{
						enemy.SetFollowPlayerProperties((float)SCommon.GetRandom(GameDemo.settings.enemyRelativeDistanceMin, GameDemo.settings.enemyRelativeDistanceMax), -1f);
						enemy.uniqueId = this.GetUniqueEnemyId();
						this.m_isFollowPlayerBlocked = true;
						this.m_idFollowPlayerBlocker = enemy.uniqueId;
						return;
					}
				}
				else if (random >= 25 && !this.m_isFollowPlayerBlocked)
				{
					enemy.SetFollowPlayerProperties((float)SCommon.GetRandom(GameDemo.settings.enemyRelativeDistanceMin, GameDemo.settings.enemyRelativeDistanceMax), (float)SCommon.GetRandom(GameDemo.settings.enemyRelativeTimeMin, GameDemo.settings.enemyRelativeTimeMax));
					enemy.uniqueId = this.GetUniqueEnemyId();
					return;
				}
			}
			else
			{
				// The flag is updated here, so the enemy that crosses the distance still gets the
				// basic rule: a timed, non-blocking follow on a roll of 50 or more.
				this.m_isExtendedActionEnemyEnabled = ((PlayerEndless)this.m_levelRef.player).distanceTraveled >= GameDemo.settings.distanceEnemyExtendedActions;
				if (!this.m_isFollowPlayerBlocked && random >= 50)
				{
					enemy.SetFollowPlayerProperties((float)SCommon.GetRandom(GameDemo.settings.enemyRelativeDistanceMin, GameDemo.settings.enemyRelativeDistanceMax), (float)SCommon.GetRandom(GameDemo.settings.enemyRelativeTimeMin, GameDemo.settings.enemyRelativeTimeMax));
					enemy.uniqueId = this.GetUniqueEnemyId();
				}
			}
		}

		/// <summary>
		/// Only hazards whose data name is metal or metal2 are affected; on a roll of 50 or more
		/// they sweep between the centres of column 0 and column 3.
		/// </summary>
		private void SetHazardActionProperties(SeedEnemy hazard)
		{
			if (hazard.data.name == "metal" || hazard.data.name == "metal2")
			{
				int random = SCommon.GetRandom(0, 101);
				if (random >= 50)
				{
					hazard.SetHorizontalMovement(ObjectsGenerator.INIT_COLUMN, ObjectsGenerator.INIT_COLUMN + ObjectsGenerator.OFFSET_COLUMN * 3f);
				}
			}
		}

		/// <summary>
		/// Ids start at 1, so the -1 reset value of m_idFollowPlayerBlocker never matches a real
		/// enemy.
		/// </summary>
		private int GetUniqueEnemyId()
		{
			this.m_uniqueEnemyId++;
			return this.m_uniqueEnemyId;
		}

		/// <summary>
		/// A limit of -1 means unbounded; otherwise a factor above 1 caps at the limit and any
		/// other factor floors at it. Speed 10 with factor 1.1 and limit 12 gives 11, then 12 (from
		/// 12.1), then stays 12 through the equality check.
		/// </summary>
		private float UpdateSectionProperty(float current, float factor, float limit = -1f)
		{
			if (current == limit)
			{
				return current;
			}
			current *= factor;
			if (limit == -1f)
			{
				return current;
			}
			if (factor > 1f)
			{
				if (current > limit)
				{
					current = limit;
				}
			}
			else if (current < limit)
			{
				current = limit;
			}
			return current;
		}

		/// <summary>
		/// Each call builds at most one zone and spawns at most one row.
		/// </summary>
		public void Update(float dt)
		{
			if (this.m_state == ST_PROGRESS)
			{
				if (this.IsCreationZoneEnabled())
				{
					this.CreateNextZone();
				}
				// The row is released once its first seed comes within the far view; every seed in
				// a stored row shares one Z.
				if (this.m_seedContainer.Count > 0 && this.m_seedContainer[0][0].position.z <= this.m_camera.transform.position.z + GameDemo.settings.cameraFarView)
				{
					for (int i = this.m_seedContainer[0].Count - 1; i >= 0; i--)
					{
						// Seeds in a locked column are skipped and only freed.
						if (!this.m_lockColumns.ContainsValue(this.m_seedContainer[0][i].column))
						{
							if (this.m_seedContainer[0][i].IsType(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE))
							{
								if (this.m_seedContainer[0][i].IsType(GameDemo.TYPE_OBJ_ENEMY))
								{
									this.SetEnemyActionProperties((SeedEnemyBot)this.m_seedContainer[0][i]);
								}
								else
								{
									this.SetHazardActionProperties((SeedEnemy)this.m_seedContainer[0][i]);
								}
								// A positive followPlayerDistance locks the enemy's column under
								// its uniqueId until CheckToUnlockColumn is called with that id.
								if (((SeedEnemy)this.m_seedContainer[0][i]).followPlayerDistance > 0f)
								{
									this.CheckToLockColumn(((SeedEnemy)this.m_seedContainer[0][i]).uniqueId, this.m_seedContainer[0][i].column);
								}
							}
							this.m_game.AddActor(this.m_seedContainer[0][i].Instantiate());
						}
						// Each seed is freed right after Instantiate, spawned or not, and the row
						// is dropped.
						this.m_seedContainer[0][i].Free();
						this.m_seedContainer[0][i] = null;
					}
					this.m_seedContainer.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Frees the cloned section and format and every pending seed, then drops references; the
		/// generator is not usable afterwards.
		/// </summary>
		public void Free()
		{
			this.m_dataZone = null;
			this.m_dataZoneFormat = null;
			this.m_camera = null;
			if (this.m_currentSection != null)
			{
				this.m_currentSection.Free();
				this.m_currentSection = null;
			}
			if (this.m_currentFormat != null)
			{
				this.m_currentFormat.Free();
				this.m_currentFormat = null;
			}
			this.m_rowBuffer = null;
			this.m_game = null;
			this.m_levelRef = null;
			this.m_itemsSection = null;
			this.m_hazardsSection = null;
			this.m_queueFormat = null;
			for (int i = this.m_seedContainer.Count - 1; i >= 0; i--)
			{
				for (int j = this.m_seedContainer[i].Count - 1; j >= 0; j--)
				{
					this.m_seedContainer[i][j].Free();
					this.m_seedContainer[i][j] = null;
				}
				this.m_seedContainer[i] = null;
			}
			this.m_seedContainer = null;
		}
	}
}
