/*
 * Holds a model read from compiled content as a list of ModelXPart pieces and draws them with
 * hardware instancing. The constructor reads a part count and then each part from the
 * ContentReader. It then picks an instancing technique and initializes every part with it. Last,
 * it folds the parts' boxes into one BoundingBox, whose midpoint becomes Center. To draw, a caller
 * fills InstanceTransforms and InstanceTransformsLength and calls DrawInstances, which hands the
 * transforms, the shared Texture, the camera, the light and the depth texture to each part in list
 * order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Megalopolis
{
    public class ModelX
    {
        /// <summary>
        /// Filled by the constructor in the order the parts appear in the content; technique setup,
        /// the bounding box and drawing all walk this list.
        /// </summary>
        public List<ModelXPart> modelXParts = new List<ModelXPart>();

        public BoundingBox BoundingBox;

        /// <summary>
        /// minimum starts at float.MaxValue and maximum at float.MinValue, the most negative float,
        /// so the first part compared replaces both ends of the box; center is the storage that
        /// calculateCenter fills and returns.
        /// </summary>
        Vector3 center = Vector3.Zero,
                minimum = new Vector3(float.MaxValue),
                maximum = new Vector3(float.MinValue);

        public Vector3 Center;
        public float RotationY;
        public ModelX modelXTransparent;
        public ModelX modelXAdditional;
        public ModelX modelXAnimation;

        // Caches the GraphicsDevice property.
        GraphicsDevice graphicsDevice;

        /// <summary>
        /// Per-instance world matrices for DrawInstances; nothing is drawn while this is null or
        /// empty.
        /// </summary>
        public Matrix[] InstanceTransforms;
        /// <summary>
        /// Passed to each part alongside InstanceTransforms, apart from the array's own Length.
        /// </summary>
        public int InstanceTransformsLength;

        public bool Basic;
        public bool Transparent;
        public bool Additional;
        public bool Animation;

        /// <summary>
        /// Diffuse texture handed to every part by DrawInstances.
        /// </summary>
        public Texture2D Texture; /* diffuseTexture */
        public string Name;
        public string BuildingType;

        // The instancing technique currently in use.
        InstancingTechnique instancingTechnique;

        internal ModelX(ContentReader input)
        {
            // Fetched before the parts are read, since each ModelXPart is constructed with it.
            graphicsDevice = GetGraphicsDevice(input);

            // Read the number of model parts.
            int numParts = input.ReadInt32();
            // Incremented once per ModelX constructed.
            ModelSettings.counterModel++;

            // Read the individual model parts.
            for (int i = 0; i < numParts; i++)
            {
                this.modelXParts.Add(new ModelXPart(input, graphicsDevice));
            }

            // Starts at VFetchInstancing and steps to the next enum value until one is supported;
            // since IsTechniqueSupported returns true for any value, the loop exits on its first
            // check and VFetchInstancing is used.
            InstancingTechnique technique = InstancingTechnique.VFetchInstancing;

            while (!this.IsTechniqueSupported(technique))
            {
                technique += 1;
            }

            // Must follow the part loop, because it calls Initialize on each part already in
            // modelXParts.
            this.SetInstancingTechnique(technique);
            // Passing the BoundingBox field as the out argument makes the method's writes to
            // boundingBox and to this.BoundingBox land in the same storage.
            this.calculateBoundingBox(out this.BoundingBox);
            // Runs after the box is complete, since calculateCenter reads the BoundingBox field.
            this.Center = this.calculateCenter(ref this.BoundingBox);
        }

        /// <summary>
        /// Reads the BoundingBox field, the same storage as its argument when called from the
        /// constructor. Each axis gets the midpoint of Min and Max, and both branches give the same
        /// value: Max.X = -1, Min.X = -5 gives -(1 + 5) / 2 = -3 = (-1 + -5) / 2.
        /// </summary>
        private Vector3 calculateCenter(ref BoundingBox boundingBox)
        {
            this.center = Vector3.Zero;
            if (this.BoundingBox.Max.X < 0 && this.BoundingBox.Min.X < 0)
            {
                this.center.X = -(System.Math.Abs(this.BoundingBox.Max.X) + System.Math.Abs(this.BoundingBox.Min.X)) / 2;
            }
            else
            {
                this.center.X = (this.BoundingBox.Max.X + this.BoundingBox.Min.X) / 2;
            }

            if (this.BoundingBox.Max.Y < 0 && this.BoundingBox.Min.Y < 0)
            {
                this.center.Y = -(System.Math.Abs(this.BoundingBox.Max.Y) + System.Math.Abs(this.BoundingBox.Min.Y)) / 2;
            }
            else
            {
                this.center.Y = (this.BoundingBox.Max.Y + this.BoundingBox.Min.Y) / 2;
            }

            if (this.BoundingBox.Max.Z < 0 && this.BoundingBox.Min.Z < 0)
            {
                this.center.Z = -(System.Math.Abs(this.BoundingBox.Max.Z) + System.Math.Abs(this.BoundingBox.Min.Z)) / 2;
            }
            else
            {
                this.center.Z = (this.BoundingBox.Max.Z + this.BoundingBox.Min.Z) / 2;
            }

            // Returns a copy of the struct, and the field keeps the last result.
            return this.center;
        }

        /// <summary>
        /// Vypocet 3D suradnic kvadra, v ktorom je 3D model bez ohladu na rotaciu.
        /// </summary>
        /// <param name="boundingBox">Vyslednych 3D suradnice kvadra.</param>
        private void calculateBoundingBox(out BoundingBox boundingBox)
        {
            // Seeds the box inverted, with Min at float.MaxValue and Max at float.MinValue; with
            // no parts it stays that way.
            boundingBox = new BoundingBox(this.minimum, this.maximum);
            // Each part's Min and Max are tested on every axis against both ends of the running
            // box. For X with a first part of Min.X = -2 and Max.X = 3: -2 is below
            // float.MaxValue, so Min.X becomes -2. Then 3 is not below -2 but is above
            // float.MinValue, so Max.X becomes 3.
            foreach (ModelXPart meshPart in this.modelXParts)
            {
                if (meshPart.BoundingBox.Min.X < this.BoundingBox.Min.X)
                {
                    this.BoundingBox.Min.X = meshPart.BoundingBox.Min.X;
                }
                else
                {
                    if (meshPart.BoundingBox.Min.X > this.BoundingBox.Max.X)
                    {
                        this.BoundingBox.Max.X = meshPart.BoundingBox.Min.X;
                    }
                }

                if (meshPart.BoundingBox.Max.X < this.BoundingBox.Min.X)
                {
                    this.BoundingBox.Min.X = meshPart.BoundingBox.Max.X;
                }

                else
                {
                    if (meshPart.BoundingBox.Max.X > this.BoundingBox.Max.X)
                    {
                        this.BoundingBox.Max.X = meshPart.BoundingBox.Max.X;
                    }
                }

                if (meshPart.BoundingBox.Min.Y < this.BoundingBox.Min.Y)
                {
                    this.BoundingBox.Min.Y = meshPart.BoundingBox.Min.Y;
                }

                else
                {
                    if (meshPart.BoundingBox.Min.Y > this.BoundingBox.Max.Y)
                    {
                        this.BoundingBox.Max.Y = meshPart.BoundingBox.Min.Y;
                    }
                }

                if (meshPart.BoundingBox.Max.Y < this.BoundingBox.Min.Y)
                {
                    this.BoundingBox.Min.Y = meshPart.BoundingBox.Max.Y;
                }

                else
                {
                    if (meshPart.BoundingBox.Max.Y > this.BoundingBox.Max.Y)
                    {
                        this.BoundingBox.Max.Y = meshPart.BoundingBox.Max.Y;
                    }
                }

                if (meshPart.BoundingBox.Min.Z < this.BoundingBox.Min.Z)
                {
                    this.BoundingBox.Min.Z = meshPart.BoundingBox.Min.Z;
                }

                else
                {
                    if (meshPart.BoundingBox.Min.Z > this.BoundingBox.Max.Z)
                    {
                        this.BoundingBox.Max.Z = meshPart.BoundingBox.Min.Z;
                    }
                }

                if (meshPart.BoundingBox.Max.Z < this.BoundingBox.Min.Z)
                {
                    this.BoundingBox.Min.Z = meshPart.BoundingBox.Max.Z;
                }

                else
                {
                    if (meshPart.BoundingBox.Max.Z > this.BoundingBox.Max.Z)
                    {
                        this.BoundingBox.Max.Z = meshPart.BoundingBox.Max.Z;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current GraphicsDevice from a ContentReader.
        /// </summary>
        static GraphicsDevice GetGraphicsDevice(ContentReader input)
        {
            // Resolves the device through the services of the ContentManager doing the load; if no
            // IGraphicsDeviceService is registered, the cast yields null and reading
            // GraphicsDevice throws NullReferenceException.
            IServiceProvider services = input.ContentManager.ServiceProvider;
            IGraphicsDeviceService service =
                                (IGraphicsDeviceService)services.GetService(
                                                           typeof(IGraphicsDeviceService));

            return service.GraphicsDevice;
        }

        /// <summary>
        /// Gets the instancing technique currently in use.
        /// </summary>
        public InstancingTechnique InstancingTechnique
        {
            get { return this.instancingTechnique; }
        }

        /// <summary>
        /// Sets the instancing technique currently in use.
        /// </summary>
        public void SetInstancingTechnique(InstancingTechnique technique)
        {
            // Re-initializes every part on each call, so the technique can be switched after
            // loading.
            this.instancingTechnique = technique;

            foreach (ModelXPart part in this.modelXParts)
            {
                part.Initialize(technique);
            }
        }

        /// <summary>
        /// Returns true if the specified instancing technique is allowed by 
        /// the current hardware.
        /// </summary>
        public bool IsTechniqueSupported(InstancingTechnique technique)
        {
            return true;
        }

        /// <summary>
        /// Draws the model geometry using instancing.
        /// </summary>
        public void DrawInstances(ref Camera camera, ref Light light, Microsoft.Xna.Framework.Graphics.Texture2D depthTexture)
        {
            // Returning early leaves the parts untouched when no instances are set.
            if (this.InstanceTransforms == null || this.InstanceTransforms.Length == 0)
            {
                return;
            }

            // Every part draws with the same transforms, Texture, camera, light and depth texture;
            // instancingTechnique goes by ref as the field itself.
            for (int i = 0; i < this.modelXParts.Count; i++)
            {
                // Pass these parameters to the model part, which will use them
                // as it draws the model geometry.

                this.modelXParts[i].Draw(ref this.instancingTechnique,
                                       ref this.InstanceTransforms, this.InstanceTransformsLength,
                                       this.Texture, ref camera, ref light,
                                       depthTexture);
            }
        }
    }
}
