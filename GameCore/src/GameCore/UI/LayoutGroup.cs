/*
 * Positions its direct children one after another, horizontally or vertically, starting at the
 * group's top-left corner and separated by spacing. Each child is shifted by its own pivot so that
 * its rectangle, not its Position, lands in the slot. InferredSize records the extent the children
 * occupy, and the group's layout rule runs afterwards.
 */
using Microsoft.Xna.Framework;
using System;

namespace GameCore.UI
{
    public class LayoutGroup : RectTransform
    {
        public enum Orientation { Horizontal, Vertical }
        public Orientation orientation;
        public Alignment alignment;
        public float spacing;

        public Vector2 InferredSize { get; private set; }

        public LayoutGroup()
        {
            alignment = Alignment.Left | Alignment.Top;
        }

        public override void UpdateLayout(RectTransform rectTransform = null)
        {
            // Starting at minus spacing makes the first slot land at 0. Horizontal children 20 and
            // 30 wide with spacing 5 sit at 0 and 25, and InferredSize.X ends at 55.
            float offset = -spacing;
            var localPosition = GetRectanglePosition();
            float offsetY = 0;
            int yDir = 1;
            foreach (RectTransform child in this)
            {
                // Only exactly Left|Top and Left|Bottom are accepted, and the check runs per
                // child, so a group with no children never throws.
                switch (alignment)
                {
                    case Alignment.Left | Alignment.Top:
                        yDir = 1;
                        break;
                    case Alignment.Left | Alignment.Bottom:
                        yDir = -1;
                        // Bottom alignment puts each child flush with the group's bottom edge.
                        offsetY = (Size.Y - child.Size.Y);
                        break;
                    default:
                        throw new ArgumentException($"{alignment} is not a valid alignment!", nameof(alignment));
                }
                switch (orientation)
                {
                    case Orientation.Horizontal:
                        child.Position = localPosition + new Vector2(offset + spacing, 0) + new Vector2(0 + (child.Size.X * child.Pivot.X), offsetY + (child.Pivot.Y * child.Size.Y));
                        offset += child.Size.X + spacing;
                        break;
                    case Orientation.Vertical:
                        child.Position = localPosition + new Vector2(0, offset + spacing) + new Vector2(0 + (child.Size.X * child.Pivot.X), offsetY + (child.Pivot.Y * child.Size.Y));
                        // With Bottom, yDir -1 stacks upward: Size.Y 100, spacing 5 and heights 20
                        // then 30 put the children's tops at 80 and 45, offset ends at -65, and
                        // InferredSize.Y becomes -(-65 + 10) = 55.
                        offset += (child.Size.Y + spacing) * yDir;
                        break;
                }
            }

            switch (orientation)
            {
                case Orientation.Horizontal:
                    InferredSize = new Vector2(offset, Size.Y);
                    break;
                case Orientation.Vertical:
                    InferredSize = new Vector2(Size.X, yDir == 1 ? offset : -(offset + 2 * spacing));
                    break;
            }

            base.UpdateLayout(rectTransform);
        }
    }
}
