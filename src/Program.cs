using System;

namespace Megalopolis
{
    /// <summary>
    /// The main class for the Megalopolis game.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The chief function of the game.
        /// </summary>
        static void Main()
        {
            // Any exception escaping the game loop is caught. A second game then shows it after
            // the first has been disposed.
            try
            {
                // To run the game, the game has to start as an object in the main.
                using (Megalopolis game = new Megalopolis())
                {
                    // Run the game.
                    game.Run();
                }
            }
            catch (Exception e)
            {
                // Get the exception and store it in a variable.
                // Variable will be printed on the screen by another "small program".
                // Because user accidental pressed the guide button and this caused an exception in somewhere!!!! 
                using (ShowDebugInformation showDebugInformation = new ShowDebugInformation(e))
                {
                    showDebugInformation.Run();
                }
            }
        }
    }
}
