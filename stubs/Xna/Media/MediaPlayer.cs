// Stand-in for the XNA Framework 3.1: plays songs. Silent; it keeps its state and volume.
namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// The media player. A song plays until stopped; nothing ends by itself.
    /// </summary>
    public static class MediaPlayer
    {
        private static MediaState state = MediaState.Stopped;
        private static float volume = 1.0f;

        public static MediaState State
        {
            get { return state; }
        }

        public static float Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        public static void Play(Song song)
        {
            state = MediaState.Playing;
        }

        public static void Pause()
        {
            if (state == MediaState.Playing)
                state = MediaState.Paused;
        }

        public static void Resume()
        {
            if (state == MediaState.Paused)
                state = MediaState.Playing;
        }

        public static void Stop()
        {
            state = MediaState.Stopped;
        }
    }
}
