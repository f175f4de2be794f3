using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// The "TextureLandscapeManager" class can load and manage all the needed LandscapeTextures in the game.
    /// </summary>

    public class TextureLandscapeManager : DrawableGameComponent
    {
        static public string CurrentLoadingTexture = "";

        private ContentManager contentManager;
        private Level level;

        private Texture2D[] texture2D;

        private Hashtable texture2DHashtable = new Hashtable(500, 0.2f);

        Game game;
        string[] texture2DNames =
        {
            "@Landscape",
            "Sand_",
            "Grass_",
            "Highland_",
            "Rock_",
            "Snow_",
            "Asphalt_",
            "Desert_",
            "@Level",
            "Map_Height_",
            "Map_Overlay_",
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="TextureLandscapeManager"/> class.
        /// </summary>
        /// <param name="game">The Game.</param>
        /// <param name="contentManager">The ContentManager</param>
        /// <param name="level">The current Level</param>
        public TextureLandscapeManager(Game game, ref ContentManager contentManager, ref Level level) : base(game)
        {
            this.contentManager = contentManager;
            this.game = game;
            this.level = level;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Here we can load all the textures with a specific content path child.
            string currentPath = "";

            // Load the 2D textures
            texture2D = new Texture2D[texture2DNames.Length];
            int counter = 0;

            for (int i = 0; i < texture2DNames.Length; i++)
            {
                if (texture2DNames[i].StartsWith("@"))
                {
                    // We find an path addition
                    currentPath = texture2DNames[i].Substring(1, texture2DNames[i].Length - 1);
                }
                else
                {                    
                    if (currentPath == "Landscape")
                    {
                        // With the marker at index 0, "Sand_" at i = 1 reads
                        // landscapeTextureNumbers[0], so the number list follows this list's
                        // order. Reads the settings of GlobalSettings.CurrentLevelID, which must
                        // be set before LoadContent runs.
                        int levelNumber = Settings.allLevelSettings[GlobalSettings.CurrentLevelID].landscapeTextureNumbers[i - 1];

                        string levelfolder = "";
                        // Folder numbers are padded to two digits: 7 gives Level07 and the path
                        // Texture\Landscape\Level07\Sand_7, while 12 gives Level12.
                        if (levelNumber < 10)
                            levelfolder = "Level0" + levelNumber;
                        else
                            levelfolder = "Level" + levelNumber;

                        // Load the texture
                        texture2D[counter] = contentManager.Load<Texture2D>(@"Texture\" + currentPath + @"\" + levelfolder + @"\" + texture2DNames[i] + levelNumber);

                        // The Name and the key carry the number but not the folder, so this
                        // texture is looked up as "Sand_7".
                        texture2D[counter].Name = texture2DNames[i] + levelNumber;

                        // Write the texture to the hashtable (a hashtable is really fast when reading values inside)
                        texture2DHashtable.Add(texture2DNames[i] + levelNumber, counter);
                    }
                    else
                    {
                        // Load the texture
                        texture2D[counter] = contentManager.Load<Texture2D>(@"Texture\" + currentPath + @"\" + texture2DNames[i] + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].heightMapNumber);

                        // Entries under '@Level' all use the level's heightMapNumber: 3 gives the
                        // path Texture\Level\Map_Height_3 and the key "Map_Height_3".
                        texture2D[counter].Name = texture2DNames[i] + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].heightMapNumber;

                        // Write the texture to the hashtable (a hashtable is really fast when reading values inside)
                        texture2DHashtable.Add(texture2DNames[i] + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].heightMapNumber, counter);
                    }

                    TextureLandscapeManager.CurrentLoadingTexture = currentPath + ": " + texture2DNames[i];

                    counter++;
                }
            }

            // Trims the two marker slots, so 11 entries leave 9 textures.
            System.Array.Resize(ref texture2D, counter);
        }

        protected override void UnloadContent()
        {
            // I only save references in a game, the loading / unloading is done by the
            // XNA contentManager :D
            contentManager.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// Load the "Texture2D" from the reference by name
        /// </summary>
        /// <param name="name">Name of the Texture</param>
        /// <param name="texture2DOut">Output "Texture2D variable"</param>
        /// <returns>True when the texture was found</returns>
        public bool GetTexture2D(string name, out Texture2D texture2DOut)
        {
            bool found = texture2DHashtable.ContainsKey(name);

            if (found)
            {
                texture2DOut = texture2D[(int)texture2DHashtable[name]];
            }
            else
            {
                texture2DOut = null;
            }

            return found;
        }
        public Texture2D GetTexture2D(string name)
        {
            Texture2D texture2DOut = null;

            bool found = texture2DHashtable.ContainsKey(name);

            if (found)
            {
                texture2DOut = texture2D[(int)texture2DHashtable[name]];
            }

            return texture2DOut;
        }
    }
}
