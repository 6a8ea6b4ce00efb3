/*
 * City track segment: picks one of twelve terrain prefabs at random, places it at the given start,
 * and takes its end from the prefab's BH6_conect child.
 */
using UnityEngine;
using Obnotia.Core;
using Obnotia.Utils;

namespace Game {
    public class SegmentCity : SegmentLevel {
        private static int m_index = -1;
        private static int m_counter = 0;
        
        // Optimización de los terrenos
        private string[] TerrainModels = new string[] 
                    {
                        "scenes/bh6_city_01_1",
                        "scenes/bh6_city_01_2",
                        "scenes/bh6_city_01_3",
                        "scenes/bh6_city_01_4",
                        "scenes/bh6_city_02_1",
                        "scenes/bh6_city_02_2",
                        "scenes/bh6_city_02_3",
                        "scenes/bh6_city_02_4",
                        "scenes/bh6_city_03_1",
                        "scenes/bh6_city_03_2",
                        "scenes/bh6_city_03_3",
                        "scenes/bh6_city_03_4",
                    };

        public SegmentCity(Vector3 start) : base(start) {
            // The previous pick is passed back in through the static m_index, which all city
            // segments share.
            m_index = SCommon.GetRandomArrayIndex(TerrainModels.Length, m_index);
            m_model = SApplication.Instantiate(TerrainModels[m_index], start);
            // The counter gives each copy a unique name, so the path search below finds this
            // copy's connector and not another segment's.
            m_model.name = "_cell_" + m_counter;
            m_model.isStatic = true;
            ++m_counter;

            GameObject go = GameObject.Find(m_model.name+"/BH6_conect");
            end = go.transform.position;
        }

        
    }
}
