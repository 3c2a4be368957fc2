namespace TORRALIN.Data
{
	/// <summary>
	/// Object that represents a Number TORRALIN node type.
	/// </summary>
	public class Number : Node
	{
		#region Members

		#region Local

		private float DefaultValue;
		private float InternalValue;

		#endregion

		#region Properties

		/// <summary>
		/// The value of the TORRALIN node.
		/// </summary>
		public float Value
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
		/// Exact float comparison against the construction value.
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
		public Number(string name, Node parent = null) : this(name, parent, 0.0f)
		{
		}

		/// <summary>
		/// Creates a new TORRALIN node.
		/// </summary>
		/// <param name="name">The name identifier of the node.</param>
		/// <param name="parent">The parent node of this node.</param>
		/// <param name="value">The value bound to this node.</param>
		public Number(string name, Node parent, float value) : base(name, parent)
		{
			this.DefaultValue = this.InternalValue = value;
		}

		#endregion
		#region Operators

		#region Implicit Operators
		public static implicit operator float (Number number)
		{
			return number.Value;
		}

		/// <summary>
		/// Creates a detached node named "number" whose default is the given value.
		/// </summary>
		public static implicit operator Number (float number)
		{
			return new Number("number", null, number);
		}
		#endregion

		#endregion
		#region Methods

		#region Local

		public void Update(float number)
		{
			this.Value = number;
		}

		public void Update(Number number)
		{
			this.Value = number.Value;
		}

		#endregion

		#region Interface

		/// <summary>
		/// Initializes this node from a specified string.
		/// </summary>
		/// <param name="value">The text that corresponds to the initialized node.</param>
		public override void FromString(string value)
		{
			// Documents write dot decimals whatever the device locale.
			this.Value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			return this.Value.ToString();
		}
		#endregion

		#endregion
	}
}
