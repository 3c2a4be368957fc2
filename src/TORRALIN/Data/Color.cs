/*
 * Holds an RGB color as three Number nodes named r, g and b. It writes itself as '[r, g, b]' and
 * reads comma-separated text through CSV deserialization, which fills its children in enumeration
 * order.
 */
namespace TORRALIN.Data
{
	public sealed class Color : Node
	{
		#region Members

		#region Local

		#endregion

		#region Properties

		/// <summary>
		/// Each read builds a new color with no parent and every channel at 1.0.
		/// </summary>
		public Color White
		{
			get
			{
				Color color = new Color("color", null);
				color.R.Value = 1.0f;
				color.G.Value = 1.0f;
				color.B.Value = 1.0f;
				return color;
			}
		}
		public Number R { get; private set; }
		public Number G { get; private set; }
		public Number B { get; private set; }

		#endregion

		#region Local

		#endregion

		#endregion
		#region Constructors

		public Color(string name, Node parent = null) : base(name, parent)
        {
            this.R = new Number("r", this);
            this.G = new Number("g", this);
            this.B = new Number("b", this);
        }

        public Color(string name, Node parent, Number r, Number g, Number b) : this(name, parent)
        {
            this.R = r;
            this.G = g;
            this.B = b;
        }

        #endregion

        #region Methods

        #region Local

        /// <summary>
        /// Copies channel values into the existing Number nodes rather than replacing them, so each
        /// assignment goes through the Number setter and requests an update.
        /// </summary>
        public void Update(Color color)
        {
            this.R.Value = color.R;
            this.G.Value = color.G;
            this.B.Value = color.B;
        }

        public void Update(Number r, Number g, Number b)
        {
            // The Number arguments convert to float implicitly here.
            this.R.Value = r;
            this.G.Value = g;
            this.B.Value = b;
        }

        public void Update(float r, float g, float b)
        {
            this.R.Value = r;
            this.G.Value = g;
            this.B.Value = b;
        }

		#endregion

		#region Interface

		public override void FromString(string value)
		{
			Serialization.CSV.Deserialize(this, value);
		}

		public override string ToString()
		{
			return string.Format("[{0}, {1}, {2}]", this.R, this.G, this.B);
		}
		#endregion
		#endregion
	}
}
