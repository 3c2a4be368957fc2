using TORRALIN.Data;

namespace TORRALIN.Model
{
    /// <summary>
    /// This class represents a user's preferences.
    /// </summary>
    public class Preferences : Node
    {
        /// <summary>
        /// A node representing the main color on a UI.
        /// </summary>
        public Color MainColor { get; private set; }

        /// <summary>
        /// A node representing the visual theme (or "skin") of a UI.
        /// </summary>
        public Text Theme { get; private set; }

        /// <summary>
        /// Initializes the Preferences class.
        /// </summary>
        /// <param name="name">The name to give the instance.</param>
        /// <param name="parent">The instance's parent node.</param>
        public Preferences(string name, Node parent) : base(name, parent)
        {
            // The node names "mainColor" and "theme" are the keys these values are stored under;
            // changing them changes how the preferences are addressed.
            MainColor = new Color("mainColor", this);
            Theme = new Text("theme", this);
        }
    }
}
