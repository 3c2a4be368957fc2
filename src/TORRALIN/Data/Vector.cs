/*
 * Three-component vector whose x, y and z are Number children, with setters that take another
 * vector, Numbers or floats, a bracketed text form, and parsing handed to the CSV serializer.
 */
namespace TORRALIN.Data
{
    public class Vector : Node
    {
        private Number m_X;
        private Number m_Y;
        private Number m_Z;

        public Number X
        {
            get { return this.m_X; }
            private set { this.m_X = value; }
        }
        public Number Y
        {
            get { return this.m_Y; }
            private set { this.m_Y = value; }
        }
        public Number Z
        {
            get { return this.m_Z; }
            private set { this.m_Z = value; }
        }
        /// <summary>
        /// True only when all three components report IsDefault; one changed component makes it
        /// false.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return this.X.IsDefault && this.Y.IsDefault && this.Z.IsDefault;
            }
        }

        public Vector(string name, Node parent = null)
            : base(name, parent)
        {
            this.X = new Number("x", this);
            this.Y = new Number("y", this);
            this.Z = new Number("z", this);
        }

        /// <summary>
        /// Seeds each Number with the given float instead of its default.
        /// </summary>
        public Vector(string name, Node parent, float x, float y, float z)
            : base(name, parent)
        {
            this.X = new Number("x", this, x);
            this.Y = new Number("y", this, y);
            this.Z = new Number("z", this, z);
        }

        /// <summary>
        /// Assigns component values onto the existing X, Y and Z nodes, which stay the same
        /// objects.
        /// </summary>
        public void Update(Vector vector)
        {
            this.X.Value = vector.X;
            this.Y.Value = vector.Y;
            this.Z.Value = vector.Z;
        }

        public void Update(Number x, Number y, Number z)
        {
            this.X.Value = x;
            this.Y.Value = y;
            this.Z.Value = z;
        }

        public void Update(float x, float y, float z)
        {
            this.X.Value = x;
            this.Y.Value = y;
            this.Z.Value = z;
        }


        public override void FromString(string value)
        {
            Serialization.CSV.Deserialize(this, value);
        }

        public override string ToString()
        {
            // Each component is concatenated through its own string form, giving [x, y, z] in
            // Number's formatting.
            return "[" + this.X + ", " + this.Y + ", " + this.Z + "]";
        }
    }
}
