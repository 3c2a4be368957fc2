/*
 * Keeps child nodes of one type in a dictionary keyed by name. It exposes them by name, by
 * position and by enumeration. Position is the dictionary's enumeration order, which the int
 * indexer and both IndexOf methods walk linearly.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORRALIN.Data
{
    public sealed class NodeSet<NodeType> : Node, IEnumerable<NodeType> where NodeType : Node
    {
		#region Members

		#region Local

		#endregion

		#region Properties

		public NodeType this[string name]
		{
			get
			{
				return (NodeType)this.Children[name];
			}
		}

		public NodeType this[int index]
		{
			get
			{
				// Advances the enumerator index plus one times, so the cost grows with the
				// position.
				IEnumerator<NodeType> Enumerator = this.GetEnumerator();

				for (int Iteration = 0; Iteration <= index; Iteration++)
					Enumerator.MoveNext();

				return Enumerator.Current;
			}
		}

		#endregion
		#endregion
		#region Constructor & Destructor

		public NodeSet(string name, Node parent = null) : base(name, parent)
        {
            this.Children = new Dictionary<string, NodeType>();
        }

        #endregion
        #region Methods

        public override Node Add(Node node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // A duplicate name makes Dictionary.Add throw, and a node of another type fails the
            // cast.
            this.Children.Add(node.Name, (NodeType)node);
            this.RequestUpdate();

            return node;
        }

        public override Node Add(string nodeName)
        {
            if (nodeName == null)
                nodeName = this.Name + this.Children.Count;

            // Creates the child through NodeType's (string, Node) constructor, passing this set as
            // the parent.
            return (Activator.CreateInstance(typeof(NodeType), nodeName, this) as Node);
        }

        public int IndexOf(string name)
        {
            int Index = 0;

            foreach (string Key in this.Children.Keys)
            {
                if (Key == name)
                    return Index;

                Index++;
            }

            return -1;
        }

		public int IndexOf(NodeType node)
		{
			int Index = 0;

			foreach (NodeType Child in this.Children.Values)
			{
				if (Child == node)
					return Index;

				Index++;
			}

			return -1;
		}

		public IEnumerator<NodeType> GetEnumerator()
        {
            // The cast holds because the constructor stores a Dictionary<string, NodeType> in
            // Children.
            return ((Dictionary<string, NodeType>)this.Children).Values.GetEnumerator();
        }

        #endregion
    }
}
