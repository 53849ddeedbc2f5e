/*
 * StackedSpriteUI is a StackedSprite placed on the UI layer that is never culled and gives every
 * slice depth 0. Since the UI pass uses Deferred sorting, the slices then draw in loop order,
 * bottom layer first.
 */
using Microsoft.Xna.Framework;

namespace GameCore.UI
{
    class StackedSpriteUI : StackedSprite
    {
        public StackedSpriteUI(TiledTexture tiledTexture) : base(tiledTexture)
        {
            layer = (int)Scene.Layer.UI;
        }

        public override bool IsVisible => true;

        public override float GetDepth(int layerIndex)
        {
            return 0;
        }
    }
}
