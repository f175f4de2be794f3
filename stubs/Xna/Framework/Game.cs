// Stand-in for the XNA Framework 3.1: the game loop. Run() runs fixed 1/60 s steps paced to real time until
// Exit(); Tick() runs one step (input, Update, Draw, Present) without sleeping, so tests can drive the game.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        static readonly TimeSpan step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        GameComponentCollection components = new GameComponentCollection();
        GameServiceContainer services = new GameServiceContainer();
        ContentManager content;
        bool initialized;
        bool exitRequested;
        bool isMouseVisible;
        TimeSpan totalGameTime;
        Stopwatch realTime = new Stopwatch();
        TimeSpan lastRealTime;

        public Game()
        {
            content = new ContentManager(services);
            components.ComponentAdded += new EventHandler<GameComponentCollectionEventArgs>(ComponentAdded);
        }

        public GameComponentCollection Components { get { return components; } }

        public GameServiceContainer Services { get { return services; } }

        public ContentManager Content
        {
            get { return content; }
            set { content = value; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        /// <summary>
        /// This is always true here, while XNA's Game reports whether its window has focus.
        /// </summary>
        public bool IsActive { get { return true; } }

        public bool IsMouseVisible
        {
            get { return isMouseVisible; }
            set { isMouseVisible = value; }
        }

        public void Run()
        {
            InputQueue.StartConsoleReader();
            while (!exitRequested)
            {
                Stopwatch frame = Stopwatch.StartNew();
                Tick();
                TimeSpan left = step - frame.Elapsed;
                if (left > TimeSpan.Zero)
                {
                    Thread.Sleep(left);
                }
            }
            UnloadContent();
        }

        public void Tick()
        {
            if (!initialized)
            {
                initialized = true;
                realTime.Start();
                Initialize();
            }
            if (exitRequested)
            {
                return;
            }

            TimeSpan now = realTime.Elapsed;
            // Game time advances by exactly one step per Tick, however late the frame is. XNA's
            // fixed-step loop runs extra Updates to catch up and sets IsRunningSlowly, which this
            // stub never does.
            totalGameTime += step;
            GameTime gameTime = new GameTime(now, now - lastRealTime, totalGameTime, step);
            lastRealTime = now;

            InputQueue.NextFrame();
            Update(gameTime);
            if (exitRequested)
            {
                return;
            }
            Draw(gameTime);
            GraphicsDevice device = GraphicsDevice;
            if (device != null)
            {
                device.Present();
            }
        }

        public void Exit()
        {
            exitRequested = true;
        }

        public void ResetElapsedTime()
        {
            lastRealTime = realTime.Elapsed;
        }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in new List<IGameComponent>(components))
            {
                component.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            List<IUpdateable> updateables = new List<IUpdateable>();
            foreach (IGameComponent component in components)
            {
                IUpdateable updateable = component as IUpdateable;
                if (updateable != null)
                {
                    updateables.Add(updateable);
                }
            }
            StableSort(updateables, delegate(IUpdateable a, IUpdateable b) { return a.UpdateOrder.CompareTo(b.UpdateOrder); });
            foreach (IUpdateable updateable in updateables)
            {
                if (updateable.Enabled && components.Contains((IGameComponent)updateable))
                {
                    updateable.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            List<IDrawable> drawables = new List<IDrawable>();
            foreach (IGameComponent component in components)
            {
                IDrawable drawable = component as IDrawable;
                if (drawable != null)
                {
                    drawables.Add(drawable);
                }
            }
            StableSort(drawables, delegate(IDrawable a, IDrawable b) { return a.DrawOrder.CompareTo(b.DrawOrder); });
            foreach (IDrawable drawable in drawables)
            {
                if (drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }
        }

        static void StableSort<T>(List<T> list, Comparison<T> comparison)
        {
            // Insertion sort keeps the order of components that share an order value.
            for (int i = 1; i < list.Count; i++)
            {
                T item = list[i];
                int j = i - 1;
                while (j >= 0 && comparison(list[j], item) > 0)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = item;
            }
        }

        void ComponentAdded(object sender, GameComponentCollectionEventArgs e)
        {
            // Components added after the start are initialized at once.
            if (initialized)
            {
                e.GameComponent.Initialize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (IGameComponent component in new List<IGameComponent>(components))
                {
                    IDisposable disposable = component as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                content.Unload();
            }
        }
    }
}
