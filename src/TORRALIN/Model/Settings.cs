using TORRALIN.Data;

namespace TORRALIN.Model
{
    /// <summary>
    /// A settings node with no children of its own.
    /// </summary>
    public class Settings : Node
    {
        public Settings(string name,  Node parent = null)
            : base(name, parent)
        {
        }
    }
}
