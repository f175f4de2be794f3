using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Megalopolis
{
    /// <summary>
    /// Smoke from a chimney, a cooling tower or a fire: rises, drifts with the wind, slows down and
    /// spreads. Particle gives each plume its own colors, sizes and drift.
    /// </summary>
    public class ParticleSmokePlume : ParticleSystem
    {
        public ParticleSmokePlume(Game game, ContentManager content)
            : base(game, content)
        {
            settings.TextureName = "Texture\\Particle\\Smoke";

            settings.MaxParticles = 2000;
            settings.Duration = TimeSpan.FromSeconds(4);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 2;
            settings.MinVerticalVelocity = 3;
            settings.MaxVerticalVelocity = 6;

            // Wind blows the smoke sideways while it keeps rising.
            settings.Gravity = new Vector3(-3, 2, 0);
            settings.EndVelocity = 0.75f;

            settings.MinStartSize = 2;
            settings.MaxStartSize = 4;
            settings.MinEndSize = 10;
            settings.MaxEndSize = 30;
        }
    }
}
