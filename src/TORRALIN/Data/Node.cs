using System.Collections;
using System.Collections.Generic;

namespace TORRALIN.Data
{
	/// <summary>
	/// Base of every TORRALIN node: a named tree node with keyed children, an optional
	/// representation and an update pass that settles the node and its children.
	/// </summary>
	public class Node : IEnumerable
	{
		#region Members

		#region Local

		public delegate void EventHandler(Node node);

		/// <summary>
		/// Raised for every new node, before the derived constructor fills its children.
		/// </summary>
		public static event EventHandler Created;

		public event EventHandler UpdatePerformed;

		#endregion

		#region Properties

		public string Name { get; private set; }

		public Node Parent { get; private set; }

		public Document Document { get; set; }

		public Representation Representation { get; set; }

		public bool Updated { get; private set; }

		public int TimesUpdated { get; private set; }

		protected IDictionary Children { get; set; }

		public int ChildCount
		{
			get
			{
				return this.Children.Count;
			}
		}

		/// <summary>
		/// Follows a dotted path of child names, e.g. "resource.a.resource.b"; null when a step is
		/// missing or the path is empty.
		/// </summary>
		public Node this[string path]
		{
			get
			{
				if (path == null || path.Length == 0)
					return null;

				Node Current = this;

				foreach (string Step in path.Split('.'))
				{
					Current = (Node)Current.Children[Step];

					if (Current == null)
						return null;
				}

				return Current;
			}
		}

		#endregion
		#endregion
		#region Constructor & Destructor

		public Node(string name, Node parent = null)
		{
			this.Name = name;
			this.Parent = parent;
			this.Children = new Dictionary<string, Node>();
			this.Updated = false;

			if (parent != null)
				parent.Add(this);

			if (Node.Created != null)
				Node.Created(this);
		}

		#endregion
		#region Methods

		#region Local

		public virtual Node Add(Node node)
		{
			this.Children.Add(node.Name, node);
			this.RequestUpdate();

			return node;
		}

		public virtual Node Add(string nodeName)
		{
			return new Node(nodeName, this);
		}

		public bool Contains(string name)
		{
			return this.Children.Contains(name);
		}

		/// <summary>
		/// The nearest enclosing node of the given type, or null.
		/// </summary>
		public T Ancestor<T>() where T : Node
		{
			for (Node Current = this.Parent; Current != null; Current = Current.Parent)
			{
				if (Current is T)
					return (T)Current;
			}

			return null;
		}

		/// <summary>
		/// Marks this node and all its ancestors as not updated; the argument lets it serve as an
		/// EventHandler.
		/// </summary>
		public void RequestUpdate(Node node = null)
		{
			for (Node Current = this; Current != null; Current = Current.Parent)
				Current.Updated = false;
		}

		/// <summary>
		/// Marks the node updated, refreshes its representation, then updates the children that are
		/// not updated. A change made meanwhile marks it not updated again for the next pass.
		/// </summary>
		public virtual void Update(bool forced = false)
		{
			if (this.Updated && !forced)
				return;

			this.Updated = true;

			if (this.Representation != null)
				this.Representation.Update();

			// Over a copy, since updates may add nodes.
			Node[] ChildNodes = new Node[this.Children.Count];
			this.Children.Values.CopyTo(ChildNodes, 0);

			foreach (Node Child in ChildNodes)
			{
				if (!Child.Updated)
					Child.Update();
			}

			this.TimesUpdated++;

			if (this.UpdatePerformed != null)
				this.UpdatePerformed(this);
		}

		/// <summary>
		/// Removes the node from its parent, destroys its representation and asks the parent to
		/// update.
		/// </summary>
		public void Destroy()
		{
			if (this.Parent != null)
				this.Parent.Children.Remove(this.Name);

			if (this.Representation != null)
				this.Representation.Destroy();

			if (this.Parent != null)
				this.Parent.RequestUpdate();
		}

		#endregion

		#region Interface

		/// <summary>
		/// Initializes this node from a specified string.
		/// </summary>
		public virtual void FromString(string value)
		{
			Serialization.Deserialize(this, value);
		}

		public IEnumerator GetEnumerator()
		{
			return this.Children.Values.GetEnumerator();
		}

		#endregion

		#endregion
	}
}
