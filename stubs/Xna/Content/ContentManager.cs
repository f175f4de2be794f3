// Stand-in for the XNA Framework 3.1: the content manager. The game's art is missing, so textures, fonts,
// effects and songs come back as blank placeholders; any other type is read from <RootDirectory>/<asset>.xnb
// with the ContentTypeReader<T> that the game's own assembly declares for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager : IDisposable
    {
        IServiceProvider serviceProvider;
        string rootDirectory = "";
        Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, "")
        {
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            this.serviceProvider = serviceProvider;
            this.rootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider { get { return serviceProvider; } }

        public string RootDirectory
        {
            get { return rootDirectory; }
            set { rootDirectory = value; }
        }

        public virtual T Load<T>(string assetName)
        {
            string key = assetName.Replace('/', '\\');
            object asset;
            lock (loadedAssets)
            {
                if (loadedAssets.TryGetValue(key, out asset))
                {
                    return (T)asset;
                }
            }
            asset = ReadAsset<T>(key);
            lock (loadedAssets)
            {
                loadedAssets[key] = asset;
            }
            return (T)asset;
        }

        protected T ReadAsset<T>(string assetName)
        {
            GraphicsDevice device = null;
            IGraphicsDeviceService service = (IGraphicsDeviceService)serviceProvider.GetService(typeof(IGraphicsDeviceService));
            if (service != null)
            {
                device = service.GraphicsDevice;
            }

            // Placeholders for the missing art.
            if (typeof(T) == typeof(Texture2D))
            {
                // Texture and cube map placeholders are always 256 pixels a side with one level,
                // whatever the asset. XNA's ContentManager reads the size and data from the .xnb
                // file and throws ContentLoadException when that file is missing, which none of
                // these five placeholder types ever does here.
                return (T)(object)new Texture2D(device, 256, 256, 1, TextureUsage.None, SurfaceFormat.Color);
            }
            if (typeof(T) == typeof(TextureCube))
            {
                return (T)(object)new TextureCube(device, 256, 1, TextureUsage.None, SurfaceFormat.Color);
            }
            if (typeof(T) == typeof(SpriteFont))
            {
                return (T)(object)new SpriteFont();
            }
            if (typeof(T) == typeof(Effect))
            {
                return (T)(object)new Effect(device);
            }
            if (typeof(T) == typeof(Song))
            {
                return (T)(object)new Song(assetName);
            }

            // Any other type is read with the game's own reader.
            string path = Path.Combine(Path.Combine(AppContext.BaseDirectory, rootDirectory), assetName.Replace('\\', Path.DirectorySeparatorChar) + ".xnb");
            if (!File.Exists(path))
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            }
            ContentTypeReader<T> reader = FindReader<T>();
            if (reader == null)
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". No ContentTypeReader for " + typeof(T).Name + ".");
            }
            // The reader starts at the first byte of the file. XNA's ContentManager first parses
            // the .xnb header and the type readers that it lists, and it uses the readers named in
            // the file rather than the first matching reader type found in the loaded assemblies.
            using (FileStream stream = File.OpenRead(path))
            using (ContentReader input = new ContentReader(this, stream))
            {
                return reader.Read(input, default(T));
            }
        }

        static ContentTypeReader<T> FindReader<T>()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type != null && !type.IsAbstract && typeof(ContentTypeReader<T>).IsAssignableFrom(type))
                    {
                        return (ContentTypeReader<T>)Activator.CreateInstance(type, true);
                    }
                }
            }
            return null;
        }

        public virtual void Unload()
        {
            lock (loadedAssets)
            {
                foreach (object asset in loadedAssets.Values)
                {
                    IDisposable disposable = asset as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                loadedAssets.Clear();
            }
        }

        public void Dispose()
        {
            Unload();
        }
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }

    public abstract class ContentTypeReader
    {
        /// <summary>
        /// targetType is dropped here, while XNA's ContentTypeReader keeps it as its TargetType.
        /// </summary>
        protected ContentTypeReader(Type targetType)
        {
        }
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        protected ContentTypeReader()
            : base(typeof(T))
        {
        }

        protected internal abstract T Read(ContentReader input, T existingInstance);
    }

    public sealed class ContentReader : BinaryReader
    {
        ContentManager contentManager;

        internal ContentReader(ContentManager contentManager, Stream input)
            : base(input)
        {
            this.contentManager = contentManager;
        }

        public ContentManager ContentManager { get { return contentManager; } }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ContentSerializerAttribute : Attribute
    {
        bool optional;

        public bool Optional
        {
            get { return optional; }
            set { optional = value; }
        }
    }
}
