// Stand-in for the XNA Framework 3.1: the component that drives the Guide.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Runs the Guide's pending work each Update: completes dialogs and runs their callbacks,
    /// and signs in a profile asked for by Guide.ShowSignIn.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            Guide.Pump();
            base.Update(gameTime);
        }
    }
}
