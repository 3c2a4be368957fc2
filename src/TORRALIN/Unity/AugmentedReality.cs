using UnityEngine;
using TORRALIN.Data;
using TORRALIN.Model;
using System.Collections.Generic;

namespace TORRALIN.Unity
{
    /// <summary>
    /// This class maps TORRALIN to and from Unity's AugmentedReality systems using the Vuforia engine (https://developer.vuforia.com/).
    /// </summary>
    public class AugmentedReality : MonoBehaviour
    {
        /// <summary>
        /// A flag indicating whether all possible markers have been discovered.
        /// </summary>
        private static bool initialized = false;

        /// <summary>
        /// A class containing properties for a marker within a given tracking environment.
        /// </summary>
        public sealed class Marker : ITrackableEventHandler
        {
            /// <summary>
            /// The Unity object associated with a marker.
            /// </summary>
            private GameObject entityObject;

            /// <summary>
            /// The TORRALIN node associated with a marker.
            /// </summary>
            private Text resourceNode;

            /// <summary>
            /// A flag indicating whether a marker has been detected.
            /// </summary>
            private bool detected = false;

            /// <summary>
            /// A flag indicating whether a marker has been detected.
            /// </summary>
            public bool Detected
            {
                get { return detected; }
                private set { detected = value; }
            }

            /// <summary>
            /// The Unity object associated with a marker.
            /// </summary>
            public GameObject EntityObject
            {
                get { return entityObject; }
                private set { entityObject = value; }
            }

            /// <summary>
            /// The TORRALIN node associated with a marker.
            /// </summary>
            public Text ResourceNode
            {
                get { return resourceNode; }
                private set { resourceNode = value; }
            }

            /// <summary>
            /// Initializes the Marker class.
            /// </summary>
            public Marker(GameObject gameObject)
            {
                // The marker object is renamed and moved under the Manager before the handler is
                // registered. This takes it out of the "New Game Object" name lookup that Update
                // uses to find unindexed markers.
                this.EntityObject = gameObject;
                ImageTargetBehaviour trackableBehaviour = gameObject.GetComponent<ImageTargetBehaviour>();

                // The TrackableName is used without a null check, so the object must carry an
                // ImageTargetBehaviour.
                this.EntityObject.name = "Marker: " + trackableBehaviour.TrackableName;
                this.EntityObject.transform.parent = Manager.Instance.transform;

                trackableBehaviour.RegisterTrackableEventHandler(this);
            }

            /// <summary>
            /// This method is executed whenever a marker's tracking state changes.
            /// </summary>
            public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
            {
                // A marker counts as detected when its status is DETECTED, TRACKED or
                // EXTENDED_TRACKED. Every other status clears the flag.
                Detected = newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED || newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED;

                // The first state change binds the "MarkerDetected" text node; every change writes
                // the value as "True" or "False". Binding needs Root.Instance to have at least one
                // platform with at least one resource.
                if (this.ResourceNode == null && Root.Instance != null)
                    this.ResourceNode = Root.Instance.Platforms[0].Resources[0].Texts["MarkerDetected"];
                if (this.ResourceNode != null)
                    this.ResourceNode.Value = Detected.ToString();
            }
        }

        /// <summary>
        /// A flag indicating whether the AugmentedReality systems has been initialized.
        /// </summary>
        public static bool Initialized
        {
            get { return initialized; }
            private set { initialized = value; }
        }

        /// <summary>
        /// A flag indicating whether the AugmentedReality systems are enabled.
        /// </summary>
        public static bool Enabled { get; set; }

        /// <summary>
        /// List of available markers.
        /// </summary>
        public static Dictionary<string, Marker> Markers { get; private set; }

        /// <summary>
        /// The Unity game object that holds the ARCamera in the Unity hierarchy.
        /// </summary>
        public static GameObject CameraObject { get; private set; }

