/*
 * Checks the AR side of the scene. The Workbench marker's trackable writes MarkerDetected on each
 * status change. The AR camera's pose and field of view reach the first user's model values and
 * the physical environment's presence camera. Separate trackables are built through the SDK
 * factory, each with the default or wireframe handler and a cube under it. Changing their status
 * shows which renderers, colliders and wireframes each handler switches. Last, the turn-off,
 * turn-off-word and mask-out behaviours are checked after one frame.
 */
using TORRALIN.Model;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;

namespace TORRALIN.Tests
{
    /// <summary>The Workbench marker, the AR camera's pose, the trackable handlers.</summary>
    [Collection("Scene")]
    public class TrackingTests
    {
        [Fact]
        public void MarkerStatusAndCameraPoseReachTheModel()
        {
            // One frame lets the scene finish setting up before the marker is read.
            SceneFixture.Frames(1);
            AugmentedReality.Marker marker = AugmentedReality.Markers["Workbench"];
            var trackable = marker.EntityObject.GetComponent<ImageTargetBehaviour>();
            Assert.Equal("Marker: Workbench", marker.EntityObject.name);

            // Every change writes the resource, the first one too.
            trackable.ChangeStatus(TrackableBehaviour.Status.TRACKED);
            Assert.Equal("True", SceneFixture.Resource("MarkerDetected").Value);
            trackable.ChangeStatus(TrackableBehaviour.Status.NOT_FOUND);
            Assert.Equal("False", SceneFixture.Resource("MarkerDetected").Value);
            trackable.ChangeStatus(TrackableBehaviour.Status.TRACKED);
            Assert.Equal("True", SceneFixture.Resource("MarkerDetected").Value);
            Assert.True(marker.Detected);

            // The camera is at y 0.4 and z -0.2, turned 45° about y, with a 50° field of view.
            // After two frames the user's Position.Y is 0.4, Orientation.Y is 45 and FieldOfView
            // is 50. The physical presence takes the same z and field of view.
            AugmentedReality.CameraObject.transform.position = new Vector3(0.1f, 0.4f, -0.2f);
            AugmentedReality.CameraObject.transform.eulerAngles = new Vector3(30, 45, 0);
            AugmentedReality.CameraObject.camera.fieldOfView = 50;
            SceneFixture.Frames(2);

            User user = Root.Instance.Users[0];
            Assert.Equal(0.4f, user.Position.Y.Value, 4);
            Assert.Equal(45f, user.Orientation.Y.Value, 3);
            Assert.Equal(50f, user.FieldOfView.Value, 3);
            Transform physicalPresence = GameObject.Find("physical").transform.FindChild("User Presence: participant");
            Assert.Equal(-0.2f, physicalPresence.position.z, 4);
            Assert.Equal(50f, physicalPresence.camera.fieldOfView, 3);
        }

        /// <summary>A trackable made through the SDK's factory, with the handler and a cube under it.</summary>
        private static TrackableBehaviour Target<Handler>(string name, out GameObject content) where Handler : Component
        {
            var target = new GameObject(name);
            // The factory adds the image target behaviour, the handler is added next, and the cube
            // becomes a child so that the handler can switch its renderer and collider.
            TrackableBehaviour trackable = BehaviourComponentFactory.Instance.AddImageTargetBehaviour(target);
            target.AddComponent<Handler>();
            content = GameObject.CreatePrimitive(PrimitiveType.Cube);
            content.transform.parent = target.transform;
            return trackable;
        }

        [Fact]
        public void DefaultHandlerSwitchesWhatLiesUnderItsTarget()
        {
            TrackableBehaviour trackable = Target<DefaultTrackableEventHandler>("Decoration target", out GameObject content);
            // One frame lets the new components start before the status changes.
            SceneFixture.Frames(1);
            // For the default handler, NOT_FOUND turns off the child's renderer and collider, and
            // EXTENDED_TRACKED turns them back on.
            trackable.ChangeStatus(TrackableBehaviour.Status.NOT_FOUND);
            Assert.False(content.renderer.enabled);
            Assert.False(content.collider.enabled);
            trackable.ChangeStatus(TrackableBehaviour.Status.EXTENDED_TRACKED);
            Assert.True(content.renderer.enabled);
            Assert.True(content.collider.enabled);
        }

        [Fact]
        public void SdkBehavioursOfTheProjectDoTheirPart()
        {
            // The wireframe handler, unlike the default one, hides content while only extended-tracked.
            TrackableBehaviour trackable = Target<WireframeTrackableEventHandler>("Wireframe target", out GameObject content);
            var wireframe = content.AddComponent<WireframeBehaviour>();
            SceneFixture.Frames(1);
            // TRACKED shows the content and enables the wireframe, and EXTENDED_TRACKED turns off
            // the renderer, collider and wireframe.
            trackable.ChangeStatus(TrackableBehaviour.Status.TRACKED);
            Assert.True(content.renderer.enabled && wireframe.enabled);
            trackable.ChangeStatus(TrackableBehaviour.Status.EXTENDED_TRACKED);
            Assert.False(content.renderer.enabled || content.collider.enabled || wireframe.enabled);

            // Turn-off behaviours strip what is drawn; mask-out puts on its mask material.
            GameObject turnedOff = GameObject.CreatePrimitive(PrimitiveType.Cube);
            turnedOff.AddComponent<TurnOffBehaviour>();
            GameObject word = GameObject.CreatePrimitive(PrimitiveType.Cube);
            new GameObject("Text").transform.parent = word.transform;
            word.AddComponent<TurnOffWordBehaviour>();
            GameObject masked = GameObject.CreatePrimitive(PrimitiveType.Cube);
            var mask = new Material("Mask");
            // In Unity, a component added to an inactive object does not wake until the object is
            // activated. Deactivating it here lets maskMaterial be set before MaskOutBehaviour
            // wakes and applies it.
            masked.SetActive(false);
            masked.AddComponent<MaskOutBehaviour>().maskMaterial = mask;
            masked.SetActive(true);
            SceneFixture.Frames(1);
            // After one frame, the turn-off behaviour has removed the renderer and mesh filter.
            // The word behaviour has also removed the "Text" child, and the masked cube's shared
            // material is the mask.
            Assert.Null(turnedOff.renderer);
            Assert.Null(turnedOff.GetComponent<MeshFilter>());
            Assert.Null(word.renderer);
            Assert.Null(word.transform.FindChild("Text"));
            Assert.Same(mask, masked.renderer.sharedMaterial);
        }
    }
}
