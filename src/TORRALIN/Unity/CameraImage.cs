using UnityEngine;

namespace TORRALIN.Unity
{
/// <summary>
/// Turns the device camera on when its widget is enabled, and on disable captures a 256x256 still
/// into FinalImage and hands the camera back to augmented reality.
/// </summary>
public class CameraImage : MonoBehaviour {

		/// <summary>
		/// Static, so one camera texture is shared by every CameraImage and kept between captures.
		/// </summary>
		private static WebCamTexture CameraTexture = null;
		private static int RequestedWidth = 512;
		private static int RequestedHeight = 512;
		private WidgetBehaviour Widget;
		public static Texture2D FinalImage = null;

		// Use this for initialization
		void Start () {
			Widget = base.GetComponentInParent<WidgetBehaviour> ();
			Widget.EnabledStateChanged += UpdateCameraTexture;
		}

		// Update Camera Texture State
		private void UpdateCameraTexture (WidgetBehaviour widget) {
			if (!AugmentedReality.Initialized || Manager.OnUnityEditor())
				return;

			if (Widget.Enabled) 
            {
                // The augmented reality camera is switched off while the device camera is in use,
                // and back on after capture.
                AugmentedReality.CameraObject.SetActive(false);
                AugmentedReality.Enabled = false;

                if (CameraImage.CameraTexture == null)
                {
					// Picks the last front-facing camera, or camera 0 if none faces front; throws
					// when there are no cameras.
					int preferedIndex = 0;
			        int count = WebCamTexture.devices.Length;
					for (int i = 0; i < count; i++)
						if(WebCamTexture.devices[i].isFrontFacing)
							preferedIndex = i;

					// Use The Last Front Facing Camera, Otherwise The First Camera
					string camName =  WebCamTexture.devices [preferedIndex].name;
					CameraTexture = new WebCamTexture (camName, RequestedWidth, RequestedHeight, 30);
				}

				CameraTexture.Play ();

				base.renderer.material.SetTexture ("_Texture2", CameraTexture);
				// A negative x scale with offset 1 mirrors the preview horizontally.
				base.renderer.material.SetTextureScale ("_Texture2", new Vector2 (-.6f, .9f));

				base.renderer.material.SetTextureOffset ("_Texture2", new Vector2 (1, 0));
		} else {
				if (CameraImage.CameraTexture == null)
						return;

				// Retrieve Size Of Web Cam Texture
				int width = CameraImage.CameraTexture.width;
				int height = CameraImage.CameraTexture.height;

				// Size Of The Final Image
				int w = 256;
				int h = 256;

				// Create Camera Texture From Web Cam Texture
				CameraImage.FinalImage = new Texture2D (w, h);

				float scaleFactorMultiplier = 0.9f;
				// The ratio is the capture height over 256, times 0.9; a 512 pixel high capture
				// gives 1.8 source pixels per output pixel, a 128 pixel high one 0.45.
				float scaleFactor = 0;

				// Get Factor By Which To Multiple Texture Size To Convert Into Material Texture
				if (height > h)
						scaleFactor = (float)height / h * scaleFactorMultiplier;  
				else
						scaleFactor = (float)height / h * scaleFactorMultiplier; 

				// Iterate Through Final Image Pixel By Pixel
				for (int i = 0; i < w; i++) {
						for (int j = 0; j < h; j++) {
								// Set Pixel, Original Image Is Mirrored, So Fix By...
								CameraImage.FinalImage.SetPixel (i, j, CameraTexture.GetPixel (width - (int)(i * scaleFactor), (int)(j * scaleFactor)));
						}
				}

				// Apply Final Image To Texture
				CameraImage.FinalImage.Apply ();

				OutputManager.PlaySound ("Camera", new Vector3 (), 1);

				// Stop Camera
				CameraImage.CameraTexture.Stop();

                AugmentedReality.CameraObject.SetActive(true);
                AugmentedReality.Enabled = true;
			}
		}
    }
}
