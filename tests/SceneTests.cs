/*
 * Checks the scene that the shared fixture built from the experiment document. This covers
 * environment layers, the presence cameras limited to their layer, lights, and where widgets are
 * placed. Model objects are then added at runtime: a window holding two buttons with no position,
 * plus two forces. One frame later the test checks their layout and light types. The session is
 * moved through section buttons, including a press and a release over different objects. The last
 * test covers exclusive selection in a group and behaviour scripts that change resources.
 */
using System;
using System.Linq;
using TORRALIN.Data;
using TORRALIN.Model;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;
using Environment = TORRALIN.Model.Environment;

namespace TORRALIN.Tests
{
    /// <summary>The scene built from the document, and pointer input on its widgets.</summary>
    [Collection("Scene")]
    public class SceneTests
    {
        [Fact]
        public void TheDocumentBuildsEnvironmentsLightsCamerasAndWidgets()
        {
            SceneFixture.Frames(1);
            GameObject virtualEnvironment = GameObject.Find("virtual"), physical = GameObject.Find("physical");
            // Each environment gets its own layer, 8 for virtual and 9 for physical, and the
            // widgets below sit on layer 8.
            Assert.Equal(8, virtualEnvironment.layer);
            Assert.Equal(9, physical.layer);

            Camera presence = virtualEnvironment.transform.FindChild("User Presence: participant").camera;
            // 1 << 8 is 256, so each presence camera draws only its own environment's layer.
            Assert.Equal(1 << 8, presence.cullingMask);
            Assert.Equal(1 << 9, physical.transform.FindChild("User Presence: participant").camera.cullingMask);
            // The virtual presence stands 0.33 above the origin, facing straight down (forward is
            // (0,-1,0)).
            Assert.Equal(0.33f, presence.transform.position.y, 4);
            Assert.True(Vector3.Distance(new Vector3(0, -1, 0), presence.transform.forward) < 1e-4f);

            Assert.Equal(0.8f, RenderSettings.ambientLight.r, 4);
            Light lamp = GameObject.Find("lamp").light;
            Assert.Equal(LightType.Point, lamp.type);
            Assert.Equal(1.2f, lamp.intensity, 4);
            Assert.Equal(2f, lamp.transform.position.y, 4);

            // Widgets stand on their presence entities: the workbench at its location, sections
            // at their positions within it, all on the default environment's layer.
            Assert.Equal(new Vector3(0, -10, 0), GameObject.Find("Workbench").transform.position);
            // EULA sits 7.2 to the left of the workbench at (0,-10,0).
            Assert.Equal(new Vector3(-7.2f, -10, 0), GameObject.Find("EULA").transform.position);
            Assert.Equal(8, GameObject.Find("EULANext").layer);
            Assert.NotNull(Root.Instance.Environments["virtual"].Entities["Workbench"].Entities["EULA"]);
        }

        [Fact]
        public void UnplacedWidgetsShareTheirParentsBoundsAndForcesPickTheirLight()
        {
            // The holder is 2 wide along x and its buttons have no position of their own, so both
            // share its bounds and end at local x -0.5 and 0.5.
            var holder = new Widget("LayoutHolder", Root.Instance.Platforms[0].Widgets["Workbench"].Widgets);
            holder.Type.Value = "Window";
            holder.Location.Value = "workbench";
            holder.Size.Update(2.0f, 0.0f, 1.0f);
            holder.Position.Update(0.0f, 3.0f, 2.0f);
            foreach (string name in new[] { "LayoutLeft", "LayoutRight" })
                new Widget(name, holder.Widgets).Type.Value = "Button";

            Environment environment = Root.Instance.Environments["virtual"];
            // The spot force has a position and an angle and becomes a spot light with spotAngle
            // 40. The sun force has only a rotation and becomes a directional light.
            var spot = new Force("spot", environment.Forces);
            spot.Effect.Value = "electromagnetic";
            spot.Position.Update(1.0f, 1.0f, 1.0f);
            spot.Angle.Value = 40;
            var sun = new Force("sun", environment.Forces);
            sun.Effect.Value = "electromagnetic";
            sun.Rotation.Update(50.0f, 0.0f, 0.0f);
            // One frame lets the scene pick up the new model objects.
            SceneFixture.Frames(1);

            Assert.Equal(-0.5f, GameObject.Find("LayoutLeft").transform.localPosition.x, 4);
            Assert.Equal(0.5f, GameObject.Find("LayoutRight").transform.localPosition.x, 4);
            Assert.Equal(LightType.Spot, GameObject.Find("spot").light.type);
            Assert.Equal(40f, GameObject.Find("spot").light.spotAngle);
            Assert.Equal(LightType.Directional, GameObject.Find("sun").light.type);
        }

