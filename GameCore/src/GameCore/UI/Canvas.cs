/*
 * Root UI element sized to the screen with its pivot at the top-left, so its Position is the
 * rectangle's corner. UpdateLayout walks the child tree and applies each element's layout rule.
 * IsMouseOverUI searches that tree depth-first for an active, interactable element that reports
 * the mouse over it.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GameCore.UI
{
    public sealed class Canvas : RectTransform
    {
        public Canvas()
        {
            Pivot = Microsoft.Xna.Framework.Vector2.Zero;
            Size = new Microsoft.Xna.Framework.Vector2(Screen.Width, Screen.Height);
            // This rule runs again on every UpdateLayout, so the canvas follows a changed screen
            // size.
            layout = rectTransform =>
            {
                rectTransform.Size = new Microsoft.Xna.Framework.Vector2(Screen.Width, Screen.Height);
            };
            UpdateLayout();
        }

        /// <summary>
        /// Each child runs its own UpdateLayout before its children are visited, so a LayoutGroup
        /// places its children before their own children are processed; this element's rule runs
        /// last.
        /// </summary>
        public override void UpdateLayout(RectTransform rectTransform = null)
        {
            foreach (RectTransform child in rectTransform ?? this)
            {
                child.UpdateLayout();
                if (child.ChildCount > 0)
                    UpdateLayout(child);
            }

            base.UpdateLayout();
        }

        public bool IsMouseOverUI()
        {
            foreach (RectTransform child in this)
            {
                if (IsMouseOverUI(child))
                    return true;
            }
            return false;
        }

        bool IsMouseOverUI(RectTransform rectTransform)
        {
            // Descendants are checked whether or not this element passed the test.
            if ((rectTransform is IMouseOver imouseOver) && rectTransform.ActiveInScene && imouseOver.Interactable && imouseOver.IsMouseOver)
                return true;

            foreach (RectTransform child in rectTransform)
            {
                if (IsMouseOverUI(child))
                    return true;
            }

            return false;
        }
    }
}
