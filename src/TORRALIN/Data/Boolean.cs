namespace TORRALIN.Data
{
	/// <summary>
	/// Object that represents a Boolean TORRALIN node type.
	/// </summary>
	public class Boolean : Node
	{
		#region Members

		#region Local

		private bool DefaultValue;
		private bool InternalValue;
		#endregion

		#region Properties

		/// <summary>
		/// The value of the TORRALIN node.
		/// </summary>
		public bool Value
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
		/// True while the value equals the one given at construction.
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

		/// <summary>
		/// Creates a new TORRALIN node.
		/// </summary>
		/// <param name="name">The name identifier of the node.</param>
		/// <param name="parent">The parent node of this node.</param>
		public Boolean (string name, Node parent = null) : this(name, parent, false)
		{
		}

		/// <summary>
		/// Creates a new TORRALIN node.
		/// </summary>
		/// <param name="name">The name identifier of the node.</param>
		/// <param name="parent">The parent node of this node.</param>
		/// <param name="value">The value bound to this node.</param>
		public Boolean(string name, Node parent, bool value) : base(name, parent)
		{
			this.DefaultValue = this.InternalValue = value;
		}
		#endregion

		#region Operators

		#region Implicit Operators

		/// <summary>
		/// Throws on a null node.
		/// </summary>
		public static implicit operator bool (Boolean boolean)
		{
			return boolean.Value;
		}

		#endregion

		#endregion

		#region Methods

		#region Interface

		/// <summary>
		/// Initializes this node from a specified string.
		/// </summary>
		/// <param name="value">The text that corresponds to the initialized node.</param>
		public override void FromString(string value)
		{
			// Accepts only what bool.Parse accepts, such as "True" or "false"; other text throws.
			this.Value = bool.Parse(value);
		}
		public override string ToString()
		{
			return this.Value.ToString();
		}
		#endregion

		#endregion
	}
}
