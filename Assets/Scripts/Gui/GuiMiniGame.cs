/*
 * Minigame screen: it reuses the game screen's hud setup but builds a MiniGameDemo in its
 * canvases, starts the minigame music when constructed and passes GUI drawing to the minigame.
 */
using Obnotia.Core;
using Gui;
using Gui.transitions;
using Gui.controls;
using Minigame;
using UnityEngine;
using Game;
using pumpkin.display;
using pumpkin.events;

namespace Gui {
	public class GuiMiniGame : GuiGame
	{
		protected MiniGameDemo 				m_minigame = null;
		
		public GuiMiniGame(string nameClip, string nameClipHud, bool bonus=false) : base(nameClip, nameClipHud, bonus)
		{
			// Start the minigame music after the cutscene
			AudioManager.instance.PlaySound("mus_bighero6_minigame", AudioManager.DEFAULT_FADE_TIME);	
		}
		
		protected override void CreateGame (string nameClipHud)
		{
            m_minigame = new MiniGameDemo(m_canvasGame, m_canvasHud, nameClipHud);
		}

		public override bool HandleKeyboardEvents()
		{
			// You can't skip the minigames
			return true;
		}

		public override void OnGUI()
		{	
			m_minigame.OnGUI();
		}
		
		/// <summary>
		/// Once the game is flagged for deletion, it starts the scene load once and returns;
		/// otherwise the minigame advances only while no popup is open, and then the base update
		/// runs.
		/// </summary>
		public override void Update(float dt)
		{	
			if (m_deleteGame)
			{
				m_deleteGame = false;
				
				m_endTransition = true;
				
				GuiManager.instance.LoadScene(m_nextScene, m_nextScreen);
				
				return;
			}
			
			if (m_popup == null)
				m_minigame.Update(dt);
			
			base.Update(dt);
		}
		
		public override void Free()
		{
			m_minigame.Free();
			m_minigame = null;
		}
	}
}
