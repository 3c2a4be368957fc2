/*
 * Parses text of named actions, each followed by a braced list of reactions, into a node tree.
 * Behavior holds a set of Action nodes, each Action holds a set of Reaction nodes, and each
 * Reaction keeps its key, operator and value as Text nodes. FromString walks the brace-split
 * pieces, alternating between reading an action name and reading its body. For example "jump {
 * speed += 2; height = 3 }" gives action "jump" with reaction0 (speed += 2) and reaction1 (height
 * = 3).
 */
using System;

namespace TORRALIN.Data
{
	public sealed class Behavior : Node
	{
		#region Members

		#region Local

		/// <summary>
		/// FromString only tells Action apart from the other states: any other state means the next
		/// piece is a reaction body.
		/// </summary>
		private enum ParseState {Action, ReactionKey, ReactionOperation, ReactionValue};

		#endregion

		#region Properties

		public Text ActionsText { get; private set; }
		public NodeSet<Action> Actions { get; private set; }

		#endregion

		#region Local

		#endregion

		#endregion
		#region Constructor & Destructor

		public Behavior(string name, Node parent = null) : base(name, parent)
        {
            // behavior.Actions
            this.Actions = new NodeSet<Action>("action", this);
        }

        #endregion
        #region Methods

        #region Interface

        public override void FromString(string value)
		{
			// Null or empty text leaves the existing actions as they are.
			if (value == null || value.Length == 0)
				return;

			StringSplitOptions Options = StringSplitOptions.RemoveEmptyEntries;
			// Splitting on braces makes pieces alternate between names and reaction bodies; empty
			// pieces are kept, so an empty body "{}" still takes its turn.
			string[] actionSplit = value.Split(new string[] { "{", "}" }, StringSplitOptions.None);
			Action NewAction = null;
			ParseState CurrentState = ParseState.Action;

			for (int splitIndex = 0; splitIndex < actionSplit.Length; splitIndex++)
			{
				string Split = actionSplit[splitIndex];

				if (CurrentState == ParseState.Action)
				{
					// Name of action
					string[] actionName = Split.Split(new string[] { " ", "\t", "\n" }, Options);

					// White space after the last body ends the text; a name with whitespace inside,
					// or a missing name, throws.
					if (actionName.Length == 0 && splitIndex == actionSplit.Length - 1)
						break;
					if (actionName.Length != 1)
						throw new Exception("Invalid reaction name: [" + Split + "]");

					NewAction = new Action(actionName[0], this.Actions);
					CurrentState = ParseState.ReactionKey;
				}
				else
				{
					string[] reactions = Split.Split(new string[] { ";" }, Options);

					for (int rIndex = 0; rIndex < reactions.Length; rIndex++)
					{
						string Reaction = reactions[rIndex];

						// White space after the last semicolon is no reaction.
						if (Reaction.Trim().Length == 0)
							continue;

						string keyValueOperator;
						// '+=' and '-=' are tested before '=' because both contain '='. Without
						// that order, 'a += b' would read as a plain assignment.
						if (Reaction.Contains("+="))
							keyValueOperator = "+=";
						else if (Reaction.Contains("-="))
							keyValueOperator = "-=";
						else if (Reaction.Contains("="))
							keyValueOperator = "=";
						else
							throw new Exception("Invalid reaction operator in: [" + Reaction + "]");

						// Splitting on the operator and on white space must leave exactly a key
						// and a value, e.g. 'speed += 2' gives ['speed', '2']. A second '=' or a
						// value with a space in it gives more parts and throws.
						string[] KeyValue = Reaction.Split(new string[] { keyValueOperator, " ", "\t", "\n" }, Options);

						if (KeyValue.Length != 2)
							throw new Exception("Invalid reaction: " + Reaction);

						// Names come from the number of reactions so far, so they run reaction0,
						// reaction1 in text order.
						Action.Reaction newReaction = new Action.Reaction("reaction" + NewAction.Reactions.ChildCount, NewAction.Reactions);
						newReaction.Key.Update(KeyValue[0]);
						newReaction.Value.Update(KeyValue[1]);
						newReaction.Operator.Update(keyValueOperator);
					}

					// An empty body '{}' adds no reactions but still hands control back to reading
					// a name.
					CurrentState = ParseState.Action;
				}
			}
		}
		#endregion
		#region Type Definitions

		/// <summary>
		/// A named entry in Behavior.Actions whose reactions live in a set named 'reaction'.
		/// </summary>
		public sealed class Action : Node
		{
			#region Members

			#region Local

			#endregion

			#region Properties

			public NodeSet<Reaction> Reactions { get; private set; }

			#endregion

			#endregion
			#region Constructor & Destructor

			public Action(string name, Node parent = null, string reactions = null) : base(name, parent)
            {
                this.Reactions = new NodeSet<Reaction>("reaction", this);
            }

            #endregion

            #region Type Definitions

            /// <summary>
            /// One key, operator and value triple read from text such as 'speed += 2', with the
            /// operator stored as written.
            /// </summary>
            public sealed class Reaction : Node
			{
				#region Members

				#region Local

				#endregion

				#region Properties

				public Text Key { get; private set; }
				public Text Operator { get; private set; }
				public Text Value { get; private set; }

				#endregion

				#endregion
				#region Constructor & Destructor

				public Reaction(string name, Node parent = null, string reaction = null) : base(name, parent)
                {
                    this.Key = new Text("key", this);
                    this.Operator = new Text("operator", this);
                    this.Value = new Text("value", this);
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
