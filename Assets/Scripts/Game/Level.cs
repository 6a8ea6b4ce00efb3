/*
 * Keeps the per-run counters of a level and routes every counter change through CheckAchievement
 * and CheckObjective, which read and write the persistent Stats registers and the in-memory
 * objective bitmask. Boss defeats raise the saved boss count, move the saved boss state forward
 * and reveal a puzzle piece. OnEndProgress and OnEndLevel close the fight and then the level,
 * adding the HUD score to upgrade points and choosing a final popup. Derived levels hook in
 * through OnInit, SetState, ShowMessage and Update.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.enemies;

namespace Game
{
	/// <summary>
	/// Base level: the constructor resets run counters, loads persisted values from Stats and only
	/// then calls OnInit.
	/// </summary>
	public class Level
	{		
	    //  level state		
		protected const int	ST_INIT				= 0;	
		/// <summary>
		/// isGameInProgress is true only in ST_FIGHTING; OnEndProgress moves to ST_FIGHT_COMPLETED,
		/// and OnEndLevel moves to ST_END and returns early if it is already there, so the level
		/// can only end once.
		/// </summary>
		protected const int	ST_INTRO_FIGHT		= 1;
		protected const int ST_FIGHTING			= 2;
		protected const int ST_FIGHT_COMPLETED	= 3;
		protected const int ST_END				= 4;		
		
		//Messages
		protected const int	MSG_NEWRECORD_STAR	=	1;
		/// <summary>
		/// Ids passed to ShowMessage, which does nothing here, so an override decides how a record
		/// is shown.
		/// </summary>
		protected const int	MSG_NEWRECORD_COIN	=	2;
		protected const int	MSG_NEWRECORD_ENEMY	=	3;
		protected const int	MSG_NEWRECORD_HAZARD =	4;
		
		protected GameDemo m_game;
		protected Player m_player;
	    protected int m_state;
		
		/// <summary>
		/// Saved by OnPause(true) and restored on unpause; it starts at 1 so an unpause with no
		/// earlier pause sets normal speed.
		/// </summary>
		protected float m_prevPauseScaleTime;	
		
		protected bool m_isBossInScene;	
		protected bool m_isPlayingBossMusic;
		
		//  STATS GAME		GAME
		//------------------------------
		
		protected int m_shields;
		protected int m_totalEnemies;
		protected int m_reach;	
		protected int m_comboEnemies;
		protected int m_totalCoins;
		/// <summary>
		/// Four summon flags; the setter reports how many are true as achievement 6.
		/// </summary>
		protected List<bool> m_summons;
        protected int m_totalStars;
		protected int m_hazards;		
		protected int m_comboCoins;
		protected int m_countForBonusCoins;		
		/// <summary>
		/// Seeded from the saved REG_ENEMIES_DESTROYED, so it counts across runs rather than from
		/// zero.
		/// </summary>
		protected int m_cumulativeEnemies;			
		protected int m_bossDefeated;		
		protected bool m_gameWon;
		/// <summary>
		/// OnBossDefeated reads fightLevel from this, so it must be set before a boss defeat is
		/// reported.
		/// </summary>
		protected Game.enemies.EnemyBoss m_bossRef;
		
		protected ObjectsGenerator m_generator;
		
		/// <summary>
		/// Bitmask whose bit index is an objective's reward value; it starts from the saved
		/// REG_OBJECTIVES_UNLOCKED and OnEndLevel compares the two.
		/// </summary>
		protected int m_objectives;		

		protected bool m_newDistanceRecord;
		protected bool m_firstGameEver;
		
		protected bool m_newCoinRecord;	
		protected bool m_newStarRecord;	
		protected bool m_newEnemyRecord;
		protected bool m_newHazardRecord;	
		protected bool m_firstObjectivePopup;
		
		//  ACCES
		//---------
	    public Player player{ get{ return m_player;	} }
		
		// new records
		public bool newDistanceRecord	{	get{ return m_newDistanceRecord;	}	}
		public bool newCoinRecord		{	get{ return m_newCoinRecord;			}	}
		public bool newStarRecord		{	get{ return m_newStarRecord;		}	}
		public bool newEnemyRecord		{	get{ return m_newEnemyRecord;		}	}
		public bool newHazardRecord	{	get{ return m_newHazardRecord;	}	}
		
		// is it fisrtGame ever
		public bool firstGame 		{	get { return m_firstGameEver;}	}		
		
		public bool firstObjectivePopup {get { return m_firstObjectivePopup;} set	{m_firstObjectivePopup = value;} }		
       
	    //  Evento de resgistro de objectivos do user.  Atribuir no começo do nivel e atualizar da forma que for necessario
		public int objectives
		{ 
			get{ return m_objectives;	} 
			set { m_objectives = value; }
		}		
		
		//------------------------------
		//  DATA LEVEL
		//------------------------------
		public int shields			
		{ 
			get{ return m_shields;} 
			// Each counter setter reports the new value to its achievement id, and some also to an
			// objective type; assigning an unchanged value still runs the checks again.
			set { m_shields = value; CheckAchievement(1, m_shields); } 
		}
		
		public int totalStars			
		{ 
			get{ return m_totalStars;} 
			set 
			{ 
				 m_totalStars = value;
				 // Star id 11 is 10 or more, so CheckAchievement never unlocks it as a trophy; it
				 // only tracks the best count and the star record.
				 CheckObjective(DataObjective.REQ_TYPE_STAR, m_totalStars); 
				 CheckAchievement(11, m_totalStars); 
			} 
		}
		
		public int totalEnemies 
		{
			get {return m_totalEnemies;} 
			set { m_totalEnemies = value; CheckAchievement(2, m_totalEnemies); CheckObjective(DataObjective.REQ_TYPE_ENEMY, m_totalEnemies); } 
		}
		
		public int totalHazards		
		{ 
			get{ return m_hazards;		}   
			set { m_hazards = value; CheckAchievement(10, m_hazards);  CheckObjective(DataObjective.REQ_TYPE_HAZARD, m_hazards); } 
		}
		
		public int comboEnemies		
		{ 	
			get { return m_comboEnemies;	}   	
			set { m_comboEnemies = value; CheckAchievement(4, m_comboEnemies); } 
		}
		
		public int comboCoins			
		{ 	
			get{ return m_comboCoins;}   	
			set { m_comboCoins = value; CheckAchievement(7,m_comboCoins); } 
		}
		
		public int cumulativeEnemies	
		{ 
			get { return m_cumulativeEnemies; } 
			set { m_cumulativeEnemies = value; CheckAchievement(12, m_cumulativeEnemies); CheckObjective(DataObjective.REQ_TYPE_ENEMY_CUMULATIVE, m_cumulativeEnemies); } 
		}
		
		
		public int totalCoins
		{
			get{ return m_totalCoins;}	
			set { m_totalCoins = value; CheckAchievement(5, m_totalCoins); CheckObjective(DataObjective.REQ_TYPE_COIN,m_totalCoins);} 
		}
		
		/// <summary>
		/// Plain storage with no achievement or objective check.
		/// </summary>
		public int countForBonusCoins 
		{ 
				get{ return m_countForBonusCoins; }	
				set { m_countForBonusCoins = value; } 
		}
		
		public int bossDefeated
		{ 
			get{ return m_bossDefeated;}	
			set{ m_bossDefeated = value; }
		}
		
		public bool isBossInScene{ get{ return m_isBossInScene;}	}
		
		public bool gameWon{ get{ return m_gameWon;}	}
		
		public List<bool> summons
		{
			get{ return m_summons; }  
			// Only assigning a new list runs the check, and changing the list in place does not;
			// {true,false,true,false} reports 2 as achievement 6, and a null list throws at Count.
			set { 
				m_summons = value; 
				int count = 0;
				for(int i=0;i<m_summons.Count;++i)
				{	
					count += m_summons[i] == true ? 1 : 0;
				}
				
				CheckAchievement(6, count); 
			}
		}
		
		public bool isGameInProgress { get { return m_state == ST_FIGHTING; } }
		
		public Level(GameDemo game)
		{
			m_game = game;
			
			m_prevPauseScaleTime = 1f;
			
			m_isBossInScene 		= false;			
			m_isPlayingBossMusic 	= false;
			
			m_shields = 0;			
			m_totalEnemies = 0;
			m_comboEnemies = 0;	
			m_totalCoins = 0;	
			m_summons = new List<bool>(){false,false,false,false};
			m_totalStars	= 0;
			m_hazards		= 0;
			m_comboCoins	= 0;
			m_countForBonusCoins = 0;
		
			m_cumulativeEnemies = Stats.instance.GetRegister(Stats.REG_ENEMIES_DESTROYED);			
			m_newDistanceRecord = false;
			m_firstGameEver = Stats.instance.GetRegister(Stats.REG_FIRST_GAME_EVER)==0;			
			
			m_newCoinRecord = false;	
			m_newStarRecord = false;			
			m_newEnemyRecord = false;	
			m_newHazardRecord = false;
			
			m_objectives = Stats.instance.GetRegister(Stats.REG_OBJECTIVES_UNLOCKED); // get objectives save);
			m_firstObjectivePopup = true;
			
			OnInit();
		}

		protected virtual void OnInit()
		{
			
		}
		
		/// <summary>
		/// Achievement id value owns bit value in REG_ACHIEVEMENT_OBTAINED and the counter register
		/// REG_ACHIEVEMENT_COUNTER_1 + value - 1. Example: id 5 with 40 saved and counter 55 stores
		/// 55; if dataAchievements[4].maxValueRequired is 50, bit 5 is set and the trophy popup
		/// opens.
		/// </summary>
		public void CheckAchievement(int value, int counter)
		{
			//get rewards
			int rewards = Stats.instance.GetRegister(Stats.REG_ACHIEVEMENT_OBTAINED);
			
			//check id in register value
			bool found = (rewards & (1 << value)) > 0;
			
			// Once an achievement's bit is set, its best-count register is no longer updated here.
			if(!found)
			{				
				//check register
				int idLocal = (Stats.REG_ACHIEVEMENT_COUNTER_1 + value) - 1;
				int valueLocal = Stats.instance.GetRegister(idLocal);			
				
				// Keeps the highest count ever seen, so the register holds a best value, not a
				// running total.
				if(counter > valueLocal)
				{
					Stats.instance.SetRegister(idLocal, counter);
				}
			
				// Only ids 1 to 9 can unlock a trophy; the index value-1 maps id 1 to the first
				// dataAchievements entry.
				if(value < 10  && !found && counter >= GameDemo.settings.dataAchievements[value-1].maxValueRequired)
				{	
					//get Reward
					rewards |= (1 << value);
					
					//resgister
					Stats.instance.SetRegister(Stats.REG_ACHIEVEMENT_OBTAINED, rewards);		
					
					Gui.GuiHud pHud = Gui.GuiHud.instance;
					pHud.ShowPopupTrophy(value, true, true);
					
				}
			}		
			
			// records										
			if(!m_firstGameEver)
			{
				// Records are skipped in the first game because there is no earlier best. Because
				// the register above was raised only to max(saved, counter), counter >= register
				// holds when the run matches or passes the earlier best. A zero register means no
				// record exists yet, and each flag lets a record fire once per level.
				int value_achievment = 0;				
				
				
				switch(value)
				{
				case 4: 	
					break;
				case 2:
					value_achievment = Stats.instance.GetRegister(Stats.REG_ACHIEVEMENT_COUNTER_2);
					if(value_achievment != 0 && !m_newEnemyRecord && counter >= value_achievment)
					{
						m_newEnemyRecord = true;
						ShowMessage(MSG_NEWRECORD_ENEMY);
					}
					break;
				case 3:
					value_achievment = Stats.instance.GetRegister(Stats.REG_ACHIEVEMENT_COUNTER_3);
					if(value_achievment != 0 && !m_newDistanceRecord && counter >= value_achievment)
					{
						// A distance record plays a voice line instead of calling ShowMessage.
						AudioManager.instance.PlaySound( "vo_bh6_hiro_yes" , AudioManager.DEFAULT_FADE_TIME) ;							
						m_newDistanceRecord = true;										
					}
					break;
				case 5:
					value_achievment = Stats.instance.GetRegister(Stats.REG_ACHIEVEMENT_COUNTER_5);
					if(value_achievment != 0 && !m_newCoinRecord && counter >= value_achievment)
					{
						m_newCoinRecord = true;
						ShowMessage(MSG_NEWRECORD_COIN);
					}
					break;
				case 11:
					// Stars compare against REG_RECORD_COUNTER_STAR, not the counter register
					// written above.
					value_achievment = Stats.instance.GetRegister(Stats.REG_RECORD_COUNTER_STAR);
					if(value_achievment != 0 && !m_newStarRecord && counter >= value_achievment)
					{
						m_newStarRecord = true;
						ShowMessage(MSG_NEWRECORD_STAR);
					}
					break;
				case 10:
					value_achievment = Stats.instance.GetRegister(Stats.REG_ACHIEVEMENT_COUNTER_10);
					if(value_achievment != 0 && !m_newHazardRecord && counter >= value_achievment)
					{
						m_newHazardRecord = true;
						ShowMessage(MSG_NEWRECORD_HAZARD);
					}
					break;
				}
			}					
		}			
				
		/// <summary>
		/// Scans dataObjectives with a 1-based index i for entries of the given type that are
		/// enabled and whose reward bit is still clear. Entries 1 to 4 are always eligible, 5 and 6
		/// only in BOSS_STATE_TO_FIRST_BOSS and 7 and 8 only in BOSS_STATE_TO_SECOND_BOSS; later
		/// entries are never set. Only m_objectives changes here, not the register. Example: entry
		/// 6 of type coin with requirement 100 and counter 120 in the first-boss state sets its
		/// reward bit.
		/// </summary>
		public void CheckObjective(int value, int counter)
		{	
			for(int i=1; i<=GameDemo.settings.dataObjectives.Count;++i)
			{					
				if(value == GameDemo.settings.dataObjectives[i-1].type)
				{
					bool found = (m_objectives & (1 << GameDemo.settings.dataObjectives[i-1].reward)) > 0;	
					bool enabled = GameDemo.settings.dataObjectives[i-1].enabled;								

					if(!found)
					{							
						if(enabled)
						{
							// objectives of level normal					
							if(i <= 4 && counter >= GameDemo.settings.dataObjectives[i-1].requirement)
							{
								m_objectives |= 1 << GameDemo.settings.dataObjectives[i-1].reward;	
							}
							else if ( Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_TO_FIRST_BOSS)
							{
								if(i >= 5 && i <= 6 && counter >= GameDemo.settings.dataObjectives[i-1].requirement)
								{
									m_objectives |= 1 << GameDemo.settings.dataObjectives[i-1].reward;	
								}	
							}
							else if (Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_TO_SECOND_BOSS)
							{
							if(i >= 7 && i <= 8 && counter >= GameDemo.settings.dataObjectives[i-1].requirement)
							{
								m_objectives |= 1 << GameDemo.settings.dataObjectives[i-1].reward;	
							}	
							}
						}
					}
				}
			}
		
		}		
		
		//  EVENTS				EVENTS
		//----------------------------
		public void OnCheatBossDefeated()
		{			
			// Does nothing when no boss is referenced.
			if(m_bossRef != null)
				m_bossRef.OnCheatDestroy();
		}
	


		/// <summary>
		/// The boss state is read before it is advanced, so a first full defeat still ends progress
		/// and later ones do not. The boss count is raised in the register and reported as
		/// achievement 9. Fight level 1 moves FIRST_BOSS_ACTIVE to FIRST_BOSS_DEFEATED, and level 2
		/// moves SECOND_BOSS_ACTIVE to FULL_DEFEAT_ONCE.
		/// </summary>
		public virtual void OnBossDefeated()
		{
			
			if(Stats.instance.GetRegister(Stats.REG_BOSS_STATE) != Stats.BOSS_STATE_FULL_DEFEAT_ONCE)
			OnEndProgress();

			m_bossDefeated = Stats.instance.GetRegister(Stats.REG_BOSS_COUNT) + 1;
			Stats.instance.SetRegister(Stats.REG_BOSS_COUNT, m_bossDefeated);
			CheckAchievement(9, m_bossDefeated);
			SaveRegisterForPuzzle();
			
			// Check if loosed puzzle 
			if(m_bossRef.fightLevel == 1)
			{
				if(Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_FIRST_BOSS_ACTIVE)
				{
					Stats.instance.SetRegister(Stats.REG_BOSS_STATE, Stats.BOSS_STATE_FIRST_BOSS_DEFEATED);	
				}
			 
			}
			else if(m_bossRef.fightLevel == 2)
			{
				if(Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_SECOND_BOSS_ACTIVE)
				{
					Stats.instance.SetRegister(Stats.REG_BOSS_STATE, Stats.BOSS_STATE_FULL_DEFEAT_ONCE);		
				}
			}
		}
		
		/// <summary>
		/// After a completed fight, control passes to the player, and the cast throws if the player
		/// is not a PlayerEndless; otherwise the object generator resumes.
		/// </summary>
		public void OnBossDefeatedCompleted()
		{
			m_game.hud.SetBossHudVisible(false);
			
			if(m_state == ST_FIGHT_COMPLETED)
			{				
				((PlayerEndless)m_player).OnBossDefeatCompleted();			
			}
			else
				m_generator.SetPaused(false);
		}
		
		/// <summary>
		/// Sets bit (current piece + 6) in REG_PIECES_TO_SHOW while that is below dataPuzzle.Count
		/// * 2. Example: 5 puzzles give a total of 10, so current 0 sets bit 6 and becomes 1, and
		/// at current 4 (bit 10) nothing more is added.
		/// </summary>
		public void SaveRegisterForPuzzle()
		{			
			 int stepRegister		= 6;
			 int totalStepRegister 	= 	GameDemo.settings.dataPuzzle.Count * 2;
			 int add_register 		= Stats.instance.GetRegister(Stats.REG_CURRENT_PIECE_PUZZLE2) + stepRegister;
			 int current_register 	= Stats.instance.GetRegister(Stats.REG_CURRENT_PIECE_PUZZLE2);
			
			//  Se o que vai adicionar não for maior que o total de subpuzzles
			if(add_register < totalStepRegister)
			{				
				int id_puzzle_sub = Stats.instance.GetRegister(Stats.REG_PIECES_TO_SHOW);
				id_puzzle_sub |= 1 << add_register;
				Stats.instance.SetRegister(Stats.REG_CURRENT_PIECE_PUZZLE2, 1 + current_register);
				Stats.instance.SetRegister(Stats.REG_PIECES_TO_SHOW, id_puzzle_sub);
				
			}
		}

		protected virtual void SetState(int state)
		{
			this.m_state = state;
	    }
    
	    protected virtual void ShowMessage(int msg)
	    {
				
	    }
    
	    /// <summary>
	    /// Actors awaiting deletion are skipped, and the player gets OnEndCompetition after every
	    /// actor.
	    /// </summary>
	    public virtual void OnEndProgress()
	    {
			SetState(ST_FIGHT_COMPLETED);
			
			//finish game completed
			for(int i=m_game.actors.Count-1; i >=0 ; --i)
			{
			 	if(!m_game.actors[i].isAwaitingDeletion)
				{			
					m_game.actors[i].OnEndCompetition();				
				}
			}
		
			m_player.OnEndCompetition();
		}

	    /// <summary>
	    /// The first-game flag is saved here, so the next run can show records. The HUD score is
	    /// added to the saved upgrade points. If the saved objectives differ from m_objectives, an
	    /// objectives popup chosen by boss state is shown, and with any other boss state no popup
	    /// is added. Otherwise a distance record or a win shows the end-game screen and anything
	    /// else shows the end-level popup.
	    /// </summary>
	    public virtual void OnEndLevel(bool win)
	    {           
			if(m_state == ST_END)
				return;
		
			m_gameWon = win;
		
			// endGame;
			if(m_firstGameEver)
			{			
				Stats.instance.SetRegister(Stats.REG_FIRST_GAME_EVER,1);
			}
			m_state = ST_END;
			int pointsTotal = Stats.instance.GetRegister(Stats.REG_UPGRADE_POINTS);
		
			Stats.instance.SetRegister(Stats.REG_UPGRADE_POINTS, m_game.hud.score + pointsTotal);
			
			// checkObjective
			int current_objective =  Stats.instance.GetRegister(Stats.REG_OBJECTIVES_UNLOCKED);
		
			UnityEngine.Debug.Log("End level created");		


			if(current_objective != m_objectives)
			{
			
				// show popup objectives
				if(Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_INACTIVE)
				{
					Gui.GuiPopupObjectives.ID_OBJECTIVE = Gui.GuiPopupObjectives.ID_OBJECTIVES_POWERUPS;
					Gui.GuiGame.instance.AddPopup( typeof(Gui.GuiPopupObjectives), "Swf/bh6_gui_elements.swf:" + "mcGuiPopupMissions" + GameDemo.settings.suffixHebrew);	
				}
				else if ( Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_TO_FIRST_BOSS)
				{
					
					Gui.GuiPopupObjectives.ID_OBJECTIVE = Gui.GuiPopupObjectives.ID_OBJECTIVES_BOSS1;
					Gui.GuiGame.instance.AddPopup( typeof(Gui.GuiPopupObjectives), "Swf/bh6_gui_elements.swf:" + "mcGuiPopupMissionsBoss1" + GameDemo.settings.suffixHebrew);	
				}	
				else if ( Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_TO_SECOND_BOSS)
				{
					
					Gui.GuiPopupObjectives.ID_OBJECTIVE = Gui.GuiPopupObjectives.ID_OBJECTIVES_BOSS2;
					Gui.GuiGame.instance.AddPopup( typeof(Gui.GuiPopupObjectives), "Swf/bh6_gui_elements.swf:" + "mcGuiPopupMissionsBoss2" + GameDemo.settings.suffixHebrew);	
				}	
			}
			else
			{			
		        // end popup;
		        if (m_newDistanceRecord || m_gameWon)
				{
		           	Gui.GuiGame.instance.AddPopup(typeof(Gui.GuiEndGame), "Swf/bh6_gui_elements.swf:"+ "mcGuiScreensEndgame"+GameDemo.settings.suffixHebrew);
				}
		        else
				{
		            Gui.GuiGame.instance.AddPopup(typeof(Gui.GuiEndlevel), "Swf/bh6_gui_elements.swf:"+ "mcGuiPopupsEndlevel"+GameDemo.settings.suffixHebrew);
				}
			}
	    }

	    /// <summary>
	    /// Pause and unpause calls must alternate; a second pause would save the zero scale as the
	    /// one to restore.
	    /// </summary>
	    public void OnPause(bool pause)
	    {
			if(pause)
			{
		       m_prevPauseScaleTime = Time.timeScale;
		       Time.timeScale = 0f;
			}
			else 
			{
		        Time.timeScale = m_prevPauseScaleTime;
			}
		}

	    public virtual void Update(float dt)
	    {        
	    }
    
	    /// <summary>
	    /// The player is freed only if present and then set to null, so a second Free skips it.
	    /// </summary>
	    public virtual void Free()
	    {
			m_bossRef = null;
	        m_game = null;
		
			if(m_player != null)
			{
				m_player.Free();
				m_player = null;
			}
	    }

	}
}
