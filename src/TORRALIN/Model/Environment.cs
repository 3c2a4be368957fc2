/*
 * A typed environment node that groups locations, entities and forces in three sets, plus a link
 * text; all five members are created in the constructor with this node as parent.
 */
using System;
using TORRALIN.Data;

namespace TORRALIN.Model
{
    public class Environment : Node
    {
        private Text m_Type;
        private Text m_Link;
        private NodeSet<Location> m_Locations;
        private NodeSet<Entity> m_Entities;
        private NodeSet<Force> m_Forces;

        public Text Type
        {
            get { return this.m_Type; }
            private set { this.m_Type = value; }
        }
        public Text Link
        {
            get { return this.m_Link; }
            private set { this.m_Link = value; }
        }
        public NodeSet<Location> Locations
        {
            get { return this.m_Locations; }
            private set { this.m_Locations = value; }
        }
        public NodeSet<Entity> Entities
        {
            get { return this.m_Entities; }
            private set { this.m_Entities = value; }
        }
        public NodeSet<Force> Forces
        {
            get { return this.m_Forces; }
            private set { this.m_Forces = value; }
        }


        public Environment(string name, Node parent = null)
             : base(name, parent)
        {
            this.Type = new Text("type", this);
            // Link is a plain Text value, so whatever it refers to is not resolved here.
            this.Link = new Text("link", this);
            // The singular strings passed here (location, entity and force) name each set, while
            // the properties use the plural.
            this.Locations = new NodeSet<Location>("location", this);
            this.Entities = new NodeSet<Entity>("entity", this);
            this.Forces = new NodeSet<Force>("force", this);
        }
    }
}
