/*
 * Names four arrow colors, Red, Green, Blue and Yellow, with the values 0 through 3.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    enum ArrowColor
    {
        Red,
        Green,
        Blue,
        Yellow
    }
}
