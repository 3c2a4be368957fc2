/*
 * Adds nothing to Node beyond passing name and parent through.
 */
using TORRALIN.Data;

namespace TORRALIN.Model
{
    public class Identity : Node
    {
        public Identity(string name, Node parent = null) 
            : base(name, parent)
        {
        }
    }
}
