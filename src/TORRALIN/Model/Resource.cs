/*
 * A bag of typed values: sets of booleans, indexes, numbers and texts, plus nested resources, so
 * resources can form a tree.
 */
using System;
using TORRALIN.Data;

namespace TORRALIN.Model
{
    public class Resource : Node
    {
        private NodeSet<TORRALIN.Data.Boolean> m_Booleans;
        private NodeSet<Index> m_Indexes;
        private NodeSet<Number> m_Numbers;
        private NodeSet<Text> m_Texts;
        private NodeSet<Resource> m_Resources;

        public NodeSet<TORRALIN.Data.Boolean> Booleans
        {
            get { return m_Booleans; }
            private set { m_Booleans = value; }
        }
        public NodeSet<Index> Indexes
        {
            get { return m_Indexes; }
            private set { m_Indexes = value; }
        }
        public NodeSet<Number> Numbers
        {
            get { return m_Numbers; }
            private set { m_Numbers = value; }
        }
        public NodeSet<Text> Texts
        {
            get { return m_Texts; }
            private set { m_Texts = value; }
        }
        public NodeSet<Resource> Resources
        {
            get { return m_Resources; }
            private set { m_Resources = value; }
        }

        /// <summary>
        /// Parent may be left out, in which case null is passed to Node.
        /// </summary>
        public Resource(string name, Node parent = null)
            : base(name, parent)
        {
            // The type is written as TORRALIN.Data.Boolean so it is not confused with System.Boolean
            // from the using directive.
            this.Booleans = new NodeSet<TORRALIN.Data.Boolean>("boolean", this);
            this.Indexes = new NodeSet<Index>("index", this);
            // Each set is named with the singular form, for example number, that is passed to
            // NodeSet.
            this.Numbers = new NodeSet<Number>("number", this);
            this.Texts = new NodeSet<Text>("text", this);
            // Each nested Resource builds its own five sets, so depth is bounded only by how many
            // are added.
            this.Resources = new NodeSet<Resource>("resource", this);
        }
    }
}
