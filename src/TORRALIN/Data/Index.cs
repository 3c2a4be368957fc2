namespace TORRALIN.Data
{
	/// <summary>
	/// Object that represents an Index TORRALIN node type.
	/// </summary>
	public class Index : Node
	{
		#region Members

		#region Local

		private int DefaultValue = 0;
		private int InternalValue = 0;
		#endregion

		#region Properties

		/// <summary>
		/// The value of the TORRALIN node.
		/// </summary>
		public int Value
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
		/// True while the value equals the one given at construction; 0 when built without a value.
		/// </summary>
		public bool IsDefault
		{
			get
			{
				return this.InternalValue == this.DefaultValue;
			}
		}
		#endregion
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new TORRALIN node.
		/// </summary>
		/// <param name="name">The name identifier of the node.</param>
		/// <param name="parent">The parent node of this node.</param>
		public Index(string name, Node parent = null) : this(name, parent, 0)
		{
		}

		/// <summary>
		/// Creates a new TORRALIN node.
		/// </summary>
		/// <param name="name">The name identifier of the node.</param>
		/// <param name="parent">The parent node of this node.</param>
		/// <param name="value">The value bound to this node.</param>
		public Index(string name, Node parent, int value) : base(name, parent)
		{
			this.DefaultValue = this.InternalValue = value;
		}

		#endregion
		#region Operators

		#region Implicit Operators

		public static implicit operator int (Index index)
		{
			return index.Value;
		}

		#endregion

		#endregion
		#region Methods

		#region Local

		public void Update(Index index)
		{
			Value = index.Value;
		}

		public void Update(int index)
		{
			Value = index;
		}

		#endregion

		#region Interface

		/// <summary>
		/// Initializes this node from a specified string.
		/// </summary>
		/// <param name="value">The text that corresponds to the initialized node.</param>
		public override void FromString(string value)
		{
			// int.Parse throws on empty, non-numeric or out-of-range text.
			this.Value = int.Parse(value);
		}

		public override string ToString()
		{
			return this.Value.ToString();
		}

		#endregion

		#endregion
	}
}
