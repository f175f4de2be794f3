using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// The look of one particle system. Particle changes these fields in place and then calls
    /// ParticleSystem.UpdateParticleEffect. Each particle picks its own value between each min and
    /// max.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;

        /// <summary>
        /// Size of the particle queue. A particle added to a full queue is dropped.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// How long a particle lives.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Speed in a random direction across the ground, added to the emitted velocity.
        /// </summary>
        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;

        /// <summary>
        /// Upward speed, added to the emitted velocity.
        /// </summary>
        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;

        /// <summary>
        /// Pull on every particle, e.g. wind or the rise of hot smoke.
        /// </summary>
        public Vector3 Gravity = Vector3.Zero;

        /// <summary>
        /// Fraction of its start velocity a particle keeps at the end of its life: 1 keeps it, 0
        /// brings it to rest.
        /// </summary>
        public float EndVelocity = 1;

        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        /// <summary>
        /// A particle grows from its start size to its end size over its life.
        /// </summary>
        public float MinStartSize = 1;
        public float MaxStartSize = 1;
        public float MinEndSize = 1;
        public float MaxEndSize = 1;

        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}
