using TORRALIN.Data;

namespace TORRALIN.Model
{
    /// <summary>
    /// This class represents a user persona, including personal preferences and accessibility profile.
    /// </summary>
    public class Persona : Node
    {
        /// <summary>
        /// A node containing real name.
        /// </summary>
        public Text RealName { get; private set; }

        /// <summary>
        /// A node containing email address.
        /// </summary>
        public Text EmailAddress { get; private set; }

        /// <summary>
        /// A node containing contact phone number.
        /// </summary>
        public Text ContactPhone { get; private set; }

        /// <summary>
        /// A node containing contact address.
        /// </summary>
        public Text ContactAddress { get; private set; }

        /// <summary>
        /// A node containing gender.
        /// </summary>
        public Index Gender { get; private set; }

        /// <summary>
        /// A node containing birthday.
        /// </summary>
        public Date Birthday { get; private set; }

        /// <summary>
        /// A node containing laterality.
        /// </summary>
        public Index Laterality { get; private set; }

        /// <summary>
        /// A node containing vision information.
        /// </summary>
        public Index Vision { get; private set; }

        /// <summary>
        /// A node containing color blindness information.
        /// </summary>
        public Index ColorBlindness { get; private set; }
        
        /// <summary>
        /// A node containing interests.
        /// </summary>
        public Text Interests { get; private set; }

        /// <summary>
        /// Initializes the Persona class.
        /// </summary>
        /// <param name="name">The name to give the instance.</param>
        /// <param name="parent">The instance's parent node.</param>
        public Persona(string name, Node parent)
            : base(name, parent)
        {
            // Each child node is created with this persona as its parent and a fixed short name
            // such as "name" or "email". Those strings, not the property names, are what the node
            // tree is keyed by, so renaming one changes how the persona's data is addressed.
            RealName = new Text("name", this);
            EmailAddress = new Text("email", this);
            ContactPhone = new Text("phone", this);
            ContactAddress = new Text("address", this);
            // Gender, laterality, vision and colour blindness are Index nodes rather than free
            // text, so each holds a selection instead of a written description.
            Gender = new Index("gender", this);
            // Birthday uses a Date node, not Text.
            Birthday = new Date("birthday", this);
            Laterality = new Index("laterality", this);
            Vision = new Index("vision", this);
            ColorBlindness = new Index("colorBlindness", this);
            Interests = new Text("interests", this);
        }
    }
}
