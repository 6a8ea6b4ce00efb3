/*
 * Drives a TextField named txtInfo inside a linked symbol, setting its text through GuiManager
 * localization. Update can then either type the text out word by word with a blinking underscore
 * cursor, or blink a cursor after the finished text. SetText and SetTextProgressively store the
 * target text and arm the timers. Update, called with the elapsed time, counts the timers down; a
 * timer below zero means that effect is off.
 */
using System;
using pumpkin.display;
using pumpkin.text;

namespace Gui.controls
{
	/// <summary>
	/// Text control
	/// </summary>
	class GuiText : GuiControl
	{
		protected string 		m_textId;
		protected TextField		m_textField;
		
		//For progressive writing
		protected float			m_timeCharacter;
		protected float			m_timeSpace;
		protected float			m_timerWriting;
		protected float			m_timerBlink;

		protected bool			m_blinkOn;
		
		protected string[]		m_textPhrases;
		protected string		m_originalText;
		protected int			m_indexPhrase;
		protected int			m_indexPhraseCharacter;
		
		//----------------------------------------------------------------
		public string text
		{
			get { return m_textField.text; }
			// Assigning text passes the value to SetText as a localization id, not as literal
			// text.
			set { SetText(value);}
		}
		
		//----------------------------------------------------------------
		public GuiText(MovieClip clip, string linkedSymbol, string textId = "") : base(clip)
		{
			m_textId = textId;
			m_child = m_clip.getChildByName<MovieClip>(linkedSymbol);
			if( m_child != null )
			{
				m_textField = m_child.getChildByName<TextField>("txtInfo");
				if( m_textField != null )
				{
					m_textField.mouseEnabled = false;
					m_textField.mouseChildrenEnabled = false;
					
					// With the default empty id the field is not localized here.
					if( m_textId.Length > 0)
						GuiManager.instance.LocalizeTextField(m_textField, m_textId);
				}
				else
				{
					Obnotia.Core.SApplication.Error("GuiText::GuiText() - The clip '" + linkedSymbol + "' does not have a child 'txtInfo' of type TextField ");
				}
			}
			else
			{
				Obnotia.Core.SApplication.Error("GuiText::GuiText() - Linked symbol not found: '" + linkedSymbol + "'.");
			}
			
			// Init progressive variables
			m_timerWriting = -1;
			m_timerBlink = -1;
			
			m_blinkOn = false;
			m_timeCharacter = 0.0f;
			m_timeSpace = 0.0f;
			
			name = linkedSymbol;
			type = TYPE_TEXT;
		}
		
		//----------------------------------------------------------------
		// Get the text id of the textField
		public string GetTextId()
		{
			return m_textId;
		}
		
		//----------------------------------------------------------------
		public void SetText(string textId, string addText = "", bool blink = false)
		{
			// Force no blinking
			GuiManager.instance.LocalizeTextField(m_textField, textId, addText);
			m_textId = textId;
			// Both timers are reset, so this call stops any typing or blinking started before.
			// Only when blink is true is the new text saved as m_originalText and blinking armed.
			m_timerBlink = -1;
			m_timerWriting = -1;
			if(blink)
			{
				m_originalText = m_textField.text;
				m_blinkOn = false;
				m_timerBlink = 0.0f;
			}
		}
		
		//----------------------------------------------------------------
		// Change the text of the textField progreessively, as it was being written
		public void SetTextProgressively(string textId, string addText = "", float timeCharacter = 60.0f, float timeSpace = 150.0f)
		{
			SetText(textId, addText);
			m_timeCharacter = timeCharacter;
			m_timeSpace = timeSpace;
			
			// Force blinking
			m_blinkOn = true;
			// The blink timer starts at 0, so the first Update flips m_blinkOn to false at once.
			// The cursor first appears one blink period later.
			m_timerBlink = 0.0f;
			
			m_timerWriting = 0.0f;
			
			m_originalText = m_textField.text;
			// Splitting on single spaces keeps an empty entry for each repeated space. An empty
			// word shows nothing, and typing moves to the next word after the space delay.
			m_textPhrases = m_textField.text.Split(' ');
			m_indexPhrase = 0;
			m_indexPhraseCharacter = 0;
			// The field is cleared so that nothing shows until the first tick; Update rebuilds it
			// from m_textPhrases.
			m_textField.text = "";
			
		}
		
		//----------------------------------------------------------------
		override public void Update(float dt)
		{
			// Blink timer
			if(m_timerBlink >= 0)
			{
				m_timerBlink -= dt;
				if(m_timerBlink <= 0)
				{
					m_blinkOn = !m_blinkOn;
					// After each flip the cursor keeps its state for 600 units of dt.
					m_timerBlink = 600.0f;
				}
			}
			
			if(m_timerWriting >= 0)
			{
				m_timerWriting -= dt;
				if(m_timerWriting <= 0)
				{
					// The whole string is rebuilt each tick: every finished word plus a space,
					// then the first m_indexPhraseCharacter+1 letters of the current word. For "Hi
					// yo" the ticks show "H", "Hi", "Hi y", "Hi yo", with timeCharacter between
					// letters and timeSpace before a new word.
					m_textField.text = "";
					for(int i = 0; i < m_indexPhrase; i++)
						m_textField.text += m_textPhrases[i] + " ";
					
					m_textField.text += m_textPhrases[m_indexPhrase].Substring(0, Math.Min(m_indexPhraseCharacter+1, m_textPhrases[m_indexPhrase].Length));
					if(m_blinkOn)
						m_textField.text += "_";
					
					// Prepare next character
					if( m_indexPhraseCharacter+1 < m_textPhrases[m_indexPhrase].Length)
					{
						m_indexPhraseCharacter++;
						m_timerWriting = m_timeCharacter;
						
					}
					else
					{  
						if(m_indexPhrase+1 < m_textPhrases.Length)
						{
							m_indexPhrase++;
							m_indexPhraseCharacter = 0;
							m_timerWriting = m_timeSpace;
						}
						else
							m_timerWriting = -1;
					}
				}
			}
			else  if(m_timerBlink >= 0)
			{
				// After typing ends, the cursor is detected by length. When blink is on and the
				// text has exactly the original length, an underscore is added. When blink is off,
				// any extra length is removed by restoring m_originalText.
				if(m_blinkOn)
				{
					if(m_originalText.Length == m_textField.text.Length)
						m_textField.text += "_";
				}
				else if(m_originalText.Length != m_textField.text.Length)
					m_textField.text = m_originalText;
			}
			base.Update(dt);
		}
		//----------------------------------------------------------------
		public override void Free() 
		{
			m_textField = null;
			base.Free ();
		}
	}
}
