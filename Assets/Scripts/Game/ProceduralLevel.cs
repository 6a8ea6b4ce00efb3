/*
 * Builds and keeps up an endless track: a window of four chained terrain segments (city blocks or
 * bridge pieces), traffic streets laid along them, four fog layers ahead of the camera and, in
 * bridge mode, a sea plane. The constructor must queue bridge sections before adding segments, and
 * add segments before streets, because streets read segment endpoints through the GetLimit
 * callbacks. OnPlayerMove recycles the oldest segment once the player passes it. Update keeps fog
 * and sea tied to the camera and advances traffic. Free releases everything, including the bridge
 * section queue that all SegmentBridge instances share.
 */
#pragma warning disable 162 // Eliminando warnings de unreachable code
using UnityEngine;
using System.Collections.Generic;
using Obnotia.Core;
using Obnotia.Utils;

namespace Game {

    public class ProceduralLevel {
        private const int SEGMENTS = 4;
        private const float FOG_RELATIVE_CAMERA = 5500f;
        /// <summary>
        /// 5500 / 11 = 500, the z spacing between fog layers in Update.
        /// </summary>
        private const float FOG_RELATIVE_FOG = FOG_RELATIVE_CAMERA / 11f;
        private const float FOG_LAYERS = 4;
        /// <summary>
        /// Maps an x offset to a segment boundary point moved sideways by that offset; StreetPath
        /// calls it in its constructor to place a lane's two ends.
        /// </summary>
        public delegate Vector3 GetLimit(float offset);

        private LevelEndless m_level;
        private List<SegmentLevel> m_segments;
        private Vector3 m_origin;
        private Vector3 m_nextOrigin;
        private List<LevelStreet> m_streets;
        private bool m_bridgeStarted = false;
        // Particulas del fondo
        protected List<UnityEngine.GameObject> m_fog;

        protected GameObject m_sea=null;
        

        public ProceduralLevel( LevelEndless level, Vector3 origin, bool isBridge) {
            m_level = level;
            m_origin = origin;
            // Lowering the origin here carries the terrain offset into every segment through the
            // end-to-start chain.
            m_origin.y -= GameDemo.settings.terrainYOffset;
            m_nextOrigin = m_origin;
            // Must run before the segment loop, because AddSegment picks a bridge piece whenever
            // SegmentBridge.HasSections is true.
            if (isBridge) {
                StartBridgeSegments();
            }
            m_segments = new List<SegmentLevel>();
            for (int i = 0; i < SEGMENTS; ++i) {
                AddSegment();
            }

            // Streets
            m_streets = new List<LevelStreet>();
            if (!isBridge) {
                // Ciudad
                int cuts = 2;
                // With cuts = 2, pos runs from -2 to 2, giving five streets at x offsets -2000,
                // -1000, 0, 1000 and 2000 with camera offsets 2000, 500, 0, 500 and 2000. Only the
                // centre street (pos 0) is not low priority.
                for (int i = 0, pos = (-cuts); i < 2 * cuts + 1; ++i, ++pos) {
                    m_streets.Add(new CityStreet(this, 1000f * pos, GetStreetsStart, GetStreetsEnd, 500 * pos * pos, pos != 0, isBridge));
                }
            }
            else {
                // Puente
                m_streets.Add(new BridgeStreet(this, GetStreetsStart, GetBridgeEnd, isBridge));
            }




            m_fog = new List<GameObject>();

            Vector3 FogCamPos = m_level.cameraPosition;
            string fogFileName1 = "scenes/";
            string fogFileName2 = "scenes/";
            if ( GameDemo.indexScene == 1 ) 
            { 
                fogFileName1 += "fog3";
                fogFileName2 += "fog4";
            }
            else
            { 
                fogFileName1 += "Fog01";
                fogFileName2 += "Fog02";
            }

            // Crear fog con la posición de la camara y tomar escencia de esa posición            
            for( int i = 1; i <= FOG_LAYERS; ++i )
            { 
                FogCamPos.z += FOG_RELATIVE_CAMERA;
                GameObject goFog = SApplication.Instantiate(i < FOG_LAYERS ? fogFileName1 : fogFileName2);
                goFog.transform.position = FogCamPos;
                m_fog.Add(goFog);
            }
        }