        /// <summary>
        /// Called whenever the script is loaded.
        /// </summary>
        void Start()
        {
            // Initialized starts as false, so Update first runs the marker discovery pass and only
            // afterwards starts sampling the camera pose.
            Initialized = false;
            Enabled = true;
            Markers = new Dictionary<string, Marker>();
            CameraObject = Manager.Instantiate("Prefabs/ARCamera", "ARCamera", null);
            
            // Attach dataset
            DataSetLoadBehaviour dslb = CameraObject.GetComponent<DataSetLoadBehaviour>();
            // The "Workbench" dataset is both loaded and activated, which makes its image targets
            // trackable as soon as the camera starts.
            dslb.mDataSetsToLoad.Add("Workbench");
            dslb.mDataSetsToActivate.Add("Workbench");
        }

        /// <summary>
        /// Called once per frame for AR marker monitoring.
        /// </summary>
        void Update()
        {
            if (!Initialized)
            {
                // In the editor, re-parenting waits until TextureBufferCamera exists.
                // BackgroundCamera(Clone) is assumed to exist by that time as well.
                if (Application.isEditor)
                {
                    // Wait until all elements are created before re-parenting
                    if (GameObject.Find("TextureBufferCamera") == null)
                        return;
                    
                    CameraObject.transform.parent = this.transform;
                    GameObject.Find("TextureBufferCamera").transform.parent = this.transform;
                    GameObject.Find("BackgroundCamera(Clone)").transform.parent = this.transform;
                }
                
                // Enumerate and index markers on screen
                GameObject markerObject = GameObject.Find("New Game Object");
                List<GameObject> skippedObjects = new List<GameObject>();
                
                // Each pass renames its object, through the Marker constructor or while it is
                // skipped, so the next Find returns a different object. The loop stops once no
                // object with that name is left; skipped objects get their name back.
                while (markerObject != null)
                {
                    ImageTargetBehaviour trackableBehaviour = markerObject.GetComponent<ImageTargetBehaviour>();
                    
                    // Skip if object is not a "Trackable"
                    if (trackableBehaviour == null)
                    {
                        skippedObjects.Add(markerObject);
                        markerObject.name = "Skipped New Game Object";
                        markerObject = GameObject.Find("New Game Object");
                        continue;
                    }
                    
                    Marker newMarker = new Marker(markerObject);
                    // Dictionary.Add throws if two targets share a TrackableName.
                    Markers.Add(trackableBehaviour.TrackableName, newMarker);
                    
                    markerObject = GameObject.Find("New Game Object");
                }
                foreach (GameObject skippedObject in skippedObjects)
                    skippedObject.name = "New Game Object";
                
                // Discovery runs only once. A marker created after this pass is never indexed.
                Initialized = true;
            }
            else
            {
                if (!Enabled)
                    return;

                // For now, only the first user is updated with pose and FoV.
                // In the future these values would map a user's specific datafield instead of user[0].

                // Early out if no users are defined.
                if (Root.Instance.Users.ChildCount == 0)
                    return;

                // Only the first user receives the camera's pose and field of view.
                User user = Root.Instance.Users[0];

                Vector3 userPosition = CameraObject.transform.position;
                // eulerAngles are in degrees, each in the range 0 to 360.
                Vector3 userOrientation = CameraObject.transform.eulerAngles;

                user.Position.Update(userPosition.x, userPosition.y, userPosition.z);
                user.Orientation.Update(userOrientation.x, userOrientation.y, userOrientation.z);
                user.FieldOfView.Update(CalculateFOV());
            }
        }

        /// <summary>
        /// Method for converting the calculated Field-of-View radians to degrees.
        /// </summary>
        float CalculateFOV()
        {
            // projectionMatrix[5] is the vertical scale, cot(fov/2). So atan(1/m) gives half the
            // angle in radians, and 360/π turns that into the full angle in degrees. For example,
            // with m = 1.732, atan(0.577) is about 0.5236 rad, which gives 60 degrees.
            return (360 / Mathf.PI) * Mathf.Atan(1 / CameraObject.camera.projectionMatrix[5]);
        }
    }
}
