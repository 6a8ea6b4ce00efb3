/*
 * Spawns and moves blocks of traffic along one lane. StreetPath cuts the lane between its two
 * limit points into nine steps and seeds PathCells over them. Each Update it measures how far
 * traffic and player have closed, and after one block length it adds a PathCell: upstream for
 * lanes coming toward the player, at the far end for lanes going with the player. A PathCell
 * places up to four vehicles, moves them along its block, and destroys any that the shared
 * CheckLimit callback reports past the limit. The path frees cells left with no vehicles.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnotia.Core;
using Obnotia.Utils;

namespace Game {

    public class StreetPath {
        private const float OFFSET_Z = -60f;

        public delegate bool CheckLimit(Vector3 position); 

        private List<PathCell>m_cells;
        
        private Vector3 m_delta;
        private LevelStreet m_street;
        private float m_rotation;
        private Vector3 m_start;
        private Vector3 m_end;
        private float m_distanceToMove;
        private CheckLimit m_checkLimit;
        private bool m_isReverseVertical;
        private float m_streetSize;
        private float m_cellMovement;
        private float m_offset;
        private float m_offsetX;
        private bool m_lowPriority;
        private int m_lengthBlock;
        private float m_speed;
        private bool m_disabled;
        private bool m_isBridge;

        public StreetPath(LevelStreet street, float offset, float offsetX1, float offsetX2, ProceduralLevel.GetLimit getStart, ProceduralLevel.GetLimit getEnd, int cells, float rotation, bool even, bool isReverseVertical, float offsetCamera, bool lowPriority, bool insertSpace, float speed, bool isBridge) {
            m_street = street;
            m_rotation = rotation;
            m_offsetX = offsetX2;
            m_lowPriority = lowPriority;
            m_lengthBlock = insertSpace ? 2 : 1;
            m_speed = speed;
            m_disabled = false;
            m_isBridge = isBridge;
            
            m_offset = offsetCamera;
            m_start = getStart(offset);
            m_start.x += offsetX1;
            m_end = getEnd(offset);
            m_end.x += offsetX1;
            m_cells = new List<PathCell>();
            // Cuts the lane into nine equal steps; every position below is a multiple of this
            // vector, which points from the start callback's point to the end callback's.
            m_delta = (m_end - m_start) / cells;
            // Each lane built by CityStreet or BridgeStreet meets exactly one of these two
            // conditions, so each starts one step in.
            if (!even) {
                m_start += 1 * m_delta;
            }
            if (!isReverseVertical) {
                m_start += 1 * m_delta;
            }
            m_checkLimit = CheckPlayerLimit;
            // A new block spawns once the lane and the player have closed lengthBlock steps: two
            // with gaps, one without.
            m_distanceToMove = m_lengthBlock * m_delta.magnitude;
            m_isReverseVertical = isReverseVertical;
            // For nine cells this is six steps, the distance past m_start at which a
            // same-direction lane places its next block.
            m_streetSize = (cells - 3) * m_delta.magnitude;
            m_cellMovement = 0;
            for (int i = 0; i < cells - 1; ++i) {
                // With gaps, only i = 0, 2, 4 and 6 get a cell; without, all eight values of i do.
                // Cell i spans from step i-1 to step i past m_start.
                if (!insertSpace || (insertSpace && i % 2 == 0)) {
                    m_cells.Add(new PathCell(m_start + (i - 1) * m_delta, m_start + i * m_delta, m_checkLimit, rotation, speed, offsetX2, OFFSET_Z, lowPriority, isBridge));
                }                    
            }
        }

        public bool CheckPlayerLimit(Vector3 position) {
            // True when a vehicle is behind the player's z plus the camera offset, which makes
            // PathCell destroy it. With an offset of 2000, a side-street vehicle is dropped as
            // soon as it comes within 2000 ahead of the player.
            return position.z < m_street.playerPosition.z + m_offset;
        }

        public void Update(float dt) {
            if (!m_disabled) {
                // Tracks how far existing traffic has moved since the last spawn, so the spawn
                // point can follow it.
                m_cellMovement += dt * m_speed;
                if (m_isReverseVertical) {
                    // For a lane coming toward the player, the gap closes at traffic speed plus
                    // player speed.
                    m_distanceToMove -= dt * (m_speed + m_street.playerSpeedZ);
                    if (m_distanceToMove <= 0) {
                        m_start += m_cellMovement * m_delta.normalized;
                        // Puts the new block lengthBlock steps upstream of the moved spawn point,
                        // behind the previous block in the direction of travel.
                        m_start -= m_lengthBlock * m_delta;
                        PathCell cell = new PathCell(
                             m_start - m_delta,
                             m_start,
                             m_checkLimit,
                             m_rotation,
                             m_speed,
                             m_offsetX,
                             OFFSET_Z,
                             m_lowPriority,
                             m_isBridge
                         );
                        m_cells.Add(cell);
                        m_distanceToMove = m_lengthBlock * m_delta.magnitude;
                        m_cellMovement = 0;
                    }
                }
                else {
                    // For a lane going with the player, the gap closes only at the speed
                    // difference; if the player is slower than m_speed the counter grows and no
                    // block spawns.
                    m_distanceToMove -= dt * (m_street.playerSpeedZ - m_speed);
                    if (m_distanceToMove <= 0) {

                        m_start += m_cellMovement * m_delta.normalized;
                        m_start += m_lengthBlock * m_delta;
                        // Places the new block six steps past the advanced start, at the far end
                        // ahead of the player.
                        m_end = m_start + m_streetSize * m_delta.normalized;

                        PathCell cell = new PathCell(
                            m_end - m_delta,
                            m_end,
                            m_checkLimit,
                            m_rotation,
                            m_speed,
                            m_offsetX,
                            OFFSET_Z,
                            m_lowPriority,
                            m_isBridge
                        );
                        m_cells.Add(cell);
                        m_distanceToMove = m_lengthBlock * m_delta.magnitude;
                        m_cellMovement = 0;
                    }
                }
            }
            // This runs even after OnLowFPS stops spawning, so emptied cells are still released.
            // Iterating backward keeps RemoveAt from skipping entries, and a newly spawned empty
            // cell is dropped in the same frame.
            for (int i = m_cells.Count - 1; i >= 0; --i) {
                if (m_cells[i].vehicles == 0) {
                    m_cells[i].Free();
                    m_cells.RemoveAt(i);
                }
                else {
                    m_cells[i].Update(dt);
                }
            }
        }

        public void OnLowFPS() {
            for (int i = 0; i < m_cells.Count; ++i) {
                m_cells[i].OnLowFPS();
            }
            // The emptied cells are freed on the next Update, and no new blocks spawn after this.
            m_disabled = true;
        }

        public void Free() {
            for (int i = 0; i < m_cells.Count; ++i) {
                m_cells[i].Free();
            }
            m_cells = null;
        }
    }

    public class PathCell {

        private const int VEHICLES = 5;
        private const int COLORS = 5;
        private const int TYPES = 5;
        private const string MODEL = "vehicles/bh6_car";
        private List<GameObject> m_vehicles;
        private Vector3 m_speed;
        private StreetPath.CheckLimit m_checkLimit;


        public int vehicles {
            get {
                return m_vehicles.Count;
            }
        }

        private string[] TRUCKS = new string[]
                    {
                        "vehicles/bh6_car1_09",
                        "vehicles/bh6_car1_06",
                        "vehicles/bh6_car1_07",
                        "vehicles/bh6_car1_08",
                        "vehicles/bh6_car2_06",
                        "vehicles/bh6_car2_07",
                        "vehicles/bh6_car2_08",
                        "vehicles/bh6_car3_06",
                        "vehicles/bh6_car3_07",
                        "vehicles/bh6_car3_08",
                        "vehicles/bh6_car4_10"
                    };
        
        public PathCell(Vector3 start, Vector3 end, StreetPath.CheckLimit checkLimit, float rotation, float speed, float offsetX, float offsetZ, bool lowPriority, bool isBridge) {
                        
            // Splits the block into five slots, of which vehicles use slots 1 to 4; m_speed is a
            // velocity of the given magnitude along the block direction.
            Vector3 delta = (end - start) / VEHICLES;
            m_speed = end - start;
            m_speed = speed * m_speed.normalized;
            m_checkLimit = checkLimit;
            m_vehicles = new List<GameObject>();
            int color = -1;
            int type = -1;

            int random = 0;
            // A higher threshold leaves more slots empty: 40 for a main city lane, 60 for a
            // low-priority one, and 68 for bridge lanes, which are all low priority.
            int threshold = (isBridge ? 8 : 0) + (lowPriority ? 60 : 40);
            
            for (int i = 1; i < VEHICLES; ++i) {

                random = SCommon.GetRandom(0, 100);
                Vector3 shift = Vector3.zero;
                // An even roll moves the vehicle by (offsetX, 0, offsetZ), that is ±50 sideways
                // and 60 back along z.
                if (random % 2 == 0) {
                    shift.x += offsetX;
                    shift.z += offsetZ;
                }

                if (random >= threshold) {
                    GameObject go;
                    // Rolls from the threshold up to threshold + 19 place a truck from
                    // TRUCKS[1..10], chosen by roll mod 10, and skip the next two slots; higher
                    // rolls place a car. With threshold 40, roll 47 is odd, so there is no shift;
                    // 47 % 10 = 7 selects TRUCKS[8], "vehicles/bh6_car3_07", and the next slot
                    // used is 4.
                    if (random < threshold + 20) {
                        type = random % (TRUCKS.Length - 1);
                        go = SApplication.Instantiate(TRUCKS[type + 1], start + i * delta + shift);
                        i += 2;
                    }
                    else {
                        color = SCommon.GetRandomArrayIndex(COLORS, color);
                        type = SCommon.GetRandomArrayIndex(TYPES, type);
                        // Builds the prefab path from the 1-based colour and type; colour 2 and
                        // type 4 give "vehicles/bh6_car3_05".
                        go = SApplication.Instantiate(MODEL + (color + 1).ToString() + "_0" + (type + 1).ToString(), start + i * delta + shift);
                    }
                    go.transform.rotation = new Quaternion(0, rotation, 0, 0 );
                    m_vehicles.Add(go);
                }
            }

            // random still holds the last slot's roll. A city cell that got no vehicles and ended
            // on an even roll gets TRUCKS[0] near its start, so it is not freed at once.
            if (!isBridge && random % 2 == 0 && m_vehicles.Count == 0) {
                m_vehicles.Add(SApplication.Instantiate(TRUCKS[0], start + 0.85f * delta));
            }
        }

        public void Update(float dt) {
            for (int i = m_vehicles.Count - 1; i >= 0; --i) {
                m_vehicles[i].transform.position += dt * m_speed;
                // Iterating backward lets vehicles past the limit be destroyed and removed without
                // skipping the next one.
                if (m_checkLimit(m_vehicles[i].transform.position)) {
                    Object.Destroy(m_vehicles[i]);
                    m_vehicles.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Leaves the cell empty, which StreetPath.Update treats as the signal to free it.
        /// </summary>
        public void OnLowFPS() {
            for (int i = m_vehicles.Count - 1; i >= 0; --i) {
                Object.Destroy(m_vehicles[i]);
                m_vehicles.RemoveAt(i);
            }
        }

        public void Free() {
            for (int i = 0; i < m_vehicles.Count; ++i) {
                Object.Destroy(m_vehicles[i]);
            }
            // Reading vehicles after Free fails because the list is null, so the owning path must
            // drop the cell as well.
            m_vehicles = null;
        }
    }
}
