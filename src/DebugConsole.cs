using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Megalopolis
{
    /// <summary>
    /// Debug command console. Components bind their commands to it; a command name calls the
    /// handler bound under it.
    /// </summary>
    public class DebugConsole
    {
        /// <summary>
        /// Handler of a console command, called with the time and the arguments typed after
        /// the command.
        /// </summary>
        public delegate void CommandExecute(GameTime time, IList<string> args);

        /// <summary>
        /// The handlers by command name.
        /// </summary>
        Dictionary<string, CommandExecute> commandHandlers = new Dictionary<string, CommandExecute>();

        /// <summary>
        /// Binds the handler to the command. A second binding of the same command replaces the
        /// first.
        /// </summary>
        public void BindCommandHandler(string command, CommandExecute handler)
        {
            commandHandlers[command] = handler;
        }
    }
}
