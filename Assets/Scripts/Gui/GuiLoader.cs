/*
 * Shows a progress bar while a streamed scene downloads, then hands the scene and screen to
 * GuiManager. Callers set the static sceneToLoad and screenToLoad before constructing the loader,
 * and Update polls streaming progress until the level can be loaded.
 */
using pumpkin.display;
using pumpkin.swf;
using UnityEngine;

namespace Gui
{
    class GuiLoader : GuiScreen
    {
        public static string sceneToLoad = "";
        public static int screenToLoad = 0;
        protected bool m_streamingInProgress;
        protected MovieClip m_progressBar;
        protected int m_percentLoaded;

        /// <summary>
        /// Stores the stream progress at construction and uses it as the zero point, so the bar
        /// spans only the remaining download.
        /// </summary>
        private float m_initStreamLoaded;
        private int m_totalFramesLoader;

        public GuiLoader(string nameClip)
            : base(nameClip)
        {
            m_percentLoaded = 0;
            m_progressBar = GetChild<MovieClip>("mcBarLoading");
            m_progressBar.gotoAndStop(1);
            m_initStreamLoaded = Application.GetStreamProgressForLevel(sceneToLoad);
            m_streamingInProgress = true;
            m_totalFramesLoader = m_progressBar.totalFrames;
        }
        public override void Update(float dt)
        {
            base.Update(dt);
            if (m_streamingInProgress)
            {
                if (Application.CanStreamedLevelBeLoaded(sceneToLoad))
                {
                    m_progressBar.gotoAndStop((uint)m_totalFramesLoader);
                    m_streamingInProgress = false;

                    // The statics are copied and reset before LoadScene, so a later loader does
                    // not reuse this request.
                    string _sceneToLoad = sceneToLoad;
                    int _screenToLoad = screenToLoad;
                    sceneToLoad = "";
                    screenToLoad = 0;

                    GuiManager.instance.LoadScene(_sceneToLoad, _screenToLoad);
                }
                else
                {
                    // Scales the progress made since construction onto the bar's frames. With 100
                    // frames, a start of 0.2 and a current value of 0.6 give 100 * 0.4 / 0.8 = 50.
                    m_percentLoaded = (int)(m_totalFramesLoader * (Application.GetStreamProgressForLevel(sceneToLoad) - m_initStreamLoaded) / (1 - m_initStreamLoaded));
                    m_progressBar.gotoAndStop((uint)m_percentLoaded);
                }
            }
        }
    }
}
