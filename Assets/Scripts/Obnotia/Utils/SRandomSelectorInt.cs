using System;

namespace Obnotia.Utils
{
    /// <summary>
    /// Selects a random number from a pool avoids repeating the last two selections
    /// </summary>
    public class SRandomSelectorInt
    {
        private int m_size;
        private int[] m_buffer;
        private int m_index;
        private int m_oldIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="buffer">Buffer of items to be selected</param>
        public SRandomSelectorInt(int[] buffer)
        {
            m_buffer = buffer;
            m_size = m_buffer.Length;
            m_index = SCommon.GetRandom(0, m_size);
            m_oldIndex = 0;
        }

        /// <summary>
        /// Gets a random entry from the buffer
        /// </summary>
        /// <returns>Entry</returns>
        public int GetNext()
        {
            int val = m_buffer[m_index];
            m_oldIndex = m_index;
            
            if(m_size > 2){
                m_index = SCommon.GetRandom(0, m_size);
                if(m_index == m_oldIndex){
                    // Stepping to the next slot keeps the entry just returned from coming up again
                    // on the next call; with size 5, old index 4 wraps to 0.
                    m_index = (m_index + 1) % m_size;
                }
            }else{
                // With one or two entries the selection simply alternates, or repeats when there
                // is one.
                m_index = (m_index + 1) % m_size;
            }
            
            return val;
        }

        /// <summary>
        /// Restores the last selected index
        /// </summary>
        public void Rewind()
        {
            // The next GetNext call then returns the value returned last.
            m_index = m_oldIndex;
        }
    }
}
