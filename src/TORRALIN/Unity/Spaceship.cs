/*
 * Animates the ship of the third use case. While its widget is enabled, it charges time to the
 * task of the current selection mode. Once the "UseCase3Countdown" text reads "0", it drops the
 * shield collider, starts the smoke and sound, and lifts the ship with rising speed while the
 * shield shrinks.
 */
using UnityEngine;
using TORRALIN.Model;
using TORRALIN.Data;

namespace TORRALIN.Unity
{
	public class Spaceship : MonoBehaviour
	{
		private WidgetBehaviour Widget;
		private GameObject Shield;
		private GameObject Ship;
		private Text CurrentSelectionOperation;
		private ParticleSystem Smoke;

		private float ShipAcceleration = 0;
		private float ShipAccelerationIncrement = 0.002f;
		private float ShipMaxAcceleration = 0.2f;

		private void Start()
		{
			Widget = GetComponentInParent<WidgetBehaviour>();
			CurrentSelectionOperation = Manager.GetResource(null, "CurrentOperation");

			// The loop variable hides the component's transform, hence base.transform. The
			// children named "Shield" and "Spaceship" are picked.
			foreach (Transform transform in base.transform)
			{
				if (transform.name == "Shield")
					Shield = transform.gameObject;

				if (transform.name == "Spaceship")
					Ship = transform.gameObject;
			}

			Smoke = GetComponentInChildren<ParticleSystem>();
			SetSmokeActive(false);
		}

		private void Update()
		{
			if (!Widget.Enabled) return;

			float time = Time.deltaTime;
			switch (CurrentSelectionOperation.Value)
			{
				case "SelectionSimple": MetricsManager.AddTime(MetricsManager.TaskId.UC3A, time); break;
				case "SelectionMultiple": MetricsManager.AddTime(MetricsManager.TaskId.UC3B, time); break;
				case "SelectionArea": MetricsManager.AddTime(MetricsManager.TaskId.UC3C, time); break;
			}

			// The launch fires only while the ship is exactly at its start, the origin of its
			// parent; once it moves it cannot fire again.
			if (Ship.transform.localPosition == Vector3.zero && Manager.GetResource(null, "UseCase3Countdown").Value == "0")
			{
				Shield.collider.enabled = false;
				ShipAcceleration = 0.001f;
				Smoke.gameObject.SetActive(true);
				Smoke.enableEmission = Smoke.renderer.enabled = true;
				OutputManager.PlaySound("SelectionWin", transform.position, 1.0f);
			}

			if (ShipAcceleration > 0)
			{
				Ship.transform.position += new Vector3(0, Time.deltaTime * ShipAcceleration, 0);
				// Speed grows by 0.002 per frame, not per second, up to about 0.2.
				if (ShipAcceleration < ShipMaxAcceleration) ShipAcceleration += ShipAccelerationIncrement;

				// Shield height falls to zero as the ship rises 0.1 in local units; at local y
				// 0.05 it is 0.5.
				float shieldHeight = 1 - Ship.transform.localPosition.y * 10;
				if (shieldHeight < 0) shieldHeight = 0;
				Shield.transform.localScale = new Vector3(1, shieldHeight, 1);
			}
		}

		private void SetSmokeActive(bool state)
		{
			Smoke.enableEmission = Smoke.renderer.enabled = state;
			Smoke.gameObject.SetActive(state);
		}
	}
}
