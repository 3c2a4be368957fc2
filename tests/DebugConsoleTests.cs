/*
 * Drives the debug console through the engine host: logs at each level, a click on the user node,
 * Escape keys, then the three debug drawing calls. Screen checks read EngineHost.ScreenText after
 * frames run. Drawing checks read only the lines appended to EngineHost.DebugLines during this
 * test. The console is left closed at the end.
 */
using System.Linq;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;

namespace TORRALIN.Tests
{
    /// <summary>The debug console's log list, node hierarchy and attributes, and debug drawing.</summary>
    [Collection("Scene")]
    public class DebugConsoleTests
    {
        [Fact]
        public void AnErrorOpensTheConsoleWithFilteredLogsAndTheSelectedNodesAttributes()
        {
            Debug.Log("StartQCAR");
            Debug.Log("QCARWrapper console test");
            Debug.Log("console test log");
            Debug.LogWarning("console test warning");
            Debug.LogException(new System.Exception("console test exception"));
            // An exception alone already opens the console; the later error keeps it open.
            Assert.True(DebugConsole.IsActivated());
            Debug.LogError("console test error");
            Assert.True(DebugConsole.IsActivated());
            // Selecting the participant node shows its entity attributes, such as position and
            // fov, after two frames.
            EngineHost.ClickButton("USER: participant");
            SceneFixture.Frames(2);

            string screen = EngineHost.ScreenText;
            Assert.Contains("[Debug Console]", screen);
            Assert.Contains("[ console test log ]", screen);
            Assert.Contains("[ console test warning ]", screen);
            Assert.Contains("[ console test error", screen);
            // The StartQCAR and QCARWrapper messages are left out of the list, while the plain
            // log, warning, error and exception appear.
            Assert.DoesNotContain("[ StartQCAR ]", screen);
            Assert.DoesNotContain("QCARWrapper console test", screen);
            Assert.Contains("[ Exception: console test exception", screen);
            Assert.Contains("Entity Attributes:\n    [ position: ", screen);
            Assert.Contains("[ fov: ", screen);

            // One Escape closes the open console, a second opens it again.
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Frame();
            Assert.DoesNotContain("[Debug Console]", EngineHost.ScreenText);
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Frame();
            Assert.Contains("[Debug Console]", EngineHost.ScreenText);
            // The third Escape closes it again, so later tests start with the console closed.
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Frame();
            Assert.False(DebugConsole.IsActivated());

            // Debug drawing: a star of three axis lines, a box's twelve edges, a mesh's triangle edges.
            int drawn = EngineHost.DebugLines.Count;
            DebugConsole.DrawStar(new Vector3(1, 2, 3), 0.2f, 1, "blue");
            GameObject box = new GameObject("DebugBox");
            box.transform.position = new Vector3(1, 2, 3);
            BoxCollider collider = box.AddComponent<BoxCollider>();
            collider.center = new Vector3(0, 1, 0);
            collider.size = new Vector3(2, 4, 6);
            DebugConsole.DrawBoxCollider(collider, 1, "red");
            MeshCollider mesh = box.AddComponent<MeshCollider>();
            mesh.sharedMesh = new UnityEngine.Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, triangles = new[] { 0, 1, 2 } };
            DebugConsole.DrawMeshCollider(mesh, 1, "other");
            Object.Destroy(box);
            var lines = EngineHost.DebugLines.Skip(drawn).ToList();

            // There are three star lines, twelve box edges and three edges of the single triangle.
            Assert.Equal(3 + 12 + 3, lines.Count);
            Assert.All(lines.Take(3), line => Assert.True(line.color.Equals(Color.blue) && (line.start + line.end) / 2 == new Vector3(1, 2, 3)));
            // 0.2 is the whole length of each star line, so each runs 0.1 either side of the
            // centre.
            Assert.All(lines.Take(3), line => Assert.Equal(0.2f, Vector3.Distance(line.start, line.end), 4));
            var edges = lines.Skip(3).Take(12).ToList();
            Assert.All(edges, line => Assert.Equal(Color.red, line.color));
            Assert.Equal(new[] { 2f, 4f, 6f }, edges.Select(line => Vector3.Distance(line.start, line.end)).Distinct().OrderBy(d => d));
            // Distinct compares with Equals, which is exact, so shared corners must be computed to
            // identical floats to come out as 8.
            var corners = edges.SelectMany(line => new[] { line.start, line.end }).Distinct().ToList();
            Assert.Equal(8, corners.Count);
            // With the box at (1, 2, 3), centre (0, 1, 0) and size (2, 4, 6), x is 1 ± 1, y is 3 ±
            // 2 and z is 3 ± 3, giving 0 or 2, 1 or 5, and 0 or 6.
            Assert.All(corners, c => Assert.True((c.x == 0 || c.x == 2) && (c.y == 1 || c.y == 5) && (c.z == 0 || c.z == 6)));
            // The triangle's vertices are moved by the box position, so (0,0,0), right and up
            // start at (1,2,3), (2,2,3) and (1,3,3); the colour name other draws white.
            Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(2, 2, 3), new Vector3(1, 3, 3) }, lines.Skip(15).Select(line => line.start));
            Assert.All(lines.Skip(15), line => Assert.Equal(Color.white, line.color));
        }
    }
}
