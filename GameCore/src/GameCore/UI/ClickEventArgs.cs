/*
 * Event data for Button.Click, carrying Input.MousePosition as read on the release frame.
 */
using Microsoft.Xna.Framework;
using System;

namespace GameCore.UI
{
    public class ClickEventArgs : EventArgs
    {
        public Vector2 ClickPosition { get; }

        public ClickEventArgs(Vector2 clickPosition)
        {
            ClickPosition = clickPosition;
        }
    }
}
