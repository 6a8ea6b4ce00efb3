/*
 * Builds bridge track segments from a static queue of model indices that every instance shares.
 * StartSection queues the entry pieces 0–1 and the loop pieces 2–7, and each constructor takes the
 * front index. When the queue empties, it refills with the loop, sometimes preceded by the exit
 * pieces 8–9 and the entry pieces again. ScheduleEndSection stops the refills and appends the exit
 * pieces; after those, HasSections turns false and ProceduralLevel goes back to city segments.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnotia.Core;
using Obnotia.Utils;

namespace Game {    

    public class SegmentBridge : SegmentLevel {
        private static int m_counter = 0;
        private static List<int> m_sections = null;
        private static bool m_stopLoop = false;
        private const int INDEX_START_LOOP = 2;
        private const int LOOP_SECTIONS = 6;

        // Optimización de las piezas de los puentes
        private static string[] BridgeModels = new string[] 
                    {
                        "scenes/bh6_bridge_01",
                        "scenes/bh6_bridge_02",
                        "scenes/bh6_bridge_03",
                        "scenes/bh6_bridge_04",
                        "scenes/bh6_bridge_05",
                        "scenes/bh6_bridge_06",
                        "scenes/bh6_bridge_07",
                        "scenes/bh6_bridge_08",
                        "scenes/bh6_bridge_15",
                        "scenes/bh6_bridge_16"
                    };
        public SegmentBridge(Vector3 start) : base(start) {
            // Precondition: the queue is non-empty. ProceduralLevel only builds a bridge after
            // HasSections returns true.
            int index = m_sections[0];
            m_sections.RemoveAt(0);
            if (!m_stopLoop && m_sections.Count == 0) {
                // When the roll is below 50 the refill is 8, 9, 0, 1, then 2..7 (exit, re-entry,
                // loop); otherwise it is just 2..7.
                if (SCommon.GetRandom(0, 100) < 50) {
                    for (int i = INDEX_START_LOOP + LOOP_SECTIONS; i < BridgeModels.Length; ++i) {
                        m_sections.Add(i);
                    }

                    for (int i = 0; i < INDEX_START_LOOP; ++i) {
                        m_sections.Add(i);
                    }
                }
                for (int i = INDEX_START_LOOP; i < INDEX_START_LOOP + LOOP_SECTIONS; ++i) {
                    m_sections.Add(i);
                }
            }

            SApplication.Warn("SegmentBridge: " + BridgeModels[index]);

            m_model = SApplication.Instantiate(BridgeModels[index], start);
            // The counter keeps names unique, so the Find path below resolves to this copy's
            // BH6_conect child, whose position becomes the segment end.
            m_model.name = "_bridge_" + m_counter;
            m_model.isStatic = true;
            ++m_counter;

            GameObject go = GameObject.Find(m_model.name + "/BH6_conect");
            end = go.transform.position;
        }

        public static void StartSection() {
            if (m_sections != null) {
                m_sections = null;
            }
            m_sections = new List<int>();
            for (int i = 0; i < INDEX_START_LOOP + LOOP_SECTIONS; ++i) {
                m_sections.Add(i);
            }
            m_stopLoop = false;
        }

        public static void ScheduleEndSection() {
            if (m_sections != null && !m_stopLoop) {
                m_stopLoop = true;
                // INDEX_START_LOOP + LOOP_SECTIONS is 8, so this appends the exit pieces 8 and 9.
                for (int i = INDEX_START_LOOP + LOOP_SECTIONS; i < BridgeModels.Length; ++i) {
                    m_sections.Add(i);
                }
            }
        }

        public static bool HasSections() {
            return m_sections != null && m_sections.Count > 0;
        }

        public static void RemoveSections() {
            m_sections = null;
            m_counter = 0;
        }
    }
}
