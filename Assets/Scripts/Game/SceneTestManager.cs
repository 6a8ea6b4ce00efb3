/*
 * A MonoBehaviour whose Start finds the object named "MainCamera" and stores it with its starting
 * position; OnGUI and Update do nothing with either.
 */
using UnityEngine;

namespace Game
{
    class SceneTestManager : MonoBehaviour
    {
        protected Vector3 m_cameraPosition;
        protected GameObject m_camera;

        public void Start()
        {
            this.m_camera = GameObject.Find("MainCamera");
            this.m_cameraPosition = this.m_camera.transform.position;
        }

        public void OnGUI()
        {
        }

        public void Update()
        {
            float deltaTime = Time.deltaTime;

        }
    }
}
