/*
 * Polls the keyboard and mouse once per frame and derives press and release edges by comparing
 * against the previous frame. Initialize must run first. Then, on each frame, UpdateState reads
 * the new state, game code queries it, and RefreshCache stores what was seen as the previous
 * frame. Key edges are tracked only for keys passed to GetKeyDown, because only those keys are
 * recorded.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameCore
{
    public static class Input
    {
        private static HashSet<Keys> pressedKeys;
        private static HashSet<Keys> pressedKeysCache;
        private static bool[] pressedButtons;
        private static bool[] pressedButtonsCache;
        private static int previousScrollValue;

        private static KeyboardState keyboardState;
        private static MouseState mouseState;
        public static int MouseWheel { get; private set; }

        public static void Initialize()
        {
            pressedKeysCache = new HashSet<Keys>();
            pressedKeys = new HashSet<Keys>();
            pressedButtons = new bool[3];
            pressedButtonsCache = new bool[pressedButtons.Length];
        }

        public static void UpdateState()
        {
            keyboardState = Keyboard.GetState();
            mouseState = Mouse.GetState();
            pressedKeys.Clear();
            // A fresh array is made each frame; the mouse cache is refilled from mouseState in
            // RefreshCache, not from this array.
            pressedButtons = new bool[pressedButtons.Length];
            var scrollValue = mouseState.ScrollWheelValue;
            // Gives the wheel delta since the last call: going from 120 to 240 yields -(120 - 240)
            // = 120.
            MouseWheel = -(previousScrollValue - scrollValue);
            previousScrollValue = scrollValue;
        }

        public static bool GetAnyKey()
        {
            return keyboardState.GetPressedKeys().Length != 0 || mouseState.LeftButton == ButtonState.Pressed ||
                   mouseState.RightButton == ButtonState.Pressed || mouseState.MiddleButton == ButtonState.Pressed;
        }

        public static bool GetKey(Keys key)
        {
            return keyboardState.IsKeyDown(key);
        }

        public static bool GetKeyDown(Keys key)
        {
            if (keyboardState.IsKeyDown(key))
            {
                // Recording the key lets RefreshCache carry it into the next frame, so a held key
                // reports true only on its first frame.
                pressedKeys.Add(key);
                return !pressedKeysCache.Contains(key);
            }

            return false;
        }

        public static void RefreshCache()
        {
            // Must run after the frame's GetKeyDown calls; running it before them would copy an
            // empty set and report a held key as newly pressed again.
            pressedKeysCache.Clear();

            foreach (var key in pressedKeys)
            {
                pressedKeysCache.Add(key);
            }

            pressedButtonsCache[0] = mouseState.LeftButton == ButtonState.Pressed;
            pressedButtonsCache[1] = mouseState.RightButton == ButtonState.Pressed;
            pressedButtonsCache[2] = mouseState.MiddleButton == ButtonState.Pressed;
        }

        public static bool GetMouseButton(int index)
        {
            // Index 0 is the left button, 1 the right and 2 the middle.
            switch (index)
            {
                case 0:
                    return mouseState.LeftButton == ButtonState.Pressed;
                case 1:
                    return mouseState.RightButton == ButtonState.Pressed;
                case 2:
                    return mouseState.MiddleButton == ButtonState.Pressed;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), $"'{index}' is not a valid mouse button index!");
            }
        }

        public static bool GetMouseButtonDown(int index)
        {
            if (index >= pressedButtons.Length || index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), $"'{index}' is not a valid mouse button index!");
            }

            if (GetMouseButton(index))
            {
                pressedButtons[index] = true;
                return !pressedButtonsCache[index];
            }

            return false;
        }

        public static bool GetMouseButtonUp(int index)
        {
            if (index >= pressedButtons.Length || index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), $"'{index}' is not a valid mouse button index!");
            }

            // True on the frame the button is up after having been down when the cache was last
            // refreshed.
            return !GetMouseButton(index) && pressedButtonsCache[index];
        }

        /// <summary>
        /// Raw window coordinates are divided by Screen.Scale: with a scale of 2, a cursor at (400,
        /// 300) reports (200, 150).
        /// </summary>
        public static Vector2 MousePosition => new Vector2(mouseState.X, mouseState.Y) / Screen.Scale;
    }
}
