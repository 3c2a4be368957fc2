/*
 * An entity with a type text, position and rotation vectors, and a set of child entities, so
 * entities can nest into a tree of any depth.
 */
using System;
using TORRALIN.Data;

namespace TORRALIN.Model
{
    public class Entity : Node
    {
        private Text m_Type;
        private Vector m_Position;
        private Vector m_Rotation;
        private NodeSet<Entity> m_Entities;

        public Text Type
        {
            get { return this.m_Type; }
            private set { this.m_Type = value; }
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
        public NodeSet<Entity> Entities
        {
            get { return this.m_Entities; }
            private set { this.m_Entities = value; }
        }


        public Entity(string name, Node parent = null)
            : base(name, parent)
        {
            this.Type = new Text("type", this);
            this.Position = new Vector("position", this);
            this.Rotation = new Vector("rotation", this);
            // The set is named entity and holds Entity nodes, each of which builds its own set in
            // turn.
            this.Entities = new NodeSet<Entity>("entity", this);
        }
    }
}
