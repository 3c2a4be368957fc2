/*
 * A force with position, rotation, effect, magnitude, angle and color children.
 */
using TORRALIN.Data;

namespace TORRALIN.Model
{
    public class Force : Node
    {
        /// <summary>
        /// Public fields rather than private-set properties, so callers can replace these nodes
        /// outright.
        /// </summary>
        public Vector Position;
        public Vector Rotation;
        public Text Effect;
        public Number Magnitude;
        public Number Angle;
        public Color Color;

        public Force(string name, Node parent = null)
           : base(name, parent)
        {
            this.Position = new Vector("position", this);
            this.Rotation = new Vector("rotation", this);
            this.Effect = new Text("effect", this);
            // Magnitude starts at 1; the rest use their types' defaults.
            this.Magnitude = new Number("magnitude", this, 1);
            this.Angle = new Number("angle", this);
            this.Color = new Color("color", this);
        }
    }
}
