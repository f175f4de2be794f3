// Stand-in for the XNA Framework 3.1: the graphics device manager. It creates the stand-in GraphicsDevice in
// its constructor and registers itself as IGraphicsDeviceService in the game's services.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceInformation
    {
        PresentationParameters presentationParameters = new PresentationParameters();

        public PresentationParameters PresentationParameters
        {
            get { return presentationParameters; }
            set { presentationParameters = value; }
        }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        GraphicsDeviceInformation graphicsDeviceInformation;

        public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation)
        {
            this.graphicsDeviceInformation = graphicsDeviceInformation;
        }

        public GraphicsDeviceInformation GraphicsDeviceInformation { get { return graphicsDeviceInformation; } }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService, IDisposable
    {
        GraphicsDevice graphicsDevice;
        int preferredBackBufferWidth = 800;
        int preferredBackBufferHeight = 600;
        bool preferMultiSampling;

        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        public GraphicsDeviceManager(Game game)
        {
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
            // The device is built here in the constructor, while XNA builds it later, once the
            // game starts running; PreferMultiSampling never reaches these parameters, unlike in
            // XNA.
            graphicsDevice = new GraphicsDevice(CreatePresentationParameters());
        }

        public GraphicsDevice GraphicsDevice { get { return graphicsDevice; } }

        public int PreferredBackBufferWidth
        {
            get { return preferredBackBufferWidth; }
            set { preferredBackBufferWidth = value; }
        }

        public int PreferredBackBufferHeight
        {
            get { return preferredBackBufferHeight; }
            set { preferredBackBufferHeight = value; }
        }

        public bool PreferMultiSampling
        {
            get { return preferMultiSampling; }
            set { preferMultiSampling = value; }
        }

        public void ApplyChanges()
        {
            graphicsDevice.Reset(CreatePresentationParameters());
        }

        PresentationParameters CreatePresentationParameters()
        {
            GraphicsDeviceInformation information = new GraphicsDeviceInformation();
            information.PresentationParameters.BackBufferWidth = preferredBackBufferWidth;
            information.PresentationParameters.BackBufferHeight = preferredBackBufferHeight;
            if (PreparingDeviceSettings != null)
            {
                PreparingDeviceSettings(this, new PreparingDeviceSettingsEventArgs(information));
            }
            return information.PresentationParameters;
        }

        /// <summary>
        /// This Dispose does nothing, while XNA's manager disposes its graphics device.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
