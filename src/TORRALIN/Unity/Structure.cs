/*
 * Handles the structure of the third use case. Selecting it in any selection mode records an error
 * for that mode's task, and non-zero damage lowers the widget's "Integrity" text and flashes its
 * colour. LateUpdate plays the destruction once integrity is zero or below while "UseCase3State"
 * is "0", then sets that state to "1" so it plays once. It also fades any running flash.
 */
using UnityEngine;
using TORRALIN.Model;
using TORRALIN.Data;
using Color = UnityEngine.Color;

namespace TORRALIN.Unity
{
	public class Structure : MonoBehaviour
	{
		/// <summary>
		/// Damage per mode is set on the component; zero means selections still count as errors but
		/// cause no damage.
		/// </summary>
		public int SelectionSimpleDamage = 0;
		public int SelectionMultipleDamage = 0;
		public int SelectionAreaDamage = 0;

		private WidgetBehaviour Widget;
		private Text CurrentSelectionOperation;
		private Text StructuralIntegrity;
		private Color DamageColor;
		private float DamageTime;
		private float DamageCurrentTime;
		private Color DamageOriginalColor;
		private Text UseCase3Errors;
		private Text UseCase3State;

		private void Start()
		{
			Widget = GetComponentInParent<WidgetBehaviour>();
			CurrentSelectionOperation = Manager.GetResource(null, "CurrentOperation");
			StructuralIntegrity = Manager.GetResource(Widget.WidgetNode, "Integrity");
			UseCase3State = Manager.GetResource(null, "UseCase3State");
			DamageTime = 0;
		}

		private void LateUpdate()
		{
			// When the widget has no "Integrity" resource, StructuralIntegrity is null and neither
			// destruction nor damage happens.
			if (StructuralIntegrity != null && int.Parse(StructuralIntegrity.Value) <= 0 && UseCase3State.Value == "0")
			{
				Explosion.Create(transform.parent.parent, Vector3.zero, 0.6f, 3.0f, Color.white);
				OutputManager.PlaySound("SelectionLost", transform.position, 1.0f);
				UseCase3State.Update("1");
			}

			if (DamageTime != 0)
			{
				DamageCurrentTime += Time.deltaTime;
				if (DamageCurrentTime > DamageTime) DamageCurrentTime = DamageTime;
				// The flash fades from the inverted colour back to the original over DamageTime.
				// The clamp lets the final lerp reach 1, and the equality check then ends the
				// flash by zeroing both timers.
				renderer.material.color = Color.Lerp(DamageColor, DamageOriginalColor, DamageCurrentTime / DamageTime);
				if (DamageCurrentTime == DamageTime) DamageCurrentTime = DamageTime = 0;
			}
		}

		private void OnClicked(RaycastHit hit)
		{
			// Clicks count only during the third use case's execution section and in simple mode.
			// The small explosion is placed at the hit point, converted into the parent widget's
			// local space.
			if ((string)Root.Instance.Platforms[0].Resources[0].Texts["Section"] != "UseCase3Execution") return;
			if ((string)CurrentSelectionOperation != "SelectionSimple") return;
			Explosion.Create(Widget.Parent.transform, Widget.Parent.transform.InverseTransformPoint(hit.point), 0.01f, 1.0f, Color.white);
			OutputManager.PlaySound("SelectionSimple", hit.point, 1.0f);

			React("selected");
		}

		private void OnCrossed(RaycastHit hit)
		{
			if ((string)Root.Instance.Platforms[0].Resources[0].Texts["Section"] != "UseCase3Execution") return;
			if ((string)CurrentSelectionOperation != "SelectionMultiple") return;
			Explosion.Create(Widget.Parent.transform, Widget.Parent.transform.InverseTransformPoint(hit.point), 0.01f, 1.0f, Color.white);
			OutputManager.PlaySound("SelectionMultiple", hit.point, 1.0f);

			React("selected");
		}
		
		public void React(string actionName)
		{
			if (!Widget.Enabled) return;

			if (actionName == "selected" && StructuralIntegrity != null)
			{
				int damage = 0;
				switch (CurrentSelectionOperation.Value)
				{
					case "SelectionSimple":
						damage = SelectionSimpleDamage;
						MetricsManager.AddError(MetricsManager.TaskId.UC3A);
						break;

					case "SelectionMultiple":
						damage = SelectionMultipleDamage;
						MetricsManager.AddError(MetricsManager.TaskId.UC3B);
						break;

					case "SelectionArea":
						damage = SelectionAreaDamage;
						MetricsManager.AddError(MetricsManager.TaskId.UC3C);
						break;
				}
				
				if (damage != 0)
				{
					OutputManager.PlaySound("SelectionError", transform.position, 1.0f);
					StructuralIntegrity.Update((int.Parse(StructuralIntegrity.Value) - damage).ToString());
					// A hit during a running flash keeps the colour the flash returns to.
					if (DamageTime == 0)
						DamageOriginalColor = renderer.material.color;
					DamageCurrentTime = 0;
					// The flash lasts damage / 10 seconds, so damage 5 gives 0.5 s.
					DamageTime = (float)damage / 10;
					// Each channel is complemented, alpha included, so white becomes transparent
					// black.
					DamageColor = new Color(1 - DamageOriginalColor.r, 1 - DamageOriginalColor.g, 1 - DamageOriginalColor.b, 1 - DamageOriginalColor.a);
				}
			}
		}
	}
}
