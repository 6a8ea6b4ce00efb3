/*
 * Groups the traffic lanes (StreetPath objects) of one street and passes the level's Update,
 * OnLowFPS and Free calls to each lane in list order. Lanes ask this class for the player's
 * position and forward speed, and it reads both from the owning ProceduralLevel. CityStreet builds
 * one pair of opposite lanes at a given x offset. BridgeStreet builds three pairs spread across
 * the deck.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnotia.Core;
using Obnotia.Utils;

namespace Game {

    /// <summary>
    /// The base constructor leaves m_paths null, so each subclass constructor must fill it; Update,
    /// OnLowFPS and Free all iterate it.
    /// </summary>
    public class LevelStreet {
        protected const int CELLS_Z = 9; // (static) Cells a usar por cada bloque Z
        protected const float OFFSET_X = 35f; // (static) Medio ancho de cada carril
        protected const float OFFSET_TRACK = 50f; // Medio ancho de la vía
        protected const float SPEED = 0.15f; // Velocidad del avance de los objetos
        protected ProceduralLevel m_level;
        protected List<StreetPath> m_paths;

        public UnityEngine.Vector3 playerPosition {
            get {
                return m_level.GetPlayerPosition();
            }
        }

        public float playerSpeedZ {
            get {
                return m_level.GetPlayerSpeedZ();
            }
        }

        
        public LevelStreet(ProceduralLevel level) {
            m_level = level;
        }

        public void OnLowFPS() {
            for (int i = 0; i < m_paths.Count; ++i) {
                m_paths[i].OnLowFPS();
            }
        }

        public void Update(float dt) {
            for (int i = 0; i < m_paths.Count; ++i) {
                m_paths[i].Update(dt);
            }
        }

        public void Free() {
            for (int i = 0; i < m_paths.Count; ++i) {
                m_paths[i].Free();
            }
            // The list is null after Free, so no other method may be called on this street
            // afterwards.
            m_paths = null;
        }
    }

    public class CityStreet : LevelStreet {

        /// <summary>
        /// Both lanes take the same limit callbacks with start and end swapped, so their step
        /// vectors point opposite ways. The first lane runs away from the player at 0.15 with
        /// rotation 0. The second runs toward the player at 0.18 with rotation 180. Both leave gap
        /// blocks.
        /// </summary>
        public CityStreet(ProceduralLevel level, float offset, ProceduralLevel.GetLimit getStart, ProceduralLevel.GetLimit getEnd, float offsetCamera, bool lowPriority, bool isBridge) : base(level) {
            m_paths = new List<StreetPath>();
            // Bucle - Vehiculos en dirección contraria
            m_paths.Add(new StreetPath(this, offset, -OFFSET_X, -OFFSET_TRACK, getStart, getEnd, CELLS_Z, 0, true, false, offsetCamera, lowPriority, true, SPEED, isBridge));
            // Bucle + Vehiculos en dirección al jugador
            m_paths.Add(new StreetPath(this, offset, OFFSET_X, OFFSET_TRACK, getEnd, getStart, CELLS_Z, 180, false, true, offsetCamera, lowPriority, true, 0.18f, isBridge));
        }
    }

    public class BridgeStreet : LevelStreet {
        private const float OFFSET_X1 = 120f;
        private const float OFFSET_X2 = 60f; 

        public BridgeStreet(ProceduralLevel level, ProceduralLevel.GetLimit getStart, ProceduralLevel.GetLimit getEnd, bool isBridge) : base(level) {
            m_paths = new List<StreetPath>();
            // Bucle - Vehiculos en dirección contraria
            for (int i = 0; i < 3; ++i) {
                // Lane centres sit at ±(60 + 120·i), that is ±60, ±180 and ±300, with no camera
                // offset and no gap blocks.
                m_paths.Add(new StreetPath(this, 0, -OFFSET_X2 - OFFSET_X1 * i, -OFFSET_TRACK, getStart, getEnd, CELLS_Z, 0, true, false, 0, true, false, SPEED, isBridge));
                // Bucle + Vehiculos en dirección al jugador
                m_paths.Add(new StreetPath(this, 0, OFFSET_X2 + OFFSET_X1 * i, OFFSET_TRACK, getEnd, getStart, CELLS_Z, 180, false, true, 0, true, false, 0.20250002f, isBridge));
            }
        }
    }

}
