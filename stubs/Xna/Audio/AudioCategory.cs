// Stand-in for the XNA Framework 3.1: a category of XACT sounds. Silent; its state lives in the engine.
namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Handle to a named category of the engine. It is a struct, so the volume and paused state
    /// are kept by the engine under the category name.
    /// </summary>
    public struct AudioCategory
    {
        private AudioEngine engine;
        private string name;

        internal AudioCategory(AudioEngine engine, string name)
        {
            this.engine = engine;
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public void SetVolume(float volume)
        {
            engine.categoryVolumes[name] = volume;
        }

        public void Pause()
        {
            engine.categoryPaused[name] = true;
        }

        public void Resume()
        {
            engine.categoryPaused[name] = false;
        }

        public void Stop(AudioStopOptions options)
        {
            engine.categoryPaused[name] = false;
        }
    }
}
