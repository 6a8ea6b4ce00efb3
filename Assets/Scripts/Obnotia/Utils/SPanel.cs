/*
 * Keeps a rolling text log of at most a set number of lines and draws it with Unity's
 * immediate-mode GUI in a fixed screen rectangle, with a title label above it. Write appends a
 * line and trims the oldest ones. OnGUI has to be called from a MonoBehaviour's OnGUI every GUI
 * pass to draw the current text.
 */
using UnityEngine;
using Obnotia.Utils;

namespace Obnotia.Utils {
    /**
     * Use this class to display status values in a corner of the screen
     */ 
    public class SPanel {
        private const float SIZE_LINE = 15.5f;
        public bool enabled;

        private int m_x, m_y;
        private int m_width;
        private float m_height;

        private Rect m_boundsBg, m_boundsTitle, m_boundsBody;
        private int m_lineCounter, m_numLines;
        private string m_message;
        private string m_title;

        #region 
        /*constructores*/

        public SPanel ( int x, int y, int width, int lines, string title = "") {
            m_x = x;
            m_y = y;
            m_numLines = lines;
            m_width = width;
            // The panel allows one line for the title plus 1.5 line heights per log line. With 4
            // lines this is (4 × 1.5 + 1) × 15.5 = 108.5.
            m_height = (m_numLines * 1.5f + 1) * SIZE_LINE;
            m_boundsBg = new Rect(m_x, m_y, m_width, m_height);
            m_boundsTitle = new Rect (m_x, m_y, m_width, 17.5f);
            m_boundsBody = new Rect (m_x, m_y + SIZE_LINE, m_width, SIZE_LINE * m_numLines * 1.5f);

            m_title = (title != "")? title: "LOG";

            enabled = true;
        }
        #endregion
        
        #region 
        /*public funcs*/
        public void Write (string message) 
        {
            m_message += message + "\n";

            // Only non-empty lines are counted, so a message with embedded newlines counts as
            // several lines. Each pass of the loop cuts up to the first newline. With a limit of 3
            // and 4 lines stored, one pass drops the oldest line.
            string[] tmp = m_message.Split (new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
            m_lineCounter = tmp.Length;
            int tmpIndex = 0;
            while (m_lineCounter > m_numLines) {
                tmpIndex = m_message.IndexOf ("\n");
                m_message = m_message.Substring (tmpIndex + 1);
                m_lineCounter--;
            }
            
        }

        public void OnGUI()
        {
            if(!enabled)
                return;

            // GUI.skin.label is the shared label style, so its size and color are saved here and
            // restored after drawing. This keeps other labels drawn later in the frame unchanged.
            GUIStyle tmpStyle = GUI.skin.label;
            int tmpSize = tmpStyle.fontSize;
            Color tmpColor = tmpStyle.normal.textColor;
            tmpStyle.fontSize = 11;
            tmpStyle.normal.textColor = Color.red;
            
            GUI.Label (m_boundsTitle, m_title);
            GUI.Label (m_boundsBody, m_message);
            
            tmpStyle.fontSize = tmpSize;
            tmpStyle.normal.textColor = tmpColor;
        }
        #endregion
    }
}
