namespace Megalopolis
{
    using System.Xml.Serialization;

    /// <summary>
    /// All settings for rendering 3D models are stored here.
    /// </summary>
    public static class ModelSettings
    {
        #region Antialiasing
        /// <summary>
        /// True = anti aliasing in scene.
        /// </summary>
        public static bool withAntiAliasing = false;
        #endregion

        #region Shadow
        /// <summary>
        /// Enabled/disables shadow on city model.
        /// </summary>
        public static bool withShadow = true;

        /// <summary>
        /// Enabled/disables shadow blur.
        /// </summary>
        public static bool withShadowBlur = true;

        /// <summary>
        /// Shadow map size is 1024x1024.
        /// </summary>
        public static int ShadowMapSize = 1024;
        #endregion

        #region Misc
        /// <summary>
        /// True = render depth of field effect.
        /// </summary>
        public static bool withDepthOfField = false;

        /// <summary>
        /// Show information screen before game is going to start.
        /// </summary>
        public static bool showInfoScreens = false;

        /// <summary>
        /// Show info text in bottom left corner.
        /// </summary>
        public static bool showInfoText = false;

        /// <summary>
        /// Reset rendermanger for screenshot hack.
        /// </summary>
        public static bool iconGrabbing = false;

        /// <summary>
        /// Shadow is currenlty rendered.
        /// </summary>
        public static bool isShadowRendered = false;

        /// <summary>
        /// Maximum ground height level before exception will be thrown up.
        /// </summary>
        public static int maxHeightLevel = 128;

        /// <summary>
        /// Shows level texture in main menu.
        /// </summary>
        public static bool showLevelTexture = false;
        #endregion

        #region Mesh Counter
        /// <summary>
        /// Count how many meshes are drawn.
        /// </summary>
        public static int counterModel = 0;
        #endregion

        #region Face Counter
        /// <summary>
        /// Counter for drawn model faces.
        /// </summary>
        public static int counterPart = 0;

        /// <summary>
        /// Counter for drawn level cell face.
        /// </summary>
        public static float counterFacesModel = 0;

        /// <summary>
        /// Number of scene faces.
        /// </summary>
        public static float counterFacesScene = 0;

        /// <summary>
        /// Number of grid faces.
        /// </summary>
        public static float counterFacesGrid = 0;

        /// <summary>
        /// Number of models which are part of the scene.
        /// </summary>
        public static float counterModelsScene = 0;

        /// <summary>
        /// Counts how many times the graphics device will changen the depth bias state per second.
        /// </summary>
        public static long counterRenderStateChanged = 0;
        /// <summary>
        /// Flag set when the depth bias state was changed; pairs with the counter above.
        /// </summary>
        public static bool isRenderStateChanged = false;
        #endregion
    }
}
