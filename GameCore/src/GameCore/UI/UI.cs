/*
 * Shared UI types: alignment flags, a parameterless mouse event delegate, and interfaces for
 * hover, enter, exit, press and click. Every mouse interface extends IMouseOver and therefore
 * IInteractable.
 */
using System;

namespace GameCore.UI
{
    [Flags]
    public enum Alignment
    {
        /// <summary>
        /// Center is zero, so it means no flags set. Top alone is centered horizontally, and
        /// MiddleLeft and CenterLeft both equal Left.
        /// </summary>
        Center = 0x00,
        Left = 0x01,
        Right = 0x02,
        Top = 0x04,
        Bottom = 0x08,

        TopLeft = Left | Top,
        TopCenter = Top,
        TopRight = Right | Top,
        MiddleLeft = Left,
        CenterLeft = Left,
        BottomLeft = Left | Bottom,
        BottomCenter = Bottom,
        BottomRight = Right | Bottom
    }

    public delegate void MouseEventHandler();

    interface IMouseOver : IInteractable
    {
        bool IsMouseOver { get; }
    }
    interface IMouseEnter : IMouseOver
    {
        event MouseEventHandler MouseEnter;
    }
    interface IMouseExit : IMouseOver
    {
        event MouseEventHandler MouseExit;
    }
    interface IMousePressed : IMouseOver
    {
        bool IsMousePressed { get; }
    }
    interface IClickable
    {
        event EventHandler<ClickEventArgs> Click;
    }
    interface IInteractable
    {
        bool Interactable { get; set; }
    }
}
