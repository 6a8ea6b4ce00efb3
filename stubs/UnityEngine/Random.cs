// Stand-in for Unity's Random, backed by a seeded System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_random = new System.Random(Environment.TickCount);

        static float Next(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }

        // A uniform random point inside the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 p;
                do { p = new Vector3(Next(-1f, 1f), Next(-1f, 1f), Next(-1f, 1f)); } while (p.x * p.x + p.y * p.y + p.z * p.z > 1f);
                return p;
            }
        }
    }
}
