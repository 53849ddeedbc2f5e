/*
 * Mutable value type bundling one particle's position, velocity, rotation, color, lifetime and
 * size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    public struct Particle
    {
        public Vector2 position;
        public Vector2 velocity;
        public float rotation;
        public Color color;
        public float lifetime, size;
    }
}
