/*
 * Shows an objectives popup for one of three sets: power-ups, first boss or second boss. The
 * static ID_OBJECTIVE picks the set before the popup is built. Progress is kept as a bitmask in a
 * stats register, where mission i of a set uses bit offset+i. The constructor draws the missions
 * from the stored mask. It then compares that mask with the level's current mask, keeps the
 * changed bits and saves the new mask. Update waits for the container animation to finish, plays
 * completion effects for the changed bits, and redraws from the new mask before the effects end.
 * OnLastFrame then chooses which popup or action comes next.
 */
using pumpkin.display;
using pumpkin.swf;
using pumpkin.text;
using pumpkin.events;
using Game;
using UnityEngine;

namespace Gui
{
	class GuiPopupObjectives : GuiScreen
	{
		
		/// <summary>
		/// Static and set from outside before construction; the constructor and SetMission both
		/// switch on it, so it must not change while the popup is open.
		/// </summary>
		public static int ID_OBJECTIVE=ID_OBJECTIVES_POWERUPS;
		
		public const int ID_OBJECTIVES_POWERUPS=100;
		public const int ID_OBJECTIVES_BOSS1=101;
		public const int ID_OBJECTIVES_BOSS2=102;
			
		/// <summary>
		/// Bit offsets into the objectives mask: power-ups use bits 1 to 4, boss one uses bits 5
		/// and 6, and boss two uses bits 7 and 8.
		/// </summary>
		public const int OFFSET_BOSS1=4;
		public const int OFFSET_BOSS2=6;
	
		public const int NUM_OBJECTIVE_FOR_POWERUPS=4;
		public const int NUM_OBJECTIVE_FOR_BOSS1=2;
		public const int NUM_OBJECTIVE_FOR_BOSS2=2;
		
		MovieClip			m_clipsContainer;
		MovieClip			m_effectsContainer;

		/// <summary>
		/// Countdown in the same units as dt. It is set to 1000 when the effects start, and 0 means
		/// idle.
		/// </summary>
		float				m_effectsTimer;
		/// <summary>
		/// Holds the bits that differ between the stored and current masks, which are the missions
		/// completed since the last display.
		/// </summary>
		int					m_effects;
		/// <summary>
		/// True while an effect is still pending or playing; it is cleared at the 200 mark so that
		/// the effects play only once.
		/// </summary>
		bool				m_effectsOn;
		
		int					m_offsetObjectives;
		
		/// <summary>
		/// Becomes true once the missions container has reached its last frame; until then Update
		/// only watches that animation.
		/// </summary>
		bool				m_containerAppear;

        int m_numObjectives;
		
		public GuiPopupObjectives(string nameClip, int x=0, int y=0) : base(nameClip) 
		{
			SetMainFrame(10);

			//objetives
			m_offsetObjectives=0;
			
			string titleID="";
			string infoID="";
			
			switch(ID_OBJECTIVE){
			case ID_OBJECTIVES_POWERUPS:
				m_numObjectives=NUM_OBJECTIVE_FOR_POWERUPS;
				m_offsetObjectives=0;
				titleID="STR_OBJECTIVE_TITLE";
				infoID="STR_OBJECTIVE_INFO";
				break;
			case ID_OBJECTIVES_BOSS1:
				m_numObjectives=NUM_OBJECTIVE_FOR_BOSS1;
				m_offsetObjectives=OFFSET_BOSS1;
				titleID="STR_OBJECTIVE_BOSS1_TITLE";
				infoID="STR_OBJECTIVE_BOSS1_INFO";
				break;
			case ID_OBJECTIVES_BOSS2:
				m_numObjectives=NUM_OBJECTIVE_FOR_BOSS2;
				m_offsetObjectives=OFFSET_BOSS2;
				titleID="STR_OBJECTIVE_BOSS2_TITLE";
				infoID="STR_OBJECTIVE_BOSS2_INFO";
				break;
			}
			
			AddControl("text","mcTextTitle", "", titleID);
			AddControl("text","mcTextInfo", "", infoID);
			
			AddControl("button", "btnNext", "", "");
			
			m_clipsContainer = GetChild<MovieClip>("mcMissionsContainer");
			m_effectsContainer = GetChild<MovieClip>("mcMissionsCompletedEffect");
			
			// Init runs before the register is updated below, so the first draw shows the old
			// completion state and the new one only appears during the effect.
			Init();
			
			m_effectsTimer=0;
			
			int missionCompleted=Game.Stats.instance.GetRegister(Game.Stats.REG_OBJECTIVES_UNLOCKED);
			if(GuiGame.instance.game!=null){
				// When no game exists, m_effectsOn keeps its default of false and no effect plays.
				m_effectsOn=(missionCompleted!=GuiGame.instance.game.level.objectives);
				
				if(m_effectsOn){
					// XOR keeps only the changed bits. For example, a stored mask of 0b0010 and a
					// level mask of 0b0110 give 0b0100, so only mission 2 gets an effect.
					m_effects=(missionCompleted^GuiGame.instance.game.level.objectives);
					Game.Stats.instance.SetRegister(Game.Stats.REG_OBJECTIVES_UNLOCKED, GuiGame.instance.game.level.objectives);
				}
			}
			
			// Parks every effect clip on its final frame so that none is shown mid-animation
			// before StartEffects runs.
			RemoveEffects();
			
			m_containerAppear=false;
		}
		
