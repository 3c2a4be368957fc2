using System.Linq;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;
using static TORRALIN.Tests.Pointer;

namespace TORRALIN.Tests
{
    public static class Pointer
    {
        /// <summary>The pointer over a world point, as the virtual environment's camera sees it, for one frame.</summary>
        public static void Point(Vector3 world, bool held)
        {
            Vector3 screen = Object.FindObjectsOfType<Camera>().First(c => c.cullingMask == 1 << 8).WorldToScreenPoint(world);
            EngineHost.Pointer(screen.x, screen.y, held);
            EngineHost.Frame();
        }
    }

    /// <summary>Objects moved, turned and resized through the pivot-point manipulator's handles onto their targets.</summary>
    [Collection("Scene")]
    public class ManipulationTests
    {
        private static void Tap(Vector3 world) { Point(world, true); Point(world, false); }

        private static Vector3 Top(Transform box) { return box.position + Vector3.up * box.lossyScale.y / 2; }

        private static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " != " + actual); }

        /// <summary>Presses the named handle of a selected object; returns where the press hit.</summary>
        private static Vector3 Press(Transform widget, string handle)
        {
            Point(widget.Find("SelectionWidget/" + handle).position, true);
            return InputManager.Hit.point;
        }

        /// <summary>Two frames over a point: the drag there, then the targets' look at the result.</summary>
        private static void Hold(Vector3 world) { Point(world, true); Point(world, true); }

        private static WidgetBehaviour Widget(Transform widget) { return widget.GetComponent<WidgetBehaviour>(); }

        private static bool Achieved(string target) { return GameObject.Find(target).renderer.sharedMaterial.name.Contains("ManipulationAchieved"); }

        [Fact]
        public void DraggingTheTranslateHandlesPutsTheObjectOnItsTarget()
        {
            SceneFixture.GoTo("UseCase2Execution");
            Player.Player.Execute("tap TranslateOperation");
            Transform item = GameObject.Find("ManipulationObject2").transform;
            Tap(Top(item));
            Assert.True(Widget(item).Selected);

            Vector3 hit = Press(item, "Translate/TranslateX");
            Point(hit + new Vector3(0.4f, 0, 0), true);
            Point(hit + new Vector3(0.4f, 0, 0), false);
            Near(new Vector3(0.2f, 0.1f, -0.1f), item.localPosition);

            hit = Press(item, "Translate/TranslateZ");
            Hold(hit + new Vector3(0, 0, 0.17f));
            Assert.False(Achieved("ManipulationTarget2"));
            Point(hit + new Vector3(0, 0, 0.2f), true);
            Point(hit + new Vector3(0, 0, 0.2f), false);

            Assert.True(Achieved("ManipulationTarget2"));
            Assert.False(Widget(item).Selected);
            Assert.Equal(WidgetBehaviour.ActivationMode.None, Widget(item).Activation);
            SceneFixture.Frames(2);
            Near(GameObject.Find("ManipulationTarget2").transform.position, item.position);
        }

        [Fact]
        public void RotatingFollowsTheBladesScalingTheHelpersAndOnlyTheTaskObjectCounts()
        {
            SceneFixture.GoTo("UseCase2Execution");
            Player.Player.Execute("tap RotateOperation");
            Transform turned = GameObject.Find("ManipulationObject3").transform, resized = GameObject.Find("ManipulationObject1").transform;
            string errors = SceneFixture.Resource("UseCase2BErrors").Value;
            Tap(Top(turned));
            Press(turned, "Rotate/RotateY");
            // Blade n covers the direction n degrees about Y from +X, around the object's centre.
            foreach (float angle in new[] { 15f, 105f })
                Point(turned.position + Quaternion.Euler(0, angle, 0) * Vector3.right * 0.5f, true);
            Point(turned.position, false);
            Assert.Equal(90f, (float)Widget(turned).WidgetNode.Rotation.Y);
            Assert.True(Achieved("ManipulationTarget3"));
            Assert.Equal(errors, SceneFixture.Resource("UseCase2BErrors").Value);

            // Turning the object of the scale task is an error.
            Tap(Top(resized));
            Press(resized, "Rotate/RotateY");
            Point(resized.position, false);
            Assert.Equal(int.Parse(errors) + 1, int.Parse(SceneFixture.Resource("UseCase2BErrors").Value));

            Player.Player.Execute("tap ScaleOperation");
            // The X handles, like the others, narrow the object when dragged inward.
            float width = Widget(resized).WidgetNode.Size.X;
            Vector3 hit = Press(resized, "Scale/ScaleXP");
            Hold(hit - new Vector3(0.01f, 0, 0));
            Assert.Equal(width - 0.01f, (float)Widget(resized).WidgetNode.Size.X, 4);
            Point(hit, true);
            Point(hit, false);
            Assert.Equal(width, (float)Widget(resized).WidgetNode.Size.X, 4);

            string scaleErrors = SceneFixture.Resource("UseCase2CErrors").Value;
            hit = Press(resized, "Scale/ScaleZP");
            Hold(hit + new Vector3(0, 0, 0.01f));
            Assert.Equal(0.07f, (float)Widget(resized).WidgetNode.Size.Z, 4);
            Assert.False(Achieved("ManipulationTarget1"));
            Point(hit + new Vector3(0, 0, 0.03f), true);
            Point(hit + new Vector3(0, 0, 0.03f), false);
            Assert.True(Achieved("ManipulationTarget1"));
            Assert.Equal(scaleErrors, SceneFixture.Resource("UseCase2CErrors").Value);
        }
    }
}
