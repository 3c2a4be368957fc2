/*
 * The root node registers itself in a static Instance when constructed and owns the sets of users,
 * environments and platforms.
 */
using System;
using TORRALIN.Data;

namespace TORRALIN.Model
{
    /// <summary>
    /// The top node of the model, named "torralin". Only one may exist.
    /// </summary>
    public sealed class Root : Node
    {
        private NodeSet<User> m_Users;
        private NodeSet<Environment> m_Environments;
        private NodeSet<Platform> m_Platforms;

        /// <summary>
        /// Set by the first Root constructor and never cleared here, so every later construction
        /// throws.
        /// </summary>
        private static Root m_Instance;

        public NodeSet<User> Users
        {
            get { return this.m_Users; }
            private set { this.m_Users = value; }
        }
        public NodeSet<Environment> Environments
        {
            get { return this.m_Environments; }
            private set { this.m_Environments = value; }
        }
        public NodeSet<Platform> Platforms
        {
            get { return this.m_Platforms; }
            private set { this.m_Platforms = value; }
        }
        public static Root Instance
        {
            get { return m_Instance; }
            private set { m_Instance = value; }
        }
        
        public Root()
            : base("torralin")
        {
            // The check runs before the child sets are made, so a second Root throws after its
            // base constructor has run but before any of its own sets exist.
            if (Root.Instance == null) Root.Instance = this;
            else throw new Exception("Only one root node is allowed!");

            this.Users = new NodeSet<User>("user", this);
            this.Environments = new NodeSet<Environment>("environment", this);
            this.Platforms = new NodeSet<Platform>("platform", this);
        }
    }
}
