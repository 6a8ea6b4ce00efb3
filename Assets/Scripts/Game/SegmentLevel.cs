/*
 * Base track segment holding a start, an end and its model; Update slides the model and both
 * endpoints back along z by the player's per-frame increment, and Free destroys the model.
 */
using UnityEngine;
using Obnotia.Core;
using Obnotia.Utils;

namespace Game {
    public class SegmentLevel {
        public Vector3 start;
        public Vector3 end;
        protected GameObject m_model;

        public SegmentLevel(Vector3 start) {
            this.start = start;
        }

        public void Update(float dt) {
            
            Vector3 pos = m_model.transform.position;
            pos.z -= PlayerEndless.frameIncrementZ;
            m_model.transform.position = pos;

            end.z -= PlayerEndless.frameIncrementZ;
            start.z-= PlayerEndless.frameIncrementZ;
            
        }

        public void Free() {
            Object.Destroy(m_model);
            m_model = null;
        }
    }
}