		protected void Init()
		{
			int missionCompleted=Game.Stats.instance.GetRegister(Game.Stats.REG_OBJECTIVES_UNLOCKED);
			
			for(int i=1;i<=m_numObjectives;i++)
			{
				SetMission(i, missionCompleted);
			}
		}
		
		protected void SetMission(int i, int objectives)
		{
			// j is the bit index and also the 1-based index into dataObjectives; the array is read
			// at j-1.
			int j=m_offsetObjectives+i;
			bool completed=((objectives & (1<<j))>0);
			string missionClip="mcMission"+i.ToString();
			
			MovieClip mcMission=m_clipsContainer.getChildByName<MovieClip>(missionClip);
			// Frame 1 shows the completed look and frame 5 the pending look; only pending missions
			// get a progress bar.
			mcMission.gotoAndStop(completed?1:5);
			
			//progress bar
			if(!completed){
				MovieClip mcProgressBar=mcMission.getChildByName<MovieClip>("mcProgressBar");
				// An objective whose register is -1 has no tracked counter, so its progress counts
				// as 0.
				int value=(Game.GameDemo.settings.dataObjectives[j-1].register!=-1) ? Game.Stats.instance.GetRegister(Game.GameDemo.settings.dataObjectives[j-1].register) : 0;
				// The division is an integer division before Floor is applied. A value of 3 with a
				// requirement of 8 gives 300/8 = 37, so the bar goes to frame 37.
				int frame=(int)Mathf.Floor(100*value/Game.GameDemo.settings.dataObjectives[j-1].requirement);
				frame=(frame>=100) ? 100 : frame;
				// The bar is clamped to frames 1 to 100, so zero progress still lands on a valid
				// first frame and overshoot stops at 100.
				frame=(frame<=0) ? 1 : frame;
				mcProgressBar.gotoAndStop(frame);
			}
			
			//title
			TextField txtTitle=null;
			TextField txtInfo=null;
			switch(ID_OBJECTIVE){
			case ID_OBJECTIVES_POWERUPS:
				txtTitle=mcMission.getChildByName<MovieClip>("mcTxtTitle").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtTitle, "STR_UPGRADE_CHARACTER_"+i.ToString(), "");
				txtInfo=mcMission.getChildByName<MovieClip>("mcTxtInfo").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtInfo, (completed ? "STR_OBJECTIVE_"+i.ToString()+"_1": "STR_OBJECTIVE_"+i.ToString()), "");
				break;
			case ID_OBJECTIVES_BOSS1:
				txtTitle=mcMission.getChildByName<MovieClip>("mcTxtTitle").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtTitle, "STR_OBJECTIVE_BOSS1_TITLE_"+i.ToString(), "");
				txtInfo=mcMission.getChildByName<MovieClip>("mcTxtInfo").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtInfo, (completed ? "STR_OBJECTIVE_BOSS1_INFO_"+i.ToString()+"_1": "STR_OBJECTIVE_BOSS1_INFO_"+i.ToString()), "");
				break;
			case ID_OBJECTIVES_BOSS2:
				txtTitle=mcMission.getChildByName<MovieClip>("mcTxtTitle").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtTitle, "STR_OBJECTIVE_BOSS2_TITLE_"+i.ToString(), "");
				txtInfo=mcMission.getChildByName<MovieClip>("mcTxtInfo").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtInfo, (completed ? "STR_OBJECTIVE_BOSS2_INFO_"+i.ToString()+"_1": "STR_OBJECTIVE_BOSS2_INFO_"+i.ToString()), "");
				break;
			}
		}
		
		protected void StartEffects()
		{
			for(int i=1;i<=m_numObjectives;i++)
			{
				int j=m_offsetObjectives+i;
				string clip="mcMission"+i.ToString()+"Completed";
				
				// Each effect clip is restarted, but only the ones whose bit changed are visible.
				m_effectsContainer.getChildByName<MovieClip>(clip).visible=((m_effects & (1<<j))>0);
				m_effectsContainer.getChildByName<MovieClip>(clip).gotoAndPlay(1);
			}
			m_effectsTimer=1000.0f;
		}
		
		protected void RemoveEffects()
		{
			for(int i=1;i<=m_numObjectives;i++)
			{
				string clip="mcMission"+i.ToString()+"Completed";
				MovieClip mc=m_effectsContainer.getChildByName<MovieClip>(clip);
				mc.gotoAndStop(mc.totalFrames);
			}
		}
		
		public override void Update(float dt) {
			if(m_containerAppear){
				if(m_effectsTimer>0){
					m_effectsTimer-=dt;
					
					// At 200 units before the end, the missions are redrawn from the register,
					// which now holds the new mask, so completed missions switch state while the
					// effect is still playing.
					if(m_effectsOn && m_effectsTimer<=200){
						m_effectsOn=false;
						Init();
					}
					
					if(m_effectsTimer<=0){
						m_effectsTimer=0;
						RemoveEffects();
					}
				}
				
				if(m_state==GuiScreen.ST_MAINFRAME){
					// Effects wait for both the main frame and an idle timer. Because m_effectsOn
					// is cleared at 200, this fires at most once per popup.
					if(m_effectsOn && m_effectsTimer==0){
						StartEffects();
						Game.AudioManager.instance.PlaySound("snd_bighero6_clearmission", AudioManager.DEFAULT_FADE_TIME);
					}
				}
			}else{
				// Until the container animation ends, nothing else in this popup advances; the
				// container is then stopped so that it does not loop.
				if(m_clipsContainer.currentFrame==m_clipsContainer.totalFrames){
					m_clipsContainer.stop();
					m_containerAppear=true;
				}
			}
			 
			base.Update(dt);
		}
			
		public override bool HandleKeyboardEvents()
		{
			bool handled = base.HandleKeyboardEvents();
			if(!handled && m_state==ST_MAINFRAME)
			{
				if(Input.GetKeyDown(KeyCode.Escape)){
					OnClickControl(GetControl("btnNext"));
					handled=true;
				}
			}
			return handled;
		}

        public override void OnPressSkipScreen()
        {
            base.OnPressSkipScreen();

            OnClickControl(GetControl("btnNext"));
        }
		
		protected override void OnOverControl(Gui.controls.GuiControl control)
		{
			Game.AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);
			
			if(control.name=="btnNext")
				CreateToolTip(0, 30, control, "STR_TOOLTIP_NEXT", TOOLTIP_LOWER, false);
		}
		
		protected override void OnClickControl(Gui.controls.GuiControl control)
		{
			if(m_state==ST_MAINFRAME){
				base.OnClickControl(control);
				
				switch (control.name) {
				case "btnNext":
					Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
					SetState(ST_TRANSITION_END);
					break;
				}
			}
		}
			
		protected override void OnLastFrame()
		{
			// The popup is dropped before the next popup is added, so the new one does not stack
			// above this one.
			screenParent.DropPopup();
			
			// The first objectives popup of a level only places the player into the scene. Later
			// ones go to the end-game screen after a new distance record or a win, and to the
			// end-level popup otherwise.
			if (GuiGame.instance.game.level.firstObjectivePopup) {
				GuiGame.instance.game.level.firstObjectivePopup = false;
				((LevelEndless)GuiGame.instance.game.level).SetPlayerInScene();
			} else if (GuiGame.instance.game.level.newDistanceRecord || GuiGame.instance.game.level.gameWon) {
				GuiGame.instance.AddPopup(typeof(GuiEndGame),"Swf/bh6_gui_elements.swf:mcGuiScreensEndgame"+GameDemo.settings.suffixHebrew);
			} else {
				GuiGame.instance.AddPopup(typeof(GuiEndlevel), "Swf/bh6_gui_elements.swf:mcGuiPopupsEndlevel"+GameDemo.settings.suffixHebrew);
			}
		}
		
		public override void Free()
		{
			base.Free();
		}
	}
}
