using UnityEngine;

namespace Obnotia.Modules
{
    /// <summary>
    /// Loads a file of the application's data folder through WWW
    /// </summary>
    public class FileLoader
    {
        public const string TYPE_TEXT = "text";
        public const string TYPE_TEXTURE = "texture";

        private WWW m_www;
        private string m_url;
        private string m_type;
        private string m_text = null;
        private Texture2D m_texture = null;

        /// <summary>
        /// Why the load failed, null while it didn't fail
        /// </summary>
        public string messageError = null;

        public string text { get { return m_text; } }
        public Texture2D texture { get { return m_texture; } }

        /// <summary>
        /// Starts the load
        /// </summary>
        /// <param name="url">Path relative to Application.dataPath</param>
        /// <param name="type">TYPE_TEXT or TYPE_TEXTURE</param>
        public FileLoader(string url, string type)
        {
            m_url = url;
            m_type = type;
            m_www = new WWW("file://" + Application.dataPath + "/" + url);
        }

        /// <summary>
        /// Checks the load
        /// </summary>
        /// <returns>true when it has finished (see messageError)</returns>
        public bool Update()
        {
            if (m_www == null)
                return true;
            if (!m_www.isDone)
                return false;

            if (!string.IsNullOrEmpty(m_www.error))
                messageError = "FileLoader - Unable to load '" + m_url + "': " + m_www.error;
            else if (m_type == TYPE_TEXTURE)
                m_texture = m_www.texture;
            else
                m_text = m_www.text;
            m_www = null;
            return true;
        }
    }
}
