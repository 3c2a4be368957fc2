/*
 * Abstract base that pairs a name with a Node. Subclasses decide how Update refreshes it and how
 * Destroy tears it down.
 */
namespace TORRALIN.Data
{
	public abstract class Representation
	{
		#region Members

		#region Local

		#endregion

		#region Properties

		public string Name { get; protected set; }

		public Node Node { get; protected set; }

		#endregion
		#endregion
		#region Constructor & Destructor

		protected Representation()
		{

		}

		#endregion
		#region Methods

		#region Local

		public abstract void Update();

		public abstract void Destroy();

		#endregion

		#endregion

		#region Interface

		#endregion
	}
}
