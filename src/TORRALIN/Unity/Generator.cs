/*
 * About once a second, while its widget is enabled and visible, spawns a new child widget of a
 * configured type at a random point on a small circle around that widget. The seed and the item
 * type come from the reactions of the widget's "initialize" action.
 */
using UnityEngine;
using System.Collections.Generic;
using TORRALIN.Model;
using Action = TORRALIN.Data.Behavior.Action;

namespace TORRALIN.Unity
{
	public class Generator : MonoBehaviour
	{
		private WidgetBehaviour Widget;
		private Widget WidgetNode;

		private int Seed = 0;
		private string ItemName = null;
		private float Frequency = 1.0f;
		private float LastItemGenerationTime;
		private int LastItemGenerationIndex = 1;
		private List<Widget> Items;

		private void Start()
		{
			Widget = GetComponent<WidgetBehaviour>();
			WidgetNode = Widget.WidgetNode;
			Items = new List<Widget>();

			Action action = WidgetNode.Behavior.Actions["initialize"];
			if (action != null)
			{
				foreach (Action.Reaction attribute in action.Reactions)
					
				if ((string)attribute.Key == "GeneratorSeed")
					Seed = int.Parse((string)attribute.Value);

				else if ((string)attribute.Key == "GeneratorItem")
					ItemName = (string)attribute.Value;
			}

			// This sets Unity's global random seed, so the angles below follow the sequence this
			// seed fixes.
			UnityEngine.Random.seed = Seed;
		}

		private void Update()
		{
			if (!Widget.Enabled || transform.lossyScale == Vector3.zero) return;

			LastItemGenerationTime += Time.deltaTime;
			if (LastItemGenerationTime > Frequency)
			{
				// Items are named ItemName1, ItemName2, and so on. Resetting the timer to zero
				// below drops any overshoot past Frequency.
				Widget item = new Widget(ItemName + (LastItemGenerationIndex++), WidgetNode.Widgets);
				item.Type.Update(ItemName);
				float angle = UnityEngine.Random.value * Mathf.PI * 2;
				float distance = 0.3f;
				// An angle of π/2 gives X = 0.3 and Z = 0, a point 0.3 from the parent centre in
				// the XZ plane.
				item.Position.X.Update(Mathf.Sin(angle) * distance);
				item.Position.Z.Update(Mathf.Cos(angle) * distance);
				Items.Add(item);

				LastItemGenerationTime = 0;
			}
		}
	}
}
