using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace GameCore
{
    /// <summary>
    ///     Plays a sound in 2D space. The sound volume is attenuated in respect to distance to the 'main' camera.
    ///     Pitch can be set from -1 to 1, volume in range 0 to 1.
    /// </summary>
    public class AudioSource : Transform
    {
        /// <summary>
        /// Shared across every AudioSource; counts sounds that were started and have not yet
        /// finished, capping concurrent playback at 8.
        /// </summary>
        private static int playingSources;
        private readonly SoundEffectInstance soundEffectInstance;
        private readonly float radius;
        private bool isCounted;

        /// <summary>
        ///     Sets the volume of the audio source. Value in range 0 to 1.
        /// </summary>
        public float Volume { get; set; }

        /// <summary>
        ///     Sets the pitch of the audio source. Value in range -1 to 1.
        /// </summary>
        public float Pitch { get; set; }

        /// <summary>
        ///     Returns the duration of the sound in seconds.
        /// </summary>
        public float Duration { get; }

        /// <summary>
        ///     Constructs a new audio source.
        /// </summary>
        /// <param name="soundEffect">The sound effect to play.</param>
        /// <param name="volume">Volume of the sound. Value range is 0 to 1.</param>
        /// <param name="pitch">Pitch of the sound. Value range is -1 to 1.</param>
        /// <param name="radius">The audio ear radius. This is the maximum distance a player can hear the sound.</param>
        public AudioSource(SoundEffect soundEffect, float volume = 1f, float pitch = 0f,
            float radius = 500f)
        {
            soundEffectInstance = soundEffect.CreateInstance();
            this.radius = radius;
            Volume = volume;
            Pitch = pitch;
            Duration = (float) soundEffect.Duration.TotalSeconds;
        }

        public override void Awake()
        {
            // Past the cap the sound is never played, so its state stays Stopped and the first
            // Update disposes and destroys it without touching the count.
            if (playingSources < 8)
            {
                // The volume is set before Play so the first audible frame is already attenuated.
                ApplyAttenuation();
                playingSources++;
                isCounted = true;
                soundEffectInstance.Play();
            }


            base.Awake();
        }

        public override void Update()
        {
            if (soundEffectInstance.State == SoundState.Stopped)
            {
                // Only sources that incremented the counter may decrement it.
                if (isCounted)
                {
                    playingSources--;
                }

                if (playingSources < 0)
                {
                    playingSources = 0;
                }

                soundEffectInstance.Dispose();
                Destroy();
            }
            else
            {
                ApplyAttenuation();
                soundEffectInstance.Pitch = Pitch;
            }

            base.Update();
        }

        /// <summary>
        /// Linear falloff from the main camera: with radius 500 and Volume 1, a source 250 away
        /// plays at 0.5, and anything at or past 500 plays at 0.
        /// </summary>
        private void ApplyAttenuation()
        {
            float distance = (Position - Camera.main.Position).Length();
            distance = Mathf.Clamp(distance, 0, radius);
            soundEffectInstance.Volume = Volume * (1 - distance / radius);
        }

        public override void OnDrawGizmos()
        {
            Gizmos.DrawTexture(Gizmos.Icons.audioSourceIcon, Position);
            base.OnDrawGizmos();
        }
    }
}
