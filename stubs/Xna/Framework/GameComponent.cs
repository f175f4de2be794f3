// Stand-in for the XNA Framework 3.1: game components, drawable components and their collection.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    public interface IUpdateable
    {
        bool Enabled { get; }
        int UpdateOrder { get; }
        void Update(GameTime gameTime);
    }

    public interface IDrawable
    {
        bool Visible { get; }
        int DrawOrder { get; }
        void Draw(GameTime gameTime);
    }

    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        Game game;
        bool enabled = true;
        int updateOrder;

        public GameComponent(Game game)
        {
            this.game = game;
        }

        public Game Game { get { return game; } }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnEnabledChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The body is empty here, while XNA's GameComponent raises its EnabledChanged event from
        /// this method.
        /// </summary>
        protected virtual void OnEnabledChanged(object sender, EventArgs args)
        {
        }

        public int UpdateOrder
        {
            get { return updateOrder; }
            // Setting UpdateOrder raises no event here, unlike XNA, which raises
            // UpdateOrderChanged.
            set { updateOrder = value; }
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && game != null)
            {
                game.Components.Remove(this);
            }
        }
    }

    public class DrawableGameComponent : GameComponent, IDrawable
    {
        bool visible = true;
        int drawOrder;
        bool initialized;

        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public bool Visible
        {
            get { return visible; }
            // No VisibleChanged event is raised here, unlike XNA's DrawableGameComponent.
            set { visible = value; }
        }

        public int DrawOrder
        {
            get { return drawOrder; }
            // No DrawOrderChanged event is raised here, unlike XNA's DrawableGameComponent.
            set { drawOrder = value; }
        }

        public override void Initialize()
        {
            base.Initialize();
            if (!initialized)
            {
                initialized = true;
                LoadContent();
            }
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnloadContent();
            }
            base.Dispose(disposing);
        }
    }

    public class GameComponentCollectionEventArgs : EventArgs
    {
        IGameComponent gameComponent;

        public GameComponentCollectionEventArgs(IGameComponent gameComponent)
        {
            this.gameComponent = gameComponent;
        }

        public IGameComponent GameComponent { get { return gameComponent; } }
    }

    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        public event EventHandler<GameComponentCollectionEventArgs> ComponentAdded;

        protected override void InsertItem(int index, IGameComponent item)
        {
            if (IndexOf(item) != -1)
            {
                throw new ArgumentException("Cannot add the same game component twice.");
            }
            base.InsertItem(index, item);
            if (ComponentAdded != null)
            {
                ComponentAdded(this, new GameComponentCollectionEventArgs(item));
            }
        }
    }

    public class GameServiceContainer : IServiceProvider
    {
        System.Collections.Generic.Dictionary<Type, object> services = new System.Collections.Generic.Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            // A type added twice replaces the first provider here, while XNA's
            // GameServiceContainer throws ArgumentException for a type that is already present.
            services[type] = provider;
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }
    }
}
