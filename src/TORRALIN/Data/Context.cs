/*
 * Holds a list of conditions, each a connector, key, operator and value, and converts between that
 * list and a flat text form. FromString splits the text into tokens and walks them with a
 * four-step state machine (connector, key, operator, value), creating one Condition under
 * Conditions each time a value completes. A key, operator and value may also arrive joined as one
 * token, such as b}2. In the text form the braces { and } stand for < and >.
 */
using System;

namespace TORRALIN.Data
{
    public sealed class Context : Node
    {
        /// <summary>
        /// FromString fills this set; each entry is named from the set's ChildCount at the moment
        /// it is made, so the first entry in an empty set is named condition0.
        /// </summary>
        private NodeSet<Condition> m_Conditions;
        private bool m_Active;
        private bool m_Integrated;

        public NodeSet<Condition> Conditions
        {
            get { return this.m_Conditions; }
            private set { this.m_Conditions = value; }
        }
        public bool Active
        {
            get { return this.m_Active; }
            set { this.m_Active = value; }
        }
        public bool Integrated
        {
            get { return this.m_Integrated; }
            set { this.m_Integrated = value; }
        }


        public Context(string name, Node parent = null)
            : base(name, parent)
        {
            this.Conditions = new NodeSet<Condition>("condition", this);
            this.Integrated = false;
        }

        public override void FromString(string value)
        {
            // Null or empty input leaves Conditions untouched; other input adds to the set, since
            // nothing here clears it first.
            if (value == null || value.Length == 0) return;

            StringSplitOptions options = StringSplitOptions.RemoveEmptyEntries;
            // Spaces, tabs and commas all separate tokens and runs of them collapse, so "a == 1,
            // b}2" gives a, ==, 1 and b}2.
            string[] components = value.Split(new string[] { " ", "\t", "," }, options);

            ParseState state = ParseState.Connector;

            string connector = "";
            string key = "";
            string op = "";
            string val = "";

            Condition condition;

            // Example "a == 1 or b}2": a is not a connector, so and is assumed and a is read again
            // as the key; == gives =, and 1 completes condition0 (and, a, =, 1); or becomes the
            // connector and b}2 completes condition1 (or, b, >, 2).
            for (int i = 0; i < components.Length; i++)
            {
                string component = components[i];
                switch (state)
                {
                    case ParseState.Connector:
                        // The connector words are matched case-sensitively; any other token is
                        // read again as a key with "and" assumed, which is how the first condition
                        // gets its connector.
                        if (component == "and") connector = "and";
                        else if (component == "or") connector = "or";
                        else
                        {
                            connector = "and";
                            i--; // Jump component back since we dont have a connector
                        }
                        state = ParseState.Key;
                        break;
                    case ParseState.Key:
                        // A token holding =, { or } carries key, operator and value together and
                        // completes a condition at once; a bare token is only the key.
                        if (component.Contains("=") || component.Contains("{") || component.Contains("}"))
                        {
                            // Two-character operators are tested before their one-character parts,
                            // because {= also contains { and = and must give <= rather than <.
                            if (component.Contains("==")) op = "=";
                            else if (component.Contains("{=")) op = "<=";
                            else if (component.Contains("}=")) op = ">=";
                            else if (component.Contains("!=")) op = "!=";
                            else if (component.Contains("{")) op = "<";
                            else if (component.Contains("}")) op = ">";
                            else if (component.Contains("=")) op = "=";
                            else throw new Exception("Invalid conditional operator in: " + component);

                            // Splitting on the operator characters must leave exactly a key and a
                            // value: b}2 gives b and 2, while a== leaves one piece and throws.
                            string[] split = component.Split(new string[] { "=", "{", "}", "!" }, options);
                            if (split.Length != 2) throw new Exception("Invalid condition: " + component);

                            key = split[0];
                            val = split[1];

                            // The word NULL in the text stands for an empty value.
                            if (val == "NULL") val = "";

                            condition = new Condition("condition" + this.Conditions.ChildCount, this.Conditions);
                            condition.Connector.Update(connector);
                            condition.Key.Update(key);
                            condition.Operator.Update(op);
                            condition.Value.Update(val);

                            state = ParseState.Connector;
                        }
                        else
                        {
                            key = component;
                            state = ParseState.Operation;
                        }
                        break;
                    case ParseState.Operation:
                        // Here the whole token must equal an operator, so "a =1" throws on =1.
                        if (component == "==") op = "=";
                        else if (component == "{=") op = "<=";
                        else if (component == "}=") op = ">=";
                        else if (component == "!=") op = "!=";
                        else if (component == "{") op = "<";
                        else if (component == "}") op = ">";
                        else if (component == "=") op = "=";
                        else throw new Exception("Invalid conditional operator in: [" + component + "]");
                        state = ParseState.Value;
                        break;
                    case ParseState.Value:
                        val = component;
                        if (val == "NULL") val = "";

                        // Input that ends after a key or an operator adds no condition for that
                        // last part.
                        condition = new Condition("condition" + this.Conditions.ChildCount, this.Conditions);
                        condition.Connector.Update(connector);
                        condition.Key.Update(key);
                        condition.Operator.Update(op);
                        condition.Value.Update(val);

                        state = ParseState.Connector;
                        break;
                }
            }
        }

        public override string ToString()
        {
            // Each condition is written with a trailing space, so the example above gives "a = 1
            // or b > 2 "; operators come out in stored form such as > and <=, not the brace forms
            // FromString reads.
            string value = "";

            for (int i = 0; i < this.Conditions.ChildCount; i++)
            {
                Condition condition = this.Conditions[i];

                if (i > 0) value += (string)condition.Connector + " ";
                value += (string)condition.Key + " " + (string)condition.Operator + " " + (string)condition.Value + " ";
            }

            return value;
        }

        private enum ParseState
        {
            Connector,
            Key,
            Operation,
            Value
        }

        /// <summary>
        /// One parsed condition, whose four parts are Text children that FromString sets through
        /// Update.
        /// </summary>
        public sealed class Condition : Node
        {
            private Text m_Connector;
            private Text m_Key;
            private Text m_Operator;
            private Text m_Value;
            private Node m_Node;
            private bool m_Active;

            public Text Connector
            {
                get { return this.m_Connector; }
                private set { this.m_Connector = value; }
            }
            public Text Key
            {
                get { return this.m_Key; }
                private set { this.m_Key = value; }
            }
            public Text Operator
            {
                get { return this.m_Operator; }
                private set { this.m_Operator = value; }
            }
            public Text Value
            {
                get { return this.m_Value; }
                private set { this.m_Value = value; }
            }
            public Node Node
            {
                get { return this.m_Node; }
                set { this.m_Node = value; }
            }
            public bool Active
            {
                get { return this.m_Active; }
                set { this.m_Active = value; }
            }


            public Condition(string name, Node parent = null)
                : base(name, parent)
            {
                this.Connector = new Text("connector", this);
                this.Key = new Text("key", this);
                this.Operator = new Text("operator", this);
                this.Value = new Text("value", this);
            }
        }
    }
}
