/*
 * Contract for objects that render themselves through a supplied SpriteBatch.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    interface IDrawable
    {
        void Draw(SpriteBatch spriteBatch);
    }
}
