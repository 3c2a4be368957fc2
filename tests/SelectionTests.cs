/*
 * Drives use case 3. Helpers enter the section with a given countdown and operation, then run
 * frames until the generator adds a target. The first test moves a target inward and brings
 * targets down with the simple, multiple and area operations; a target left alone disappears
 * within 80 frames. The second test sets the structure's integrity to 2 and hits its shell twice,
 * which lowers integrity, changes UseCase3State and adds errors. It then follows the countdown to
 * zero and the ship's launch.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TORRALIN.Tests.Pointer;

namespace TORRALIN.Tests
{
    /// <summary>Generated targets selected by click, crossing or area; the structure's integrity; the countdown and the launch.</summary>
    [Collection("Scene")]
    public class SelectionTests
    {
        private static Transform Find(string name) { return GameObject.Find(name).transform; }

        private static int ExplosionsAt(Transform parent, Vector3 at)
        {
            // Only direct children of the parent count, within 0.01 of the given point.
            return parent.Cast<Transform>().Count(t => t.name.StartsWith("Explosion") && Vector3.Distance(t.position, at) < 0.01f);
        }

        /// <summary>Enters use case 3 afresh, so the countdown reads its start value, with the given operation.</summary>
        private static void Enter(string countdown, string operation)
        {
            // Leaving for the instructions first means the execution section is entered afresh, so
            // it reads the countdown written next.
            SceneFixture.GoTo("UseCase3Instructions");
            SceneFixture.Resource("UseCase3Countdown").Value = countdown;
            SceneFixture.GoTo("UseCase3Execution");
            Player.Player.Execute("tap " + operation + "Operation");
        }

        /// <summary>Runs frames until the generator adds a target; returns it after its first frame.</summary>
        private static Transform NewTarget()
        {
            Transform generator = Find("Generator");
            // Names are saved first so that targets that already exist are not returned; the loop
            // runs frames until a new "Target" child appears.
            string[] old = generator.Cast<Transform>().Select(t => t.name).ToArray();
            Transform target = null;
            while (target == null)
            {
                EngineHost.Frame();
                target = generator.Cast<Transform>().FirstOrDefault(t => t.name.StartsWith("Target") && !old.Contains(t.name));
            }
            EngineHost.Frame();
            return target;
        }

        [Fact]
        public void GeneratedTargetsAreShotDownOrReachTheStructure()
        {
            Enter("60", "SelectionSimple");
            Transform generator = Find("Generator"), target = NewTarget();
            float start = target.localPosition.magnitude;
            SceneFixture.Frames(3);
            // Three frames move the target inward by at least 0.005, but it stays at least 0.2
            // from the generator.
            Assert.InRange(target.localPosition.magnitude, 0.2f, start - 0.005f);
            // With the simple operation, a crossing and a click each leave an explosion at the
            // target, two in all. The target is gone within two frames.
            SceneFixture.Send(target.gameObject, "OnCrossed");
            Vector3 at = target.position;
            SceneFixture.Send(target.gameObject, "OnClicked");
            Assert.Equal(2, ExplosionsAt(generator, at));
            SceneFixture.Frames(2);
            Assert.True(target == null);

            // With the multiple operation, the target is clicked and then crossed before it goes.
            Player.Player.Execute("tap SelectionMultipleOperation");
            target = NewTarget();
            SceneFixture.Send(target.gameObject, "OnClicked");
            SceneFixture.Send(target.gameObject, "OnCrossed");
            SceneFixture.Frames(2);
            Assert.True(target == null);

            Player.Player.Execute("tap SelectionAreaOperation");
            target = NewTarget();
            // With the area operation the target's collider is off, so only the area selector can
            // take it. Five pressed pointer frames and a release over the target leave one
            // explosion under AreaSelector.
            Assert.False(target.collider.enabled);
            at = target.position;
            for (int i = 0; i < 5; i++) Point(at, true);
            Point(at, false);
            SceneFixture.Frames(2);
            Assert.True(target == null);
            Assert.Equal(1, ExplosionsAt(Find("AreaSelector"), at));

            // One left alone reaches the structure before its life time ends.
            target = NewTarget();
            // No input is given for 80 frames, and the target is gone by the end of them.
            SceneFixture.Frames(80);
            Assert.True(target == null);
        }

        [Fact]
        public void HitsOnTheStructureCostIntegrityAndTheShipLaunchesAtCountdownZero()
        {
            // Integrity starts at 2 and UseCase3State at 0, so two hits on the shell are needed to
            // change the state.
            SceneFixture.Resource("Structure.Integrity").Value = "2";
            SceneFixture.Resource("UseCase3State").Value = "0";
            Enter("2", "SelectionSimple");
            Transform shell = Find("Structure").Find("Shell"), ship = Find("Spaceship").Find("Spaceship");
            int errors = int.Parse(SceneFixture.Resource("UseCase3AErrors").Value);
            SceneFixture.Send(shell.gameObject, "OnClicked");
            // A click on the shell leaves an explosion under UseCase3Execution at the shell's
            // position, and after a frame integrity drops from 2 to 1.
            Assert.Equal(1, ExplosionsAt(Find("UseCase3Execution"), shell.position));
            SceneFixture.Frames(1);
            Assert.Equal("1", SceneFixture.Resource("Structure.Integrity").Value);
            Assert.Equal("0", SceneFixture.Resource("UseCase3State").Value);
            SceneFixture.Send(shell.gameObject, "OnClicked");
            SceneFixture.Frames(1);
            // The second hit brings integrity down again, which sets UseCase3State to 1. Each hit
            // adds one error, so the count rises by 2 in all.
            Assert.Equal("1", SceneFixture.Resource("UseCase3State").Value);
            Assert.Equal(errors + 2, int.Parse(SceneFixture.Resource("UseCase3AErrors").Value));

            // The countdown shows whole seconds left; at zero the ship rises and its shield falls.
            Assert.Equal("1", SceneFixture.Resource("UseCase3Countdown").Value);
            Assert.Equal(Vector3.zero, ship.localPosition);
            // Thirty more frames bring the countdown from 1 to 0. Two frames after that the ship
            // has moved up, its shield's collider is off and its smoke is on.
            SceneFixture.Frames(30);
            Assert.Equal("0", SceneFixture.Resource("UseCase3Countdown").Value);
            SceneFixture.Frames(2);
            Assert.True(ship.localPosition.y > 0);
            Assert.False(Find("Spaceship").Find("Shield").collider.enabled);
            Assert.True(ship.Find("Smoke").gameObject.activeSelf);
        }
    }
}
