/*
 * Builds the game's typed, read-only configuration from two sources: a JSON string decoded here
 * with MiniJSON, and a settings table that has already been decoded. The constructor does all the
 * work in a fixed order. It reads control key ids and scalar settings first, scaling most
 * distance-like values by bonusFactorDistance. Static readers then load minigame and player data,
 * followed by the lists of sounds, bullets, weapons, items, hazards, zones, friends, upgrades,
 * achievements, cutscenes, objectives and puzzles, and finally boss data. Weapons receive the
 * bullet list, and zones and boss data receive the item and hazard lists, so those lists must be
 * built first. Afterwards the two lookup methods search the hazard and friend lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Obnotia.Data;
using Obnotia.Utils;
using Game.enemies;
using Minigame;

namespace Game
{
	public class GameData
	{
		/// <summary>
		/// Root table decoded from stringData in the constructor. Every list and the minigame and
		/// player readers take their arrays from it by key.
		/// </summary>
		private Hashtable m_data;
		/// <summary>
		/// Stays null until the constructor runs. After that it has one SoundData per element of
		/// the "sounds" array, in the same order.
		/// </summary>
		private SoundData[] m_sounds = null;

		public SoundData[] soundsData {
			get { return m_sounds; }
		}
		
		// Keys
		private string m_idKeyPowerupWasabi;
		/// <summary>
		/// Each key id holds the lower-cased string from the "controls" table of the settings.
		/// </summary>
		private string m_idKeyPowerupFred;
		private string m_idKeyPowerupTomago;
		private string m_idKeyPowerupHoney;
		private string m_idKeyMoveLeft;
		private string m_idKeyMoveRight;
		private string m_idKeyShoot;
		private string m_idKeyPause;
		
		public string idKeyPowerupWasabi { get { return m_idKeyPowerupWasabi; } }
		public string idKeyPowerupFred { get { return m_idKeyPowerupFred; } }
		public string idKeyPowerupTomago { get { return m_idKeyPowerupTomago; } }
		public string idKeyPowerupHoney { get { return m_idKeyPowerupHoney; } }
		public string idKeyMoveLeft { get { return m_idKeyMoveLeft; } }
		public string idKeyMoveRight { get { return m_idKeyMoveRight; } }
		/// <summary>
		/// These two JSON names differ from the property names: idKeyShoot is read from
		/// "idKeyAttackBaymax" and idKeyPause from "idKeyPauseGame".
		/// </summary>
		public string idKeyShoot { get { return m_idKeyShoot; } }
		public string idKeyPause { get { return m_idKeyPause; } }
		
		// Settings
		public String suffixHebrew;
		/// <summary>
		/// enableVO and enableTrailer are true for any nonzero integer in the settings and false
		/// only for 0. Unlike the other settings they are public fields, so any caller can
		/// overwrite them.
		/// </summary>
		public bool enableVO;
		public bool enableTrailer;
		/// <summary>
		/// Multiplier read before every other distance setting, because the following lines and
		/// most data constructors use it. For example, an endlessZoneWidth of 10 with a factor of
		/// 1.5 is stored as 15.
		/// </summary>
		private float m_bonusFactorDistance;
		public float bonusFactorDistance { get { return m_bonusFactorDistance;} }
		private float m_endlessObjectsDispersion;
		public float endlessObjectsDispersion { get { return m_endlessObjectsDispersion; } }
		/// <summary>
		/// Scaled as a float and then truncated to int. For example, 7 with a factor of 1.5 gives
		/// 10.5, stored as 10.
		/// </summary>
		private int m_endlessZoneSize;
		public int endlessZoneSize { get { return m_endlessZoneSize; } }
		private float m_endlessZoneWidth;
		public float endlessZoneWidth { get { return m_endlessZoneWidth; } }
		private float m_cameraFarView;
		public float cameraFarView { get { return m_cameraFarView; } }
		/// <summary>
		/// Both bounds come from one "min;max" string, are scaled by bonusFactorDistance, then
		/// truncated to int.
		/// </summary>
		private int m_enemyRelativeDistanceMin;
		public int enemyRelativeDistanceMin { get { return m_enemyRelativeDistanceMin; } }
		private int m_enemyRelativeDistanceMax;
		public int enemyRelativeDistanceMax { get { return m_enemyRelativeDistanceMax; } }
		/// <summary>
		/// Stored in milliseconds, converted from seconds in the settings string.
		/// </summary>
		private int m_enemyRelativeTimeMin;
		public int enemyRelativeTimeMin { get { return m_enemyRelativeTimeMin; } }
		private int m_enemyRelativeTimeMax;
		public int enemyRelativeTimeMax { get { return m_enemyRelativeTimeMax; } }
		private float m_distanceEnemyExtendedActions;
		public float distanceEnemyExtendedActions { get { return m_distanceEnemyExtendedActions; } }
		/// <summary>
		/// True for any nonzero "wsEnabled" value. The three strings that follow are read whether
		/// or not this flag is set.
		/// </summary>
		private bool m_wsEnabled;
		public bool wsEnabled { get { return m_wsEnabled; } }
		private string m_wsMessageFormat;
		public string wsMessageFormat { get { return m_wsMessageFormat; } }
		private string m_wsUrl;
		public string wsUrl { get { return m_wsUrl; } }
		private string m_wsGameName;
		public string wsGameName { get { return m_wsGameName; } }
		/// <summary>
		/// Read from the "levelZOffset" key and, unlike most distances here, not scaled by
		/// bonusFactorDistance.
		/// </summary>
		private float m_terrainYOffset;
		public float terrainYOffset { get { return m_terrainYOffset; } }
		private float m_distanceBossFight;
		public float distanceBossFight { get { return m_distanceBossFight; } }
		private int m_playerCoinCombo;
		public int playerCoinCombo { get { return m_playerCoinCombo; } }
		private int m_playerCoinBonus;
		public int playerCoinBonus { get { return m_playerCoinBonus; } }
		private float m_playerMagnetZ;
		public float playerMagnetZ { get { return m_playerMagnetZ; } }
		private float m_playerMagnetX;
		public float playerMagnetX { get { return m_playerMagnetX; } }
		private int m_playerFrenzyQuota;
		public int playerFrenzyQuota { get { return m_playerFrenzyQuota; } }
		/// <summary>
		/// Both frenzy times are stored in milliseconds, so a setting of 5 becomes 5000. The quota
		/// and speed factor are used as read, without scaling.
		/// </summary>
		private float m_playerFrenzyTime;
		public float playerFrenzyTime { get { return m_playerFrenzyTime; } }
		private float m_playerFrenzyBonusTime;
		public float playerFrenzyBonusTime { get { return m_playerFrenzyBonusTime; } }
		private float m_playerFrenzySpeedFactor;
		public float playerFrenzySpeedFactor { get { return m_playerFrenzySpeedFactor; } }
		private string m_posterWebsite1;
		private string m_posterWebsite2;
		private string m_hintMinigameWebsite;
		public string posterWebsite1 { get { return m_posterWebsite1; } }
		public string posterWebsite2 { get { return m_posterWebsite2; } }
		public string hintMinigameWebsite { get { return m_hintMinigameWebsite; } }
				
		// Objects
		private List<DataBullet> m_dataBullets;
		/// <summary>
		/// In every list each entry is built with its position in the source JSON array as its
		/// index, so list order matches file order.
		/// </summary>
		private List<DataWeapon> m_dataWeapons;
		private List<DataItem> m_dataItems;
		private List<DataHazard> m_dataHazards;
		
		// Zones
		private DataZoneEndless m_dataZones;
		/// <summary>
		/// Built from the "zones_format" array and, unlike the endless zones and predefined
		/// sections, given neither the item and hazard lists nor the distance factor.
		/// </summary>
		private DataZoneFormat m_dataZonesFormat;
		private List<DataSectionPredef> m_dataZonesPredef;		
		public DataZoneEndless dataZones { get { return m_dataZones; } }
		public DataZoneFormat dataZoneFormat { get { return m_dataZonesFormat; } }
		public List<DataSectionPredef> dataZonesPredef { get { return m_dataZonesPredef; } }
		
		/// <summary>
		/// All the lists below are created fresh in the constructor. Their getters return the lists
		/// themselves, so callers can modify their contents.
		/// </summary>
		private List<DataFriend> m_dataFriends;
		private List<DataUpgrade> m_dataUpgrades;
		private List<DataAchievement> m_dataAchievements;
		private List<DataCutscene> m_dataCutscene;
		private List<DataObjective> m_dataObjectives;
		private List<PuzzleData> m_dataPuzzle;
		
		public List<DataFriend> dataFriends { get { return m_dataFriends; } }
		public List<DataBullet> dataBullets { get { return m_dataBullets; } }
		public List<DataWeapon> dataWeapons { get { return m_dataWeapons; } }
		public List<DataItem> dataItems { get { return m_dataItems; } }
		public List<DataHazard> dataHazards { get { return m_dataHazards; } }
		public List<DataUpgrade> dataUpgrades { get { return m_dataUpgrades; } }
		public List<DataAchievement> dataAchievements { get { return m_dataAchievements; } }
		public List<PuzzleData> dataPuzzle { get { return m_dataPuzzle; } }
		public List<DataCutscene> dataCutscene { get { return m_dataCutscene; } }
		public List<DataObjective> dataObjectives { get { return m_dataObjectives; } }
			
		/// <summary>
		/// Expects jsonSettings to hold "controls" and "settings" tables. stringData must decode to
		/// a table whose keys include "sounds", "bullets", "weapons", "items", "hazards", "zones",
		/// "zones_predef", "friends", "upgrades", "achievements", "cutscene", "objectives" and
		/// "puzzle", each an array. A missing key gives null, and its Count access throws.
		/// </summary>
		public GameData(string stringData, Hashtable jsonSettings)
		{
			// Read json
			m_data = (Hashtable)MiniJSON.JsonDecode(stringData);
			
			// Controls
			Hashtable jsonControls = (Hashtable)jsonSettings["controls"];
			m_idKeyPowerupWasabi = SCommon.GetString(jsonControls, "idKeyPowerupWasabi").ToLower();
			m_idKeyPowerupFred = SCommon.GetString(jsonControls, "idKeyPowerupFred").ToLower();
			m_idKeyPowerupTomago = SCommon.GetString(jsonControls, "idKeyPowerupTomago").ToLower();
			m_idKeyPowerupHoney = SCommon.GetString(jsonControls, "idKeyPowerupHoney").ToLower();
			m_idKeyMoveLeft = SCommon.GetString(jsonControls, "idKeyMoveLeft").ToLower();
			m_idKeyMoveRight = SCommon.GetString(jsonControls, "idKeyMoveRight").ToLower();
			m_idKeyShoot = SCommon.GetString(jsonControls, "idKeyAttackBaymax").ToLower();
			m_idKeyPause = SCommon.GetString(jsonControls, "idKeyPauseGame").ToLower();
			
			// Settings
			Hashtable jsonSettingsAp = (Hashtable)jsonSettings["settings"];
			// RTL nonzero gives "_hbr", which selects the "minigame_hbr" array below instead of
			// "minigame".
			suffixHebrew = SCommon.GetInt(jsonSettingsAp, "RTL") != 0 ? "_hbr" : "";
			enableVO = SCommon.GetInt(jsonSettingsAp, "enableVO") == 0 ? false : true;
			enableTrailer = SCommon.GetInt(jsonSettingsAp, "enableTrailer") == 0 ? false : true;
			
			m_bonusFactorDistance = SCommon.GetFloat(jsonSettingsAp, "bonusFactorDistance");
			// Dispersion, zone size, zone width, camera far view and boss fight distance all share
			// the same scaling by bonusFactorDistance.
			m_endlessObjectsDispersion = SCommon.GetFloat(jsonSettingsAp, "endlessObjectsDispersion") * m_bonusFactorDistance;
			m_endlessZoneSize = (int)((float)SCommon.GetInt(jsonSettingsAp, "endlessZoneSize") * m_bonusFactorDistance);
			m_endlessZoneWidth = SCommon.GetFloat(jsonSettingsAp, "endlessZoneWidth") * m_bonusFactorDistance;
			m_cameraFarView = SCommon.GetFloat(jsonSettingsAp, "cameraFarView") * m_bonusFactorDistance;
			m_terrainYOffset = SCommon.GetFloat(jsonSettingsAp, "levelZOffset");
			m_distanceBossFight = SCommon.GetFloat(jsonSettingsAp, "distanceBossFight") * m_bonusFactorDistance;

			// Enemies data
			string[] enemyRelativeDistance = SCommon.GetString(jsonSettingsAp, "enemyRelativeDistance").Split(';');
			// Split always yields at least one element. A single value "a" makes min and max both
			// a, and extra values after the second are ignored. With "4;8" and a factor of 1.5 the
			// results are 6 and 12. Convert.ToSingle with the invariant culture needs a dot as the
			// decimal separator, and an empty string throws FormatException.
			if (enemyRelativeDistance.Length > 0)
			{
				float distanceMin = Convert.ToSingle(enemyRelativeDistance[0], CultureInfo.InvariantCulture);
				// Max falls back to min when the string has no second value.
				float distanceMax = enemyRelativeDistance.Length > 1 ? Convert.ToSingle(enemyRelativeDistance[1], CultureInfo.InvariantCulture) : distanceMin;
				distanceMin *= m_bonusFactorDistance;
				distanceMax *= m_bonusFactorDistance;
				
				m_enemyRelativeDistanceMin = (int)distanceMin;
				m_enemyRelativeDistanceMax = (int)distanceMax;
			}
			else
			{
				m_enemyRelativeDistanceMin = 0;
				m_enemyRelativeDistanceMax = 0;
			}
			
			// Times are given in seconds and multiplied by 1000 before truncation. For example,
			// "0.5;2" gives 500 and 2000, and "1.5" alone gives 1500 for both bounds.
			string[] enemyRelativeTime = SCommon.GetString(jsonSettingsAp, "enemyRelativeTime").Split(';');
			if (enemyRelativeTime.Length > 0)
			{
				m_enemyRelativeTimeMin = (int)(Convert.ToSingle(enemyRelativeTime[0], CultureInfo.InvariantCulture) * 1000);
				// Max starts equal to min and is only replaced when a second value is present.
				m_enemyRelativeTimeMax = m_enemyRelativeTimeMin;
				
				if (enemyRelativeTime.Length > 1)
				{
					m_enemyRelativeTimeMax = (int)(Convert.ToSingle(enemyRelativeTime[1], CultureInfo.InvariantCulture) * 1000);
				}
			}
			
			// Scaled by bonusFactorDistance like the other enemy distances.
			m_distanceEnemyExtendedActions = SCommon.GetFloat(jsonSettingsAp, "distanceEnemyExtendedActions") * m_bonusFactorDistance;
			
			// Both magnet ranges are scaled by bonusFactorDistance.
			m_playerMagnetX = SCommon.GetFloat(jsonSettingsAp, "playerMagnetX") * m_bonusFactorDistance;
			m_playerMagnetZ = SCommon.GetFloat(jsonSettingsAp, "playerMagnetZ") * m_bonusFactorDistance;
			
			m_playerFrenzyQuota = SCommon.GetInt(jsonSettingsAp, "playerFrenzyQuota");
			m_playerFrenzyTime = SCommon.GetFloat(jsonSettingsAp, "playerFrenzyTime") * 1000;
			m_playerFrenzyBonusTime = SCommon.GetFloat(jsonSettingsAp, "playerFrenzyBonusTime") * 1000;
			m_playerFrenzySpeedFactor = SCommon.GetFloat(jsonSettingsAp, "playerFrenzySpeedFactor");
			
			m_wsEnabled = SCommon.GetInt(jsonSettingsAp, "wsEnabled") == 0 ? false : true;
			m_wsMessageFormat = SCommon.GetString(jsonSettingsAp, "wsMessageFormat");
			m_wsUrl = SCommon.GetString(jsonSettingsAp, "wsUrl");
			m_wsGameName = SCommon.GetString(jsonSettingsAp, "wsGameName");
			
			m_posterWebsite1 = SCommon.GetString(jsonSettingsAp, "urlPosterWebsite1");
			m_posterWebsite2 = SCommon.GetString(jsonSettingsAp, "urlPosterWebsite2");
			
			m_hintMinigameWebsite = SCommon.GetString(jsonSettingsAp, "urlHintMinigame");
			
			m_playerCoinCombo = SCommon.GetInt(jsonSettingsAp, "playerCoinCombo");
			m_playerCoinBonus = SCommon.GetInt(jsonSettingsAp, "playerCoinBonus");
		
			// Minigame
			MiniGameData.ReadData((ArrayList)m_data["minigame" + suffixHebrew]);
			
			// Player
			PlayerData.ReadData(m_data, jsonSettingsAp);
						
			// Sounds
			var arraySounds = (ArrayList)m_data["sounds"];
			// Array sized to the JSON array, and each element is cast to a Hashtable. A non-object
			// element throws InvalidCastException.
			m_sounds = new SoundData[arraySounds.Count];
			for (int index = 0; index < arraySounds.Count; index++)
			{
				Hashtable jsonSound = (Hashtable)arraySounds[index];
				m_sounds[index] = new SoundData(jsonSound);
			}
			
			// Bullets
			var bulletsArray = (ArrayList)m_data["bullets"];
			m_dataBullets = new List<DataBullet>();
			for (int index = 0; index < bulletsArray.Count; index++)
			{
				// Bullets are built before weapons because each weapon constructor receives this
				// completed list.
				m_dataBullets.Add(new DataBullet(index, (Hashtable)bulletsArray[index], m_bonusFactorDistance));
			}
			
			// Weapons
			var weaponsArray = (ArrayList)m_data["weapons"];
			m_dataWeapons = new List<DataWeapon>();
			for (int index = 0; index < weaponsArray.Count; index++)
			{
				// Also passes m_dataBullets, which must already be filled at this point.
				m_dataWeapons.Add(new DataWeapon(index, (Hashtable)weaponsArray[index], m_dataBullets, m_bonusFactorDistance));
			}
			
			// Items
			var itemsArray = (ArrayList)m_data["items"];
			m_dataItems = new List<DataItem>();
			for (int index = 0; index < itemsArray.Count; index++)
			{
				m_dataItems.Add(new DataItem(index, (Hashtable)itemsArray[index], m_bonusFactorDistance));
			}
			
			// Hazards
			var hazardsArray = (ArrayList)m_data["hazards"];
			m_dataHazards = new List<DataHazard>();
			for (int index = 0; index < hazardsArray.Count; index++)
			{
				// Hazards are finished before the zones, predefined sections and boss data that
				// take this list.
				m_dataHazards.Add(new DataHazard(index, (Hashtable)hazardsArray[index], m_bonusFactorDistance));
			}
			
			// Zones
			m_dataZones = new DataZoneEndless((ArrayList)m_data["zones"], m_dataItems, m_dataHazards, m_bonusFactorDistance);
			// Format data comes from its own "zones_format" array, separate from the endless zones
			// built just above.
			m_dataZonesFormat = new DataZoneFormat((ArrayList)m_data["zones_format"]);
			var zonesPredefArray = (ArrayList)m_data["zones_predef"];
			m_dataZonesPredef = new List<DataSectionPredef>();
			for (int index = 0; index < zonesPredefArray.Count; index++)
			{
				// Each predefined section gets the same item and hazard lists and distance factor
				// as the endless zones.
				m_dataZonesPredef.Add(new DataSectionPredef((Hashtable)zonesPredefArray[index], m_dataItems, m_dataHazards, m_bonusFactorDistance));
			}
			
			// Friends
			var friendsArray = (ArrayList)m_data["friends"];
			m_dataFriends = new List<DataFriend>();
			for (int index = 0; index < friendsArray.Count; index++)
			{
				// Friends are scaled by the distance factor. Upgrades, achievements, cutscenes,
				// objectives and puzzles are built without it.
				m_dataFriends.Add(new DataFriend(index, (Hashtable)friendsArray[index],  m_bonusFactorDistance));
			}
			
			// Upgrades
			var upgradesArray = (ArrayList)m_data["upgrades"];
			m_dataUpgrades = new List<DataUpgrade>();
			for (int index = 0; index < upgradesArray.Count; index++)
			{
				m_dataUpgrades.Add(new DataUpgrade(index, (Hashtable)upgradesArray[index]));
			}
			
			// Achievements
			var achievementsArray = (ArrayList)m_data["achievements"];
			m_dataAchievements = new List<DataAchievement>();
			for (int index = 0; index < achievementsArray.Count; index++)
			{
				m_dataAchievements.Add(new DataAchievement(index, (Hashtable)achievementsArray[index]));
			}
			
			// Cutscenes
			var cutsceneArray = (ArrayList)m_data["cutscene"];
			m_dataCutscene = new List<DataCutscene>();
			for (int index = 0; index < cutsceneArray.Count; index++)
			{
				m_dataCutscene.Add(new DataCutscene(index, (Hashtable)cutsceneArray[index]));
			}
			
			// Objectives
			var objectivesArray = (ArrayList)m_data["objectives"];
			m_dataObjectives = new List<DataObjective>();
			for (int index = 0; index < objectivesArray.Count; index++)
			{
				m_dataObjectives.Add(new DataObjective(index, (Hashtable)objectivesArray[index]));
			}
			
			// Puzzle
			var puzzleArray = (ArrayList)m_data["puzzle"];
			m_dataPuzzle = new List<PuzzleData>();
			for (int index = 0; index < puzzleArray.Count; index++)
			{
				m_dataPuzzle.Add(new PuzzleData(index, (Hashtable)puzzleArray[index]));
			}
			
			// Boss data
			BossData.ReadData((ArrayList)m_data["boss"], m_dataHazards, m_bonusFactorDistance);
		}
		
		/// <summary>
		/// Scans from the last hazard to the first with an exact, case-sensitive string comparison.
		/// If two hazards share a name, the later one in the JSON array is returned. Returns null
		/// when no name matches.
		/// </summary>
		public DataHazard GetDataHazard(string name)
		{
			DataHazard hazard = null;
			
			for (int indexHaz = m_dataHazards.Count - 1; indexHaz >= 0; indexHaz--)
			{
				if (m_dataHazards[indexHaz].name == name)
				{
					hazard = m_dataHazards[indexHaz];
					break;
				}
			}
			
			return hazard;
		}
		
		/// <summary>
		/// Searches the same way by the friend's type field. The last matching entry wins, and the
		/// result is null if no friend has that type.
		/// </summary>
		public DataFriend GetDataFriend(int type)
		{
			DataFriend friend = null;
			
			for (int indexFriend = m_dataFriends.Count - 1; indexFriend >= 0; indexFriend--)
			{
				if (m_dataFriends[indexFriend].type == type)
				{
					friend = m_dataFriends[indexFriend];
					break;
				}
			}
			
			return friend;
		}
	}
}
