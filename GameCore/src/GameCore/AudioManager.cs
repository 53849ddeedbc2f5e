namespace GameCore
{
    public static class AudioManager
    {
        private static float masterVolume = 1f;
        private static float effectVolume = 1f;
        private static float musicVolume = 1f;

        /// <summary>
        ///     The master volume controls the overall volume of the game. It can be used for effects and music.
        /// </summary>
        public static float MasterVolume
        {
            get => masterVolume;
            // Stored values are clamped to 0..1.
            set => masterVolume = Mathf.Clamp01(value);
        }

        /// <summary>
        ///     The volume of sound effects on top of the master volume.
        /// </summary>
        public static float EffectVolume
        {
            // Reads return the product with master, so writing a read value back compounds it:
            // master 0.5, effect 1 reads 0.5, and storing that makes the next read 0.25.
            get => MasterVolume * effectVolume;
            set => effectVolume = Mathf.Clamp01(value);
        }

        /// <summary>
        ///     The volume of music on top of the master volume.
        /// </summary>
        public static float MusicVolume
        {
            get => MasterVolume * musicVolume;
            set => musicVolume = Mathf.Clamp01(value);
        }
    }
}
