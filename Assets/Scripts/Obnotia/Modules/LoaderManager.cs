using System.Collections;
using System.Collections.Generic;
using Obnotia.Data;
using Obnotia.Utils;
using UnityEngine;

namespace Obnotia.Modules
{
    /// <summary>
    /// Loads a manifest (JSON) of the application's data folder and then every file it lists:
    /// { "files": [ { "id": "config", "url": "data/game_data.json", "type": "text" }, ... ], ...settings... }
    /// The loads are checked on each Update().
    /// </summary>
    public class LoaderManager
    {
        public delegate void LoaderCallback(FileLoader loader);

        /// <summary>
        /// Called with the manifest's loader when every file is loaded
        /// </summary>
        public LoaderCallback callbackComplete = null;

        /// <summary>
        /// Called with the loader that failed (see FileLoader.messageError); the load stops
        /// </summary>
        public LoaderCallback callbackError = null;

        private string m_url;
        private FileLoader m_manifest = null;
        private Hashtable m_settings = null;
        private Dictionary<string, FileLoader> m_files = new Dictionary<string, FileLoader>();
        private bool m_isLoading = false;

        /// <summary>
        /// The decoded manifest
        /// </summary>
        public Hashtable settings { get { return m_settings; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of the manifest in Application.dataPath</param>
        /// <param name="extension">Its extension</param>
        public LoaderManager(string name, string extension)
        {
            m_url = name + "." + extension;
        }

        /// <summary>
        /// Starts loading the manifest
        /// </summary>
        public void Load()
        {
            m_manifest = new FileLoader(m_url, FileLoader.TYPE_TEXT);
            m_isLoading = true;
        }

        public void Update()
        {
            if (!m_isLoading)
                return;

            if (m_settings == null)
            {
                if (!m_manifest.Update())
                    return;
                if (m_manifest.messageError == null)
                    ReadManifest();
                if (m_manifest.messageError != null)
                {
                    OnError(m_manifest);
                    return;
                }
            }

            foreach (FileLoader loader in m_files.Values)
            {
                if (!loader.Update())
                    return;
                if (loader.messageError != null)
                {
                    OnError(loader);
                    return;
                }
            }

            m_isLoading = false;
            if (callbackComplete != null)
                callbackComplete(m_manifest);
        }

        /// <summary>
        /// Text of a file of type "text", null if there isn't such file
        /// </summary>
        public string GetStringData(string id)
        {
            FileLoader loader;
            return m_files.TryGetValue(id, out loader) ? loader.text : null;
        }

        /// <summary>
        /// Texture of a file of type "texture", null if there isn't such file
        /// </summary>
        public Texture2D GetTextureData(string id)
        {
            FileLoader loader;
            return m_files.TryGetValue(id, out loader) ? loader.texture : null;
        }

        public void Free()
        {
            m_isLoading = false;
            m_manifest = null;
            m_settings = null;
            m_files.Clear();
            callbackComplete = null;
            callbackError = null;
        }

        private void ReadManifest()
        {
            Hashtable manifest = MiniJSON.JsonDecode(m_manifest.text) as Hashtable;
            ArrayList files = manifest != null ? manifest["files"] as ArrayList : null;
            if (files == null)
            {
                m_manifest.messageError = "LoaderManager - Invalid manifest '" + m_url + "' (MiniJSON error index " + MiniJSON.GetLastErrorIndex() + ": " + MiniJSON.GetLastErrorSnippet() + ")";
                return;
            }

            m_settings = manifest;
            foreach (Hashtable file in files)
                m_files[SCommon.GetString(file, "id")] = new FileLoader(SCommon.GetString(file, "url"), SCommon.GetString(file, "type"));
        }

        private void OnError(FileLoader loader)
        {
            m_isLoading = false;
            if (callbackError != null)
                callbackError(loader);
        }
    }
}
