/*
 * A mesh node whose update does nothing, with a nested node type holding u, v and w texture
 * coordinates.
 */
namespace TORRALIN.Data
{
    public class Mesh : Node
    {
        public Mesh(string name, Node parent = null)
            : base(name, parent)
        { }

        /// <summary>
        /// Overriding with an empty body means an update on a mesh runs none of the base update
        /// logic.
        /// </summary>
        public override void Update(bool forced = false)
        { }

        /// <summary>
        /// Holds three Number children u, v and w; nothing in Mesh itself creates one.
        /// </summary>
        public class TextureCoordinates : Node
        {
            private Number m_U;
            private Number m_V;
            private Number m_W;

            public Number U
            {
                get { return this.m_U; }
                private set { this.m_U = value; }
            }
            public Number V
            {
                get { return this.m_V; }
                private set { this.m_V = value; }
            }
            public Number W
            {
                get { return this.m_W; }
                private set { this.m_W = value; }
            }

            public TextureCoordinates(string name, Node parent = null)
                : base(name, parent)
            {
                this.U = new Number("u", this);
                this.V = new Number("v", this);
                this.W = new Number("w", this);
            }
        }
    }
}
