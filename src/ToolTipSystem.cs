using System;
using System.Text;
using System.Xml.Serialization;

namespace Megalopolis
{
    /// <summary>
    /// The tips read from Content\ToolTips.xml: one list for the loading screen and one shown
    /// now and then during play. TrimToolTips wraps them once after loading.
    /// </summary>
    public class ToolTipSystem
    {
        /// <summary>
        /// Tips for the loading screen.
        /// </summary>
        public string[] loadingToolTips;

        /// <summary>
        /// Tips shown during play.
        /// </summary>
        public string[] inGameToolTips;

        /// <summary>
        /// The in-game tip picked last by GetInGameToolTip.
        /// </summary>
        [XmlIgnore]
        public string currentToolTipString = String.Empty;

        /// <summary>
        /// Characters per line after wrapping.
        /// </summary>
        private int toolTipRowLength = 50;

        public ToolTipSystem()
        {
        }

        /// <summary>
        /// Wraps every tip at the row length. Call once after loading.
        /// </summary>
        public void TrimToolTips()
        {
            for (int i = 0; i < loadingToolTips.Length; i++)
            {
                loadingToolTips[i] = Wrap(loadingToolTips[i]);
            }
            for (int i = 0; i < inGameToolTips.Length; i++)
            {
                inGameToolTips[i] = Wrap(inGameToolTips[i]);
            }
        }

        /// <summary>
        /// A random loading screen tip.
        /// </summary>
        public string GetRandomToolTip()
        {
            return loadingToolTips[GlobalSettings.random.Next(loadingToolTips.Length)];
        }

        /// <summary>
        /// Picks a random in-game tip into currentToolTipString.
        /// </summary>
        public void GetInGameToolTip()
        {
            currentToolTipString = inGameToolTips[GlobalSettings.random.Next(inGameToolTips.Length)];
        }

        /// <summary>
        /// Breaks a tip into lines of at most toolTipRowLength characters at its spaces. A word
        /// longer than a line stays whole.
        /// </summary>
        private string Wrap(string toolTip)
        {
            string[] words = toolTip.Trim().Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder text = new StringBuilder();
            int lineLength = 0;

            for (int i = 0; i < words.Length; i++)
            {
                if (lineLength > 0 && lineLength + 1 + words[i].Length > toolTipRowLength)
                {
                    text.Append('\n');
                    lineLength = 0;
                }
                else if (lineLength > 0)
                {
                    text.Append(' ');
                    lineLength++;
                }
                text.Append(words[i]);
                lineLength += words[i].Length;
            }
            return text.ToString();
        }
    }
}
