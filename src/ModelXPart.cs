using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// One part of a ModelX: a bounding box, vertices and indices, drawn as many instances at
    /// once with the ModelX effect.
    /// 
    /// A model file (Content/Model/name.xnb) is read from its first byte, little-endian, with
    /// no XNB header:
    ///   int32           number of parts (read by ModelX)
    /// and then for each part (read here):
    ///   3 x float32     bounding box minimum X, Y, Z
    ///   3 x float32     bounding box maximum X, Y, Z
    ///   int32           vertex count V
    ///   V x 8 x float32 position X, Y, Z, normal X, Y, Z, texture coordinate U, V
    ///   int32           index count I, three per triangle
    ///   I x int32       vertex index
    /// A blank part has V = 0 and I = 0: it keeps its box and draws nothing.
    /// </summary>
    public class ModelXPart
    {
        /// <summary>
        /// Instances per draw call with VFetchInstancing: the length of the shader's
        /// InstanceTransforms array. The other techniques draw one instance per call.
        /// </summary>
        private const int MaxShaderMatrices = 60;

        /// <summary>
        /// Depth bias of the shadow pass, so a surface does not shadow itself.
        /// </summary>
        private const float ShadowDepthBias = 0.0005f;

        public BoundingBox BoundingBox;

        /// <summary>
        /// Set by ModelManager to the name of the model the part belongs to.
        /// </summary>
        public string Name;

        private GraphicsDevice graphicsDevice;
        private Effect effect;
        private EffectTechnique drawTechnique;
        private EffectTechnique depthTechnique;

        private int[] indices;
        private int vertexCount;
        private int triangleCount;

        private VertexBuffer vertexBuffer;
        private IndexBuffer indexBuffer;
        private VertexDeclaration vertexDeclaration;

        // Instances drawn by one call, set by Initialize.
        private int instancesPerBatch;
        private Matrix[] batchTransforms;

        /// <summary>
        /// Reads one part in the format above and builds its vertex buffer. The index buffer is
        /// built by Initialize, because its layout depends on the instancing technique.
        /// </summary>
        public ModelXPart(ContentReader input, GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;

            this.BoundingBox.Min = ReadVector3(input);
            this.BoundingBox.Max = ReadVector3(input);

            this.vertexCount = input.ReadInt32();
            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[this.vertexCount];
            for (int i = 0; i < this.vertexCount; i++)
            {
                vertices[i].Position = ReadVector3(input);
                vertices[i].Normal = ReadVector3(input);
                vertices[i].TextureCoordinate = new Vector2(input.ReadSingle(), input.ReadSingle());
            }

            int indexCount = input.ReadInt32();
            this.indices = new int[indexCount];
            for (int i = 0; i < indexCount; i++)
            {
                this.indices[i] = input.ReadInt32();
            }
            this.triangleCount = indexCount / 3;

            // A buffer cannot be empty, so a blank part gets none.
            if (this.vertexCount > 0)
            {
                this.vertexBuffer = new VertexBuffer(graphicsDevice, this.vertexCount * VertexPositionNormalTexture.SizeInBytes, BufferUsage.None);
                this.vertexBuffer.SetData(vertices);
            }
            this.vertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionNormalTexture.VertexElements);

            // Every part shares the one effect the content manager caches under this name.
            this.effect = input.ContentManager.Load<Effect>("Effect\\ModelX");

            ModelSettings.counterPart++;
            ModelSettings.counterFacesModel += this.triangleCount;
        }

        /// <summary>
        /// Components are read in the order X, Y, Z.
        /// </summary>
        private static Vector3 ReadVector3(ContentReader input)
        {
            float x = input.ReadSingle();
            float y = input.ReadSingle();
            float z = input.ReadSingle();
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Picks the effect techniques named after the instancing technique (the depth pass
        /// adds "Depth") and builds the index buffer. For VFetchInstancing the indices are
        /// repeated once per batch slot, each copy offset by the vertex count, so the shader
        /// finds the instance of a vertex as its index divided by the vertex count.
        /// </summary>
        public void Initialize(InstancingTechnique instancingTechnique)
        {
            this.drawTechnique = this.effect.Techniques[instancingTechnique.ToString()];
            this.depthTechnique = this.effect.Techniques[instancingTechnique.ToString() + "Depth"];

            if (instancingTechnique == InstancingTechnique.VFetchInstancing)
            {
                this.instancesPerBatch = MaxShaderMatrices;
            }
            else
            {
                this.instancesPerBatch = 1;
            }
            this.batchTransforms = new Matrix[this.instancesPerBatch];

            if (this.triangleCount > 0)
            {
                int[] batchIndices = new int[this.indices.Length * this.instancesPerBatch];
                for (int instance = 0; instance < this.instancesPerBatch; instance++)
                {
                    for (int i = 0; i < this.indices.Length; i++)
                    {
                        batchIndices[instance * this.indices.Length + i] = this.indices[i] + instance * this.vertexCount;
                    }
                }

                this.indexBuffer = new IndexBuffer(this.graphicsDevice, batchIndices.Length * sizeof(int), BufferUsage.None, IndexElementSize.ThirtyTwoBits);
                this.indexBuffer.SetData(batchIndices);
            }
        }

        /// <summary>
        /// Draws the first instanceCount matrices of instanceTransforms. Each matrix places one
        /// instance in the map; its fourth column is not part of the placement but carries the
        /// shader inputs ModelManager writes there: M14 the population grade of a lit house, M24
        /// that of an unlit house, M34 the tree tint. light.isShadow selects the depth pass into
        /// the shadow map; the main pass samples depthTexture, unless it is null.
        /// </summary>
        public void Draw(ref InstancingTechnique instancingTechnique, ref Matrix[] instanceTransforms, int instanceCount, Texture2D texture, ref Camera camera, ref Light light, Texture2D depthTexture)
        {
            ModelSettings.counterModelsScene += instanceCount;
            ModelSettings.counterFacesScene += this.triangleCount * instanceCount;

            // A blank part has nothing to draw.
            if (this.triangleCount == 0)
            {
                return;
            }

            // ThreeD raises the flag once per pass, so the depth bias is set once per pass.
            if (ModelSettings.isRenderStateChanged)
            {
                if (light.isShadow)
                {
                    this.graphicsDevice.RenderState.DepthBias = ShadowDepthBias;
                }
                else
                {
                    this.graphicsDevice.RenderState.DepthBias = 0f;
                }
                ModelSettings.counterRenderStateChanged++;
                ModelSettings.isRenderStateChanged = false;
            }

            if (light.isShadow)
            {
                // As for the landscape, the camera translation is folded into LightView and World
                // stays identity.
                this.effect.CurrentTechnique = this.depthTechnique;
                this.effect.Parameters["World"].SetValue(Matrix.Identity);
            }
            else
            {
                this.effect.CurrentTechnique = this.drawTechnique;
                this.effect.Parameters["World"].SetValue(Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation));
                this.effect.Parameters["View"].SetValue(camera.View);
                this.effect.Parameters["Projection"].SetValue(camera.Projection);
                this.effect.Parameters["Texture"].SetValue(texture);

                // Cursors and tornado cones come without a depth texture and get no shadow.
                if (ModelSettings.withShadow && depthTexture != null)
                {
                    this.effect.Parameters["UseShadow"].SetValue(true);
                    this.effect.Parameters["ShadowTexture"].SetValue(depthTexture);
                }
                else
                {
                    this.effect.Parameters["UseShadow"].SetValue(false);
                }
            }

            this.effect.Parameters["LightView"].SetValue(Matrix.CreateTranslation(camera.CameraTranslation) * light.View);
            this.effect.Parameters["LightProjection"].SetValue(light.Projection);
            this.effect.Parameters["CameraPosition"].SetValue(camera.Position);
            this.effect.Parameters["LightPosition"].SetValue(light.Position);
            this.effect.Parameters["AmbientColor"].SetValue(light.AmbientColor);
            this.effect.Parameters["DiffuseColor"].SetValue(light.DiffuseColor);
            this.effect.Parameters["SpecularColor"].SetValue(light.SpecularColor);
            this.effect.Parameters["SpecularPower"].SetValue(light.SpecularPower);
            this.effect.Parameters["LightPower"].SetValue(light.Power);
            this.effect.Parameters["FarPlane"].SetValue(camera.FarPlane);
            this.effect.Parameters["UseAlphaChannel"].SetValue(light.UseAlphaChannel);

            this.graphicsDevice.VertexDeclaration = this.vertexDeclaration;
            this.graphicsDevice.Vertices[0].SetSource(this.vertexBuffer, 0, VertexPositionNormalTexture.SizeInBytes);
            this.graphicsDevice.Indices = this.indexBuffer;

            this.effect.Begin();
            for (int i = 0; i < this.effect.CurrentTechnique.Passes.Count; i++)
            {
                this.effect.CurrentTechnique.Passes[i].Begin();

                // The instances go in batches: 130 instances with 60 per batch are drawn as 60,
                // 60 and 10.
                for (int first = 0; first < instanceCount; first += this.instancesPerBatch)
                {
                    int count = Math.Min(instanceCount - first, this.instancesPerBatch);
                    Array.Copy(instanceTransforms, first, this.batchTransforms, 0, count);

                    this.effect.Parameters["InstanceTransforms"].SetValue(this.batchTransforms);
                    this.effect.CommitChanges();

                    this.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, this.vertexCount * count, 0, this.triangleCount * count);
                }

                this.effect.CurrentTechnique.Passes[i].End();
            }
            this.effect.End();
        }
    }
}
