/*
 * A node carrying an animation Vector.
 */
namespace TORRALIN.Data
{
    public class Material : Node
    {
        private Vector m_Animation;

        public Vector Animation
        {
            get { return this.m_Animation; }
            private set { this.m_Animation = value; }
        }

        public Material(string name, Node parent) : base(name, parent)
        {
            this.Animation = new Vector("animation", this);
        }

        /// <summary>
        /// Whatever forced is, the base update is asked for a non-forced run.
        /// </summary>
        public override void Update(bool forced = false)
        {
            base.Update(false);
        }
    }
}
