/*
 * Sets up the base particle system to draw forest-fire flames; it only fills in settings, which
 * Initialize reads to size the ring, so they are set here before that.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// Flames of a burning forest: short-lived, rising, blended additively so they glow.
    /// </summary>
    public class ParticleFire : ParticleSystem
    {
        public ParticleFire(Game game, ContentManager content)
            : base(game, content)
        {
            settings.TextureName = "Texture\\Particle\\Fire";

            settings.MaxParticles = 1200;
            settings.Duration = TimeSpan.FromSeconds(1.5);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 3;
            settings.MinVerticalVelocity = -2;
            settings.MaxVerticalVelocity = 2;

            // Hot air pulls the flames up.
            settings.Gravity = new Vector3(0, 8, 0);
            settings.EndVelocity = 1;

            // Low alphas, 10 to 40 of 255, keep a single flame faint.
            settings.MinColor = new Color((byte)255, (byte)255, (byte)255, (byte)10);
            settings.MaxColor = new Color((byte)255, (byte)255, (byte)255, (byte)40);

            settings.MinStartSize = 2;
            settings.MaxStartSize = 4;
            settings.MinEndSize = 4;
            settings.MaxEndSize = 12;

            // With SourceAlpha and One each flame adds its alpha-scaled color to the scene, so
            // overlapping flames brighten rather than cover each other.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
