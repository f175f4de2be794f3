/*
 * Describes one particle vertex as a position, a velocity, a packed random color and a time, plus
 * a matching byte size and element array that place them in one stream at offsets 0, 12, 24 and
 * 28.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// Struct describing the vertex format used to render particles.
    /// </summary>
    struct ParticleVertex
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;


        /// <summary>
        /// 12 + 12 + 4 + 4 = 32 bytes; the offsets below must stay consistent with this total.
        /// </summary>
        public const int SizeInBytes = 4 * 3 + 4 * 3 + 4 * 1 + 4 * 1;


        /// <summary>
        /// Velocity reaches the shader through the Normal usage and Time through TextureCoordinate
        /// 0.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, 28, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };
    }
}
