namespace TORRALIN.Data
{
	/// <summary>
	/// Object that represents a Text TORRALIN node type.
	/// </summary>
	public class Text : Node
	{
		#region Members

		#region Local

		private string DefaultValue;

		private string InternalValue;
		#endregion

		#region Properties

		public string Value
		{
			get
			{
				return this.InternalValue;
			}

			// Every assignment requests an update, even when the value is unchanged.
			set
			{
				this.InternalValue = value;
				this.RequestUpdate();
			}
		}

		/// <summary>
		/// Determines whether this node is empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// Both null and "" count as empty.
				return this.InternalValue == null || this.InternalValue.Length == 0;
			}
		}

		/// <summary>
		/// Compares references of the strings, through the string equality operator, against the
		/// construction value.
		/// </summary>
		public bool IsDefault
		{
			get
			{
				return this.DefaultValue == this.InternalValue;
			}
		}
		#endregion
		#endregion
		#region Constructor & Destructor

		public Text(string name, Node parent) : this(name, parent, "")
		{
			this.InternalValue = this.DefaultValue = "";
		}

		/// <summary>
		/// Creates a new TORRALIN node.
		/// </summary>
		/// <param name="name">The name identifier of the node.</param>
		/// <param name="parent">The parent node of this node.</param>
		/// <param name="value">The value bound to this node.</param>
		public Text(string name, Node parent, string value) : base(name, parent)
		{
			this.InternalValue = this.DefaultValue = value;
		}
		#endregion

		#region Operators
		#region Implicit Operators
		public static implicit operator string (Text text)
		{
			return text.Value;
		}

		/// <summary>
		/// Creates a detached node with an empty name.
		/// </summary>
		public static implicit operator Text (string text)
		{
			return new Text("", null, text);
		}
		#endregion

		#endregion
		#region Methods

		#region Local

		public void Update(Text text)
		{
			this.Value = text.Value;
		}

		public void Update(string text)
		{
			this.Value = text;
		}

		#endregion

		#region Interface

		/// <summary>
		/// Initializes this node from a specified string.
		/// </summary>
		/// <param name="value">The text that corresponds to the initialized node.</param>
		public override void FromString(string value)
		{
			this.Value = value;
		}

		public override string ToString()
		{
			return this.Value;
		}
		#endregion

		#endregion
	}
}
