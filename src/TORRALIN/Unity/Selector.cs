/*
 * Drives the area-selection cursor while the current operation is "SelectionArea": it follows the
 * input hit point and grows to a maximum size. On release at full size, it explodes and marks
 * generated targets within its radius as selected. It also records an error if it covered the
 * structure. It then shrinks back, and a new cursor can only start once it reaches zero.
 */
using UnityEngine;
using TORRALIN.Model;
using TORRALIN.Data;
using Color = UnityEngine.Color;

namespace TORRALIN.Unity
{
	public class Selector : MonoBehaviour
	{
		private Widget WidgetNode;
		private WidgetBehaviour Widget;
		private GameObject WidgetObject;
		
		private Widget ParentWidgetNode;
		private WidgetBehaviour ParentWidget;
		private GameObject ParentWidgetObject;

		private Text CurrentSelectionOperation;
		private bool IsDefinitionPossible;
		private bool IsSelectionPossible;

		private float CurrentSelectorSize;
		private float InitialSelectorSize;
		private float MinimumSelectorSize;
		private float MaximumSelectorSize;
		private float SelectorSizeIncrement;
		private float SelectorSizeDecrement;

		private Transform GeneratorObject;
		private Transform StructureObject;
		private Renderer[] Renderers;

		private void Start()
		{
			ParentWidget = transform.parent.GetComponent<WidgetBehaviour>();
			ParentWidgetObject = ParentWidget.gameObject;
			CurrentSelectionOperation = Manager.GetResource(null, "CurrentOperation");

			CurrentSelectorSize = 0.0f;
			SelectorSizeIncrement = 10.0f;
			SelectorSizeDecrement = -2.0f;

			MinimumSelectorSize = 0.0f;
			MaximumSelectorSize = 1.5f;

			IsDefinitionPossible = true;

			// Generator and Structure are found among the grandparent's children by name
			// substring; if several match, the last one wins.
			foreach (Transform child in transform.parent.parent)
			{
				if (child.name.Contains("Generator")) GeneratorObject = child;
				if (child.name.Contains("Structure")) StructureObject = child;
			}

			Renderers = GetComponentsInChildren<Renderer>();
		}

		private void Update()
		{
			if (CurrentSelectionOperation.Value != "SelectionArea")
			{
				transform.localScale = Vector3.zero;
				return;
			}

			// IsDefinitionPossible blocks growth while the cursor is still shrinking from an
			// earlier release.
			if (InputManager.CurrentAction != InputManager.Action.None &&
			    InputManager.Hit.collider != null &&
			    InputManager.Hit.collider.gameObject != null &&
			    IsDefinitionPossible)
			{
				transform.position = InputManager.HitPosition;

				if (CurrentSelectorSize < MinimumSelectorSize)
					CurrentSelectorSize = MinimumSelectorSize;

				// Growth at 10 per second reaches 1.5 in about 0.15 s. The clamp makes the size
				// exactly equal to the maximum, which the release check relies on.
				if (CurrentSelectorSize < MaximumSelectorSize)
					CurrentSelectorSize += SelectorSizeIncrement * Time.deltaTime;

				if (CurrentSelectorSize >= MaximumSelectorSize)
					CurrentSelectorSize = MaximumSelectorSize;

				IsSelectionPossible = true;
			}
			else
			{
				// Firing only happens on release at full size; an earlier release just lets the
				// cursor shrink.
				if (IsSelectionPossible && CurrentSelectorSize == MaximumSelectorSize)
				{
					// At full size, size is 0.3, so targets closer than 0.15 are selected and the
					// structure counts as covered within 0.3.
					float size = CurrentSelectorSize / 5.0f;
					Explosion.Create(ParentWidgetObject.transform, transform.localPosition, size, 1.0f, Color.white);
					OutputManager.PlaySound("SelectionArea", transform.position, 1.0f);

					foreach (Transform generatorObjectTransform in GeneratorObject)
					{
						if (Vector3.Distance(transform.position, generatorObjectTransform.position) < size / 2.0f)
						{
							Target target = generatorObjectTransform.GetComponent<Target>();
							if (target != null) target.React("selected");
						}
					}

					if (Vector3.Distance(transform.position, StructureObject.position) < size)
						MetricsManager.AddError(MetricsManager.TaskId.UC3C);

					IsSelectionPossible = false;
				}

				// Shrinking at 2 per second takes 0.75 s to go from 1.5 to 0.
				if (CurrentSelectorSize > MinimumSelectorSize)
					CurrentSelectorSize += SelectorSizeDecrement * Time.deltaTime;
				
				if (CurrentSelectorSize <= MinimumSelectorSize)
					CurrentSelectorSize = MinimumSelectorSize;

				IsDefinitionPossible = (CurrentSelectorSize == MinimumSelectorSize);
			}

			transform.localScale = new Vector3(CurrentSelectorSize, CurrentSelectorSize, CurrentSelectorSize);

			foreach (Renderer renderer in Renderers)
			{
				renderer.enabled = (CurrentSelectorSize > 0);
				// White means a release now would fire; grey means the cursor is growing or
				// shrinking.
				renderer.material.color = (CurrentSelectorSize == MaximumSelectorSize ? new Color(1.0f, 1.0f, 1.0f) : new Color(0.5f, 0.5f, 0.5f));
			}
		}
	}
}
