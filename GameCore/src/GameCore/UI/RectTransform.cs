/*
 * Base UI element: a Transform whose Position marks the pivot point of a rectangle of Size. It
 * enumerates its children as RectTransforms and holds an optional layout rule that UpdateLayout
 * applies. It is placed on the UI layer, and its gizmos outline the rectangle and mark the pivot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameCore.UI
{
    public class RectTransform : Transform, IEnumerable<RectTransform>
    {
        public delegate void LayoutRule(RectTransform rectTransform);
        /// <summary>
        /// A rule stored here runs on each UpdateLayout and receives the element being laid out.
        /// </summary>
        public LayoutRule layout;

        public Vector2 Pivot { get; set; }
        public Vector2 Size { get; set; }

        public RectTransform()
        {
            Pivot = new Vector2(0.5f, 0.5f);
            layer = (int)Scene.Layer.UI;
        }

        public override bool IsVisible => true;

        public Rectangle GetRectangle() => new Rectangle(GetRectanglePosition().ToPoint(), Size.ToPoint());
        /// <summary>
        /// The cast throws if the parent is not a RectTransform.
        /// </summary>
        public RectTransform Parent { get => (RectTransform)parent; set => SetParent(value); }

        /// <summary>
        /// Size 100x50 with pivot 0.5 puts the top-left corner at Position minus (50, 25).
        /// </summary>
        public Vector2 GetRectanglePosition() => Position - new Vector2(Size.X * Pivot.X, Size.Y * Pivot.Y);

        public virtual void UpdateLayout(RectTransform rectTransform = null) => layout?.Invoke(rectTransform ?? this);

        public override void OnDrawGizmos()
        {
            Gizmos.UseScreenMatrix();
            Gizmos.DrawRectangle(new Rectangle((int)(Position.X - 1.5f), (int)(Position.Y - 1.5f), 3, 3), Color.CornflowerBlue, 1, 1);
            Gizmos.DrawRectangle(GetRectangle(), Color.LightGray, 1, 0);
        }

        /// <summary>
        /// Cast throws while enumerating if any child is not a RectTransform.
        /// </summary>
        public IEnumerator<RectTransform> GetEnumerator() => children.Cast<RectTransform>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
