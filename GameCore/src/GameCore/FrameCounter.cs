/*
 * Counts Update calls per second of unscaled time: UpdateTime feeds the clock, and Framerate holds
 * the count from the last full second.
 */
namespace GameCore
{
    public static class FrameCounter
    {
        public static int Framerate { get; private set; }
        private static int renderedFrames;
        private static float elapsedTime;

        public static void Update()
        {
            renderedFrames++;

            if (elapsedTime >= 1)
            {
                Framerate = renderedFrames;
                renderedFrames = 0;
                // Subtracting one second keeps any overshoot for the next count.
                elapsedTime -= 1;
            }
        }

        public static void UpdateTime()
        {
            elapsedTime += Time.UnscaledDeltaTime;
        }
    }
}
