// Stand-in for the game engine's UnityEngine.Rect (see README.md): only the members the project calls, with real maths.

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        // Inclusive at the minimum edges, exclusive at the maximum edges.
        public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }
}
