using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// The "TextureManager" class can load and manage all the needed textures in the game.
    /// One of the the great features of this class is that you can access the textures from
    /// sub content. When I use the system in a bigger game project I dont need to write all
    /// the paths transparently (in one class) See the "LoadContent" method.
    /// </summary>

    public class TextureManager : DrawableGameComponent
    {
        /// <summary>
        /// Static, so every instance writes the same field. It holds the subfolder and name of the
        /// texture loaded last.
        /// </summary>
        static public string CurrentLoadingTexture = "";

        private ContentManager contentManager;

        private Texture2D[] texture2D;
        private TextureCube[] textureCube;

        /// <summary>
        /// A load factor of 0.2 keeps the table sparse, trading memory for faster lookups.
        /// Hashtable only accepts load factors from 0.1 to 1.0. Keys compare as case-sensitive
        /// strings.
        /// </summary>
        private Hashtable texture2DHashtable = new Hashtable(500, 0.2f);
        private Hashtable textureCubeHashtable = new Hashtable(10, 0.1f);

        Game game;

        /// <summary>
        /// Order matters here. An entry starting with '@' is not a texture: it sets the subfolder
        /// for every entry after it, so "Bulldozer" loads from Texture\Model\Bulldozer. Every name,
        /// and every alias derived from it in LoadContent, must be unique, because Hashtable.Add
        /// throws on a duplicate key.
        /// </summary>
        string[] texture2DNames =
        {
            "@Model",
            "Bulldozer",
            "Tornado",
            "Powerplant_Nuclear_1", "Powerplant_Nuclear_2", "Powerplant_Nuclear_3",
            "Powerplant_Gas_1", "Powerplant_Gas_2", "Powerplant_Gas_3",
            "Powerplant_Wind_123", "Powerplant_Wind_123_Add",
            "Powerplant_Coal_123",
            "Powerplant_Solar_123",
            "Powerplant_River_123", "Powerplant_River_123_Anim",
            "Watertower_123", "Watertower_123_Trans",

            "Vegetation_Tree_1", "Vegetation_Tree_1_Trans","Vegetation_Tree_2", "Vegetation_Tree_2_Trans",
            "Vegetation_Tree_3", "Vegetation_Tree_3_Trans",

            "House_1_123", "House_1_123_Add", "House_1_123_Trans",
            "House_2_13", "House_2_2", "House_2_123_Add", "House_2_123_Trans",
            "House_3_1", "House_3_2", "House_3_3", "House_3_123_Add", "House_3_123_Trans",
            "Factory_Ecologic_1", "Factory_Ecologic_2", "Factory_Ecologic_3", "Factory_Ecologic_123_Trans",
            "Factory_Mall_1", "Factory_Mall_2", "Factory_Mall_3",
            "Slums_Inland_1", "Slums_Inland_2", "Slums_Inland_3",
            "Slums_River_1", "Slums_River_2", "Slums_River_3",
            "Slums_River_1_Add", "Slums_River_2_Add", "Slums_River_3_Add",
            "Stilts","Stilts_Trans",

            "Cursor_Red_Trans",
            "Cursor_Green_Trans",
            "Cursor_Yellow_Trans",
            "Cross_Black_Trans",
            "Arrow_Red_Trans",
            "Arrow_Green_Trans",
            "Arrow_Blue_Trans",
            "Arrow_Yellow_Trans",

            "Human",
            "@Effect",
            "Border",
            "Border_Two_Rows",
            "Off_Area",
            "Cloud",
            "Empty",
            "Water_Normals",
        };
        /// <summary>
        /// Uses the same '@' convention. The first entry must be a marker, because currentPath
        /// still holds the last 2D subfolder when this list is read.
        /// </summary>
        string[] textureCubeNames =
        {
            "@Effect",
            "Water_Environment",
        };


        public TextureManager(Game game, ref ContentManager contentManager) : base(game)
        {
            this.contentManager = contentManager;
            this.game = game;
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
            // counter only advances for real textures, so '@' entries leave no gaps in the array.
            // The unused tail is trimmed after the loop.
            int counter = 0;

            for(int i = 0; i < texture2DNames.Length; i++)
            {
                if (texture2DNames[i].StartsWith("@"))
                {
                    // We find an path addition
                    currentPath = texture2DNames[i].Substring(1, texture2DNames[i].Length - 1);
                }
                else
                {
                    // Load the texture
                    texture2D[counter] = contentManager.Load<Texture2D>(@"Texture\" + currentPath + @"\" + texture2DNames[i]);
                    // The texture's Name is the bare list entry, without its subfolder.
                    texture2D[counter].Name = texture2DNames[i];
                    TextureManager.CurrentLoadingTexture = currentPath + ": " + texture2DNames[i];

                    // Write the texture to the hashtable (a hashtable is really fast when reading values inside)
                    texture2DHashtable.Add(texture2DNames[i], counter);

                    // A '_123' texture is shared by the three area variants: "House_1_123" is also
                    // found as "House_1_1", "House_1_2" and "House_1_3".
                    if (texture2DNames[i].Contains("_123"))
                    {
                        // We name the files with '_123' these get 3 strings in hashtable  (area specific models)
                        texture2DHashtable.Add(texture2DNames[i].Replace("_123", "_1"), counter);
                        texture2DHashtable.Add(texture2DNames[i].Replace("_123", "_2"), counter);
                        texture2DHashtable.Add(texture2DNames[i].Replace("_123", "_3"), counter);
                    }

                    if (texture2DNames[i].Contains("_12"))
                    {
                        texture2DHashtable.Add(texture2DNames[i].Replace("_12", "_1"), counter);
                        texture2DHashtable.Add(texture2DNames[i].Replace("_12", "_2"), counter);
                    }

                    // In the same way, "House_2_13" is also found as "House_2_1" and "House_2_3".
                    if (texture2DNames[i].Contains("_13"))
                    {
                        texture2DHashtable.Add(texture2DNames[i].Replace("_13", "_1"), counter);
                        texture2DHashtable.Add(texture2DNames[i].Replace("_13", "_3"), counter);
                    }

                    if (texture2DNames[i].Contains("_23"))
                    {
                        texture2DHashtable.Add(texture2DNames[i].Replace("_23", "_2"), counter);
                        texture2DHashtable.Add(texture2DNames[i].Replace("_23", "_3"), counter);
                    }
                    
                    // One texture serves both the animated and the static names of the wind plant
                    // in all three areas.
                    if (texture2DNames[i] == "Powerplant_Wind_123_Add")
                    {
                        texture2DHashtable.Add("Powerplant_Wind_123_Anim", counter);

                        texture2DHashtable.Add("Powerplant_Wind_1_Anim", counter);
                        texture2DHashtable.Add("Powerplant_Wind_2_Anim", counter);
                        texture2DHashtable.Add("Powerplant_Wind_3_Anim", counter);

                        texture2DHashtable.Add("Powerplant_Wind_1_Static", counter);
                        texture2DHashtable.Add("Powerplant_Wind_2_Static", counter);
                        texture2DHashtable.Add("Powerplant_Wind_3_Static", counter);

                    }

                    // The mall's first texture stands in for its animated name and for all three
                    // static variants.
                    if (texture2DNames[i] == "Factory_Mall_1")
                    {
                        texture2DHashtable.Add("Factory_Mall_123_Anim", counter);

                        texture2DHashtable.Add("Factory_Mall_1_Static", counter);
                        texture2DHashtable.Add("Factory_Mall_2_Static", counter);
                        texture2DHashtable.Add("Factory_Mall_3_Static", counter);
                    }

                    // The river plant's static names for all three areas map to its animated
                    // texture.
                    if (texture2DNames[i] == "Powerplant_River_123_Anim")
                    {
                        texture2DHashtable.Add("Powerplant_River_1_Static", counter);
                        texture2DHashtable.Add("Powerplant_River_2_Static", counter);
                        texture2DHashtable.Add("Powerplant_River_3_Static", counter);
                    }

                    // Both tornado cone sizes draw with the tornado texture.
                    if (texture2DNames[i] == "Tornado")
                    {
                        texture2DHashtable.Add("Tornado_Cone_Small", counter);
                        texture2DHashtable.Add("Tornado_Cone_Big", counter);
                    }

                    counter++;
                }
            }

            // Trims the array to the number of loaded textures. Each '@' marker in the list
            // shortens it by one.
            System.Array.Resize(ref texture2D, counter);


            // Load the Cuber Textures
            textureCube = new TextureCube[textureCubeNames.Length];
            int counter2 = 0;

            for (int i = 0; i < textureCubeNames.Length; i++)
            {
                if (textureCubeNames[i].StartsWith("@"))
                {
                    // We find an path addition
                    currentPath = textureCubeNames[i].Substring(1, textureCubeNames[i].Length - 1);
                }
                else
                {
                    // Load the texture
                    textureCube[counter2] = contentManager.Load<TextureCube>(@"Texture\" + currentPath + @"\" + textureCubeNames[i]);
                    
                    // Write the texture to the hashtable (a hashtable is really fast when reading values inside)
                    textureCubeHashtable.Add(textureCubeNames[i], counter2);

                    counter2++;
                }
            }

            System.Array.Resize(ref textureCube, counter2);
        }

        /// <summary>
        /// ContentManager.Unload disposes every asset this manager has loaded, including assets
        /// loaded through it by other code holding the same manager. After that, the arrays here
        /// hold disposed textures.
        /// </summary>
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
            // Unknown names give false and null rather than throwing. Lookups are case-sensitive.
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
        /// <summary>
        /// Same lookup as above, but returns null when the name is not registered.
        /// </summary>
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
        /// <summary>
        /// Load the "TextureCube" from the reference by name
        /// </summary>
        /// <param name="name">Name of the TextureCube</param>
        /// <param name="textureCubeOut">Output "TextureCube variable"</param>
        /// <returns>True when the texture was found</returns>
        public bool GetTextureCube(string name, out TextureCube textureCubeOut)
        {
            // Cube textures have their own table, so a 2D texture name is not found here.
            bool found = textureCubeHashtable.ContainsKey(name);

            if (found)
            {
                textureCubeOut = textureCube[(int)textureCubeHashtable[name]];
            }
            else
            {
                textureCubeOut = null;
            }

            return found;
        }
    }
}
