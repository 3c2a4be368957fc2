/*
 * Short-lived explosion effect. Create spawns a sphere with the explosion material under a parent
 * and attaches this component. Each frame, Update grows and then shrinks the sphere, scrolls its
 * texture, and destroys it once its life has run out.
 */
using UnityEngine;

namespace TORRALIN.Unity
{
	public class Explosion : MonoBehaviour
	{
		private static int Number = 0;
		private static float GrowthFraction = 0.25f;

		private float Size;
		private float CurrentLife;
		private float TotalLife;

		private void Update()
		{
			CurrentLife += Time.deltaTime;

			if (CurrentLife >= TotalLife)
			{
				DestroyImmediate(gameObject);
				return;
			}

			float scale;
			float time = TotalLife * GrowthFraction;

			// Scale rises linearly over the first GrowthFraction of life and then falls to zero.
			// With life 1.0, time is 0.25: at 0.125 s the scale is 0.5, at 0.25 s it is 1, and at
			// 0.625 s it is 1 − 0.375/0.75 = 0.5.
			if (CurrentLife <= time)
				scale = CurrentLife / time;
			else
				scale = 1.0f - (CurrentLife - time) / (TotalLife - time);
			
			transform.localScale = Vector3.one * scale * Size;
			renderer.material.mainTextureOffset = new Vector2(0.0f, -CurrentLife);
		}

		public static void Create(Transform parent, Vector3 position, float size, float life, Color color)
		{
			GameObject explosionObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			explosionObject.name = "Explosion" + Number++;
			
			explosionObject.renderer.material = Resources.Load<Material>("Themes/Futuristic/Materials/Explosion");
			explosionObject.transform.parent = parent;
			explosionObject.transform.localPosition = position;
			// The sphere starts invisible and takes its real scale on the first Update, so size is
			// the peak scale of the primitive sphere.
			explosionObject.transform.localScale = Vector3.zero;
			explosionObject.layer = parent.gameObject.layer;
			explosionObject.renderer.material.color = color;

			Explosion explosion = explosionObject.AddComponent<Explosion>();
			explosion.Size = size;
			explosion.TotalLife = life;
			explosion.CurrentLife = 0.0f;
		}
	}
}
