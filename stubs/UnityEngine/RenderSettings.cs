// Stands in for Unity's RenderSettings and FogMode: the scene's fog, ambient light and sky, kept, not rendered.
namespace UnityEngine
{
    /// <summary>
    /// Unity's FogMode also has Linear = 1, which is absent here, so the default(FogMode) that
    /// Reset assigns is 0, a value with no name.
    /// </summary>
    public enum FogMode { Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
        public static FogMode fogMode { get; set; }
        public static float fogDensity { get; set; }
        public static Color ambientLight { get; set; }
        public static Material skybox { get; set; }
        public static float haloStrength { get; set; }
        public static float flareStrength { get; set; }
        public static float flareFadeSpeed { get; set; }

        internal static void Reset()
        {
            fogColor = ambientLight = default(Color);
            fogMode = default(FogMode);
            fogDensity = haloStrength = flareStrength = flareFadeSpeed = 0f;
            skybox = null;
        }
    }
}
