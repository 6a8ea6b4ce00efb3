/*
 * A text control that loads a library symbol into a placeholder clip and shows localized text in
 * its txtInfo field, keeping the current text when the symbol is swapped.
 */
using System;

using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

namespace Gui.controls
{
	internal class GuiText2 : GuiControl
	{
		protected String m_textId;
		protected TextField m_textField;
		protected string m_clipName;

		public GuiText2(MovieClip clip, string linkedSymbol, string textId = "")
			:base(clip)
		{
			// ChangeClip runs before the text field is looked up, so its text-copy step is skipped
			// here.
			ChangeClip(linkedSymbol);
			m_textId = textId;
			// The symbol must contain a TextField named txtInfo; mouse input on it is turned off.
			m_textField = m_child.getChildByName<TextField>("txtInfo");
			m_textField.mouseEnabled = false;
			m_textField.mouseChildrenEnabled = false;
			if (m_textId.Length > 0)
			{
				GuiManager.instance.LocalizeTextField(m_textField, m_textId, "");
			}
			type = GuiControl.TYPE_TEXT_2;
		}
		
		public void ChangeClip(string clipName)
		{
			m_clipName = clipName;
			ChangeChild(m_clipName);
		}
		
		public void ChangeChild(string idChild)
		{
			if (m_child != null)
			{
				m_clip.removeChild(m_child);
			}
			m_child = new MovieClip((m_clip.parent as MovieClip).swfUri.swf, idChild);
			m_clip.addChild(m_child);
			m_child.visible = m_visible;
			// On a later swap, the current text is copied onto the new symbol's txtInfo.
			if (m_textField != null)
			{
				string text = m_textField.text;
				m_textField = m_child.getChildByName<TextField>("txtInfo");
				m_textField.mouseEnabled = false;
				m_textField.mouseChildrenEnabled = false;
				m_textField.text = text;
			}
		}

		/// <summary>
		/// Localizes the field first, then records the new id.
		/// </summary>
		public void SetText(string textId, string addText = "")
		{
			GuiManager.instance.LocalizeTextField(m_textField, textId, addText);
			m_textId = textId;
		}

		public override void Free ()
		{
			m_textField = null;
			base.Free ();
		}
	}
}
