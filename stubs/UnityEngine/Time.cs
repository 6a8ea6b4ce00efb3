// Stands in for Unity's Time: the frame's times, set by the frame loop (EnginePlumbing.RunFrame) from the
// player's frame length. deltaTime and time are scaled by timeScale; the unscaled ones are not.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float frameLength)
        {
            unscaledDeltaTime = frameLength;
            deltaTime = frameLength * timeScale;
            time += deltaTime;
            unscaledTime += frameLength;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
        }
    }
}