        [Fact]
        public void TappingASectionButtonMovesTheSessionOn()
        {
            SceneFixture.GoTo("EULA");
            Assert.True(SceneFixture.Widget("EULA").Enabled);
            Assert.False(SceneFixture.Widget("GeneralInstructions").Enabled);

            // Tapping EULANext writes the next section's name into Section, which enables that
            // section's widgets and disables EULA's.
            Player.Player.Execute("tap EULANext");

            Assert.Equal("GeneralInstructions", SceneFixture.Resource("Section").Value);
            Assert.False(SceneFixture.Widget("EULA").Enabled);
            Assert.True(SceneFixture.Widget("GeneralInstructions").Enabled);
            Assert.True(SceneFixture.Widget("GeneralInstructionsNext").Enabled);

            // A press over empty space, released over the button tapped before, is no click.
            SceneFixture.GoTo("EULA");
            // The press at screen (0,0) lands on empty space, and the release over EULANext must
            // not count as a click, so Section stays EULA.
            EngineHost.Pointer(0, 0, true);
            EngineHost.Frame();
            Pointer.Point(GameObject.Find("EULANext").transform.position, false);
            Assert.Equal("EULA", SceneFixture.Resource("Section").Value);
        }

        [Fact]
        public void SelectionIsExclusiveInAGroupAndReactionsChangeResources()
        {
            SceneFixture.GoTo("UseCase1Execution");
            // Name and Email are in one group, so selecting Email clears Name.
            SceneFixture.Send(GameObject.Find("Name"), "OnClicked");
            Assert.True(SceneFixture.Widget("Name").Selected);
            SceneFixture.Send(GameObject.Find("Email"), "OnClicked");
            Assert.True(SceneFixture.Widget("Email").Selected);
            Assert.False(SceneFixture.Widget("Name").Selected);

            var counter = new Widget("Counter", Root.Instance.Platforms[0].Widgets["Workbench"].Widgets["UseCase1Execution"].Widgets);
            counter.Type.Value = "Button";
            // The activate script adds 3 and then takes 1, so a click raises UseCase1BErrors by 2.
            // The check script is expected to make React throw.
            counter.Behavior.FromString("activate { UseCase1BErrors += 3; UseCase1BErrors -= 1 } check { Missing = 1 }");
            // One frame creates the Counter object before it is clicked.
            SceneFixture.Frames(1);
            int before = int.Parse(SceneFixture.Resource("UseCase1BErrors").Value);
            SceneFixture.Send(GameObject.Find("Counter"), "OnClicked");
            Assert.Equal(before + 2, int.Parse(SceneFixture.Resource("UseCase1BErrors").Value));
            Assert.Throws<Exception>(() => SceneFixture.Widget("Counter").React("check"));

            // A widget without an animation goes on without an exception, which would open the console.
            UnityEngine.Object.DestroyImmediate(GameObject.Find("Counter").animation);
            // Leaving the section and entering it again shows Counter's widget without its
            // animation, which must not raise an exception.
            SceneFixture.GoTo("UseCase1Instructions");
            SceneFixture.GoTo("UseCase1Execution");
            SceneFixture.Frames(1);
            Assert.False(DebugConsole.IsActivated());
        }
    }
}
