using TORRALIN.Data;

namespace TORRALIN.Model
{
    /// <summary>
    /// This node explicitly defines a user of a UI.
    /// </summary>
    /// <remarks>
    /// Currently this schema only supports one User per platform, but in a future revision multiple users could be added for collaborative applications.
    /// </remarks>
    public class User : Node
    {
        /// <summary>
        /// A node containing user position.
        /// </summary>
        public Vector Position { get; private set; }

        /// <summary>
        /// A node containing user orientation.
        /// </summary>
        public Vector Orientation { get; private set; }

        /// <summary>
        /// A node containing user field-of-view;
        /// </summary>
        public Number FieldOfView { get; private set; }
        
        /// <summary>
        /// Collection of available identities.
        /// </summary>
        public NodeSet<Identity> Identities { get; private set; }

        /// <summary>
        /// Collection of available personas.
        /// </summary>
        public NodeSet<Persona> Personas { get; private set; }

        /// <summary>
        /// Collection of available preferences.
        /// </summary>
        public NodeSet<Preferences> Preferences { get; private set; }

        /// <summary>
        /// Initializes the User class.
        /// </summary>
        /// <param name="name">The name to give the instance.</param>
        /// <param name="parent">The instance's parent node.</param>
        public User(string name, Node parent) : base(name, parent)
        {
            // Position and orientation start with the Vector node's own defaults. AugmentedReality
            // overwrites them every frame for the first user only.
            Position = new Vector("position", this);
            Orientation = new Vector("orientation", this);
            // The field of view starts at 60 degrees, so a user whose camera is never sampled
            // still has a usable value.
            FieldOfView = new Number("fov", this, 60.0f);
            
            // Identities, personas and preferences are NodeSets, so a user may hold zero or more
            // of each. Code that reads index 0 has to handle an empty set.
            Identities = new NodeSet<Identity>("identity", this);
            Personas = new NodeSet<Persona>("persona", this);
            Preferences = new NodeSet<Preferences>("preferences", this);
        }
    }
}
