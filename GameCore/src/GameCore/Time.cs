/*
 * Time keeps per-frame timing from GameTime, in both a scaled and an unscaled form. UpdateTime
 * must be called once per frame. DeltaTime and TotalTime follow TimeScale, while the unscaled
 * values come straight from the game clock.
 */
using Microsoft.Xna.Framework;

namespace GameCore
{
    public static class Time
    {
        public static float DeltaTime { get; private set; }
        public static float TotalTime { get; private set; }
        public static float TimeScale
        {
            get
            {
                return timeScale;
            }
            set
            {
                // Negative scales are clamped to 0, which freezes scaled time instead of running
                // it backwards.
                if (value < 0)
                {
                    timeScale = 0;
                }
                else
                {
                    timeScale = value;
                }
            }
        }
        public static float UnscaledDeltaTime { get; private set; }
        public static float UnscaledTotalTime { get; private set; }

        public static void UpdateTime(GameTime gameTime)
        {
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            float totalTime = (float)gameTime.TotalGameTime.TotalSeconds;
            DeltaTime = deltaTime * timeScale;
            // TotalTime is accumulated from scaled deltas, so it stops advancing while TimeScale
            // is 0.
            TotalTime += DeltaTime;
            UnscaledDeltaTime = deltaTime;
            // The unscaled total is copied from the game clock rather than summed.
            UnscaledTotalTime = totalTime;
        }

        static float timeScale = 1;
    }
}
