/*
 * A region in space given by position, rotation and size vectors, each created as a child of this
 * node.
 */
using TORRALIN.Data;

namespace TORRALIN.Model
{
    public class Location : Node
    {
        private Vector m_Position;
        private Vector m_Rotation;
        private Vector m_Size;
        
        public Vector Position
        {
            get { return this.m_Position; }
            private set { this.m_Position = value; }
        }
        public Vector Rotation
        {
            get { return this.m_Rotation; }
            private set { this.m_Rotation = value; }
        }
        public Vector Size
        {
            get { return this.m_Size; }
            private set { this.m_Size = value; }
        }

        public Location(string name, Node parent = null)
            : base(name, parent)
        {
            this.Position = new Vector("position", this);
            this.Rotation = new Vector("rotation", this);
            // Size uses the same Vector type as position and rotation, so it starts from the same
            // default components.
            this.Size = new Vector("size", this);
        }
    }
}
