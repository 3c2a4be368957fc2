/*
 * A platform holding three sets, of widgets, resources and settings, each created in the
 * constructor with this node as parent.
 */
using TORRALIN.Data;

namespace TORRALIN.Model
{
    public class Platform : Node
    {
        private NodeSet<Widget> m_Widgets;
        private NodeSet<Resource> m_Resources;
        private NodeSet<Settings> m_Settings;

        public NodeSet<Widget> Widgets
        {
            get { return this.m_Widgets; }
            private set { this.m_Widgets = value; }
        }
        public NodeSet<Resource> Resources
        {
            get { return this.m_Resources; }
            private set { this.m_Resources = value; }
        }
        /// <summary>
        /// The property shares its name with the Settings type; in NodeSet&lt;Settings&gt; the name
        /// still means the type, because a generic type argument is looked up only among types.
        /// </summary>
        public NodeSet<Settings> Settings { 
            get { return this.m_Settings; }
            private set { this.m_Settings = value; }
        }


        public Platform(string name, Node parent = null) 
            : base(name, parent)
        {
            this.Widgets = new NodeSet<Widget>("widget", this);
            this.Resources = new NodeSet<Resource>("resource", this);
            this.Settings = new NodeSet<Settings>("settings", this);
        }
    }
}
