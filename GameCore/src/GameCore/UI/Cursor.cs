/*
 * Cursor keeps a name-to-cursor table built from textures and switches the system mouse cursor by
 * name.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameCore.UI
{
    public static class Cursor
    {
        static readonly Dictionary<string, MouseCursor> cursors = new Dictionary<string, MouseCursor>();

        public static void Add(Texture2D texture, string name)
        {
            // The hotspot is the texture's top-left pixel; adding a name that is already present
            // makes Dictionary.Add throw.
            cursors.Add(name, MouseCursor.FromTexture2D(texture, 0, 0));
        }

        public static void SetCursor(string name)
        {
            // An unknown name throws KeyNotFoundException from the dictionary lookup.
            Mouse.SetCursor(cursors[name]);
        }
    }
}
