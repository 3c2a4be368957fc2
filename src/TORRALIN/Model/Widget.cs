/*
 * A widget node that can nest other widgets and describes its type, its placement (position,
 * rotation, size), a condition context, a behavior, and text links to a resource, an environment
 * and a location. The constructor builds its child nodes with this widget as parent, so each
 * widget carries its own Context for parsing condition strings.
 */
using System;
using TORRALIN.Data;

namespace TORRALIN.Model
{
    public class Widget : Node
    {
        private Text m_Type;
        private NodeSet<Widget> m_Widgets;
        private Behavior m_Behavior;
        /// <summary>
        /// Exposed through the Geometry property rather than one named Mesh.
        /// </summary>
        private Mesh m_Mesh;
        private Context m_Context;
        private Vector m_Position;
        private Vector m_Rotation;
        private Vector m_Size;
        /// <summary>
        /// Resource, Environment and Location are Text values rather than nodes of the model types
        /// with those names, so within Widget an unqualified Environment in an expression means
        /// this property.
        /// </summary>
        private Text m_Resource;
        private Text m_Environment;
        private Text m_Location;
        private Text m_Selection;

        public Text Type
        {
            get { return this.m_Type; }
            private set { this.m_Type = value; }
        }
        public NodeSet<Widget> Widgets
        {
            get { return this.m_Widgets; }
            private set { this.m_Widgets = value; }
        }
        public Behavior Behavior
        {
            get { return this.m_Behavior; }
            private set { this.m_Behavior = value; }
        }
        public Mesh Geometry
        {
            get { return this.m_Mesh; }
            private set { this.m_Mesh = value; }
        }
        public Context Context
        {
            get { return this.m_Context; }
            private set { this.m_Context = value; }
        }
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
        public Text Resource
        {
            get { return this.m_Resource; }
            private set { this.m_Resource = value; }
        }
        public Text Environment
        {
            get { return this.m_Environment; }
            private set { this.m_Environment = value; }
        }
        public Text Location
        {
            get { return this.m_Location; }
            private set { this.m_Location = value; }
        }
        public Text Selection
        {
            get { return this.m_Selection; }
            private set { this.m_Selection = value; }
        }


        /// <summary>
        /// Unlike most nodes here, a parent must be given, since there is no null default.
        /// </summary>
        public Widget(string name, Node parent)
            : base(name, parent)
        {
            this.Type = new Text("type", this);
            // Nested widgets go in a set named widget, and each builds its own full set of
            // children.
            this.Widgets = new NodeSet<Widget>("widget", this);
            this.Position = new Vector("position", this);
            this.Rotation = new Vector("rotation", this);
            this.Size = new Vector("size", this);
            this.Resource = new Text("resource", this);
            // The Context child starts with a fresh Conditions set and Integrated false until
            // FromString is called on it.
            this.Context = new Context("context", this);
            this.Behavior = new Behavior("behavior", this);
            this.Environment = new Text("environment", this);
            this.Location = new Text("location", this);
        }
    }
}