        public Vector3 GetPlayerPosition() {
            return m_level.playerPosition;
        }

        public float GetPlayerSpeedZ() {
            return m_level.playerSpeedZ;
        }

        public Vector3 GetStreetsStart(float offset) {
            Vector3 p = m_segments[0].start;
            return new Vector3(p.x + offset, p.y, p.z);
        }

        public Vector3 GetStreetsEnd(float offset) {
            Vector3 p = m_segments[1].end;
            return new Vector3(p.x + offset, p.y, p.z);
        }

        public Vector3 GetBridgeEnd(float offset) {
            Vector3 p = m_segments[2].end;
            return new Vector3(p.x + offset, p.y, p.z);
        }

        public void OnLowFPS() {
            for (int i = 0; i < m_streets.Count; ++i) {
                m_streets[i].OnLowFPS();
            }
        }

        public void StartBridgeSegments() {
            // Repeated calls do nothing while a bridge is active; the sea plane is created once
            // and stays after StopBridgeSegments.
            if (!m_bridgeStarted) {
                SApplication.Warn("StartBridgeSegments");
                m_bridgeStarted = true;
                SegmentBridge.StartSection();
                
                // Instanciar el mar
                Vector3 seaPosition = m_level.cameraPosition;
                seaPosition.y = 0f;
                if (m_sea == null)
                    m_sea = SApplication.Instantiate("scenes/water_plane2", seaPosition);
            }
        }

        public void StopBridgeSegments() {
            if (m_bridgeStarted) {
                SApplication.Warn("StopBridgeSegments");
                m_bridgeStarted = false;
                // Pieces already queued still get built, so the track turns back to city only once
                // the queue drains.
                SegmentBridge.ScheduleEndSection();
            }
        }

        private void AddSegment() {
            SegmentLevel segment;
            if (SegmentBridge.HasSections()) {
                segment = new SegmentBridge(m_nextOrigin);
            } else {
                segment = new SegmentCity(m_nextOrigin);
            }
            m_segments.Add(segment);
            // Chains segments so each one starts at the previous one's connector point.
            m_nextOrigin = segment.end;
        }

        // player position
        public void OnPlayerMove(Vector3 position) {
            // At most one segment is recycled per call, which keeps the window at four.
            if (position.z >= m_segments[0].end.z) {
                m_segments[0].Free();
                m_segments.RemoveAt(0);
                AddSegment();
            }
        }

        // fog position
        public void Update(float dt) {
            Vector3 pos = m_level.cameraPosition;
            pos.z += FOG_RELATIVE_CAMERA;
            for (int i = 0; i < m_fog.Count; i++) {
                m_fog[i].transform.position = pos;
                pos.z += FOG_RELATIVE_FOG;
            }
            if (m_sea != null) {
                pos = m_level.cameraPosition;
                pos.y = 0f;
                m_sea.transform.position = pos;
            }
            for (int i = 0; i < m_streets.Count; ++i) {
                m_streets[i].Update(dt);
            }
        }

        public void Free() {
            if (SegmentBridge.HasSections()) {
                // Clears the static queue and counter, so a later level does not inherit this
                // level's bridge state.
                SegmentBridge.RemoveSections();
            }
            for (int i = 0; i < m_fog.Count; i++) {
                UnityEngine.Object.Destroy(m_fog[i]);
            }
            m_fog = null;
            SApplication.DestroyAndNull(ref m_sea);

            for (int i = 0; i < m_streets.Count; ++i) {
                m_streets[i].Free();
            }
            m_streets = null;
            for (int i = 0; i < m_segments.Count; ++i) {
                m_segments[i].Free();
            }
            m_segments = null;
            // Every list is nulled, so the level cannot be used after Free.
            m_level = null;
        }
    }

}

#pragma warning restore 162
