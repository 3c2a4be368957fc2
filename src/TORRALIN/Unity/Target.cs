/*
 * Controls a target. With a positive LifeTime, it flies from its spawn point toward its parent's
 * origin, is disabled when its time runs out, and is destroyed after its animation once it has
 * reacted. A click, a crossing, or coming within 0.11 of the origin makes it react: it spawns a
 * red explosion and forwards the action to its parent widget.
 */
using UnityEngine;
using TORRALIN.Model;
using TORRALIN.Data;
using Color = UnityEngine.Color;

namespace TORRALIN.Unity
{
	public class Target : MonoBehaviour
	{
		public float LifeTime = 0.0f;
		public float Speed = 0.0f;

		private WidgetBehaviour Widget;
		private Text CurrentSelectionOperation;
		private Vector3 StartPosition;
		private float CurrentLifeTime = 0.0f;
		private bool DestroyRequested;

		private void Start()
		{
			Widget = GetComponent<WidgetBehaviour>();
			if (Widget == null) Widget = GetComponentInParent<WidgetBehaviour>();			
			if (LifeTime > 0)
			{
				Widget.Enabled = true;
				StartPosition = transform.localPosition;
			}
			CurrentSelectionOperation = Manager.GetResource(null, "CurrentOperation");
			DestroyRequested = false;
		}

		private void LateUpdate()
		{
			if (DestroyRequested && !animation.isPlaying)
			{
				Widget.WidgetNode.Destroy();
				return;
			}

			// The centre check runs before the enabled test, but React ignores disabled targets.
			if (transform.localPosition.magnitude < 0.11f) React("structureReached");

			if (!Widget.Enabled) return;

			// Colliders are off during area selection, where the Selector picks targets by
			// distance instead.
			bool state = (string)CurrentSelectionOperation != "SelectionArea";
			if (collider.enabled != state)
			{
				collider.enabled = state;
			}

			if (LifeTime > 0)
			{
				CurrentLifeTime += Time.deltaTime;
				if (CurrentLifeTime >= LifeTime) Widget.Enabled = false;
				// StartPosition is scaled by remaining life / LifeTime + Speed. With LifeTime 10,
				// Speed 0.1 and a start 0.3 out, the target sits at 0.33 at first, 0.18 at 5 s and
				// 0.03 at the end, crossing the 0.11 trigger on the way.
				transform.localPosition = StartPosition * ((LifeTime - CurrentLifeTime) / LifeTime + Speed);
				transform.LookAt(Vector3.zero);
			}
		}

		private void OnClicked(RaycastHit hit)
		{
			if ((string)CurrentSelectionOperation != "SelectionSimple") return;
			Explosion.Create(Widget.Parent.transform, Widget.Parent.transform.InverseTransformPoint(hit.point), 0.01f, 1.0f, Color.white);
			OutputManager.PlaySound("SelectionSimple", hit.point, 1.0f);

			React("selected");
		}

		private void OnCrossed(RaycastHit hit)
		{
			if ((string)CurrentSelectionOperation != "SelectionMultiple") return;
			Explosion.Create(Widget.Parent.transform, Widget.Parent.transform.InverseTransformPoint(hit.point), 0.01f, 1.0f, Color.white);
			OutputManager.PlaySound("SelectionMultiple", hit.point, 1.0f);

			React("selected");
		}

		public void React(string actionName)
		{
			if (!Widget.Enabled) return;
			// Targets with a lifetime react once and are destroyed after their animation stops.
			// Targets without one stay enabled and can react again.
			if (LifeTime > 0)
			{
				Widget.Enabled = false;
				DestroyRequested = true;
			}
			Explosion.Create(transform.parent, transform.localPosition, 0.1f, 1.0f, Color.red);
			if (audio != null) audio.Play();
			Widget.Parent.React(actionName);
		}
	}
}
