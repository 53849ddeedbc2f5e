/*
 * Contract exposing paired Position/LocalPosition and Rotation/LocalRotation values, each readable
 * and writable.
 */
using Microsoft.Xna.Framework;

namespace GameCore
{
    public interface ITransform
    {
        Vector2 Position { get; set; }
        Vector2 LocalPosition { get; set; }

        float Rotation { get; set; }
        float LocalRotation { get; set; }
    }
}
