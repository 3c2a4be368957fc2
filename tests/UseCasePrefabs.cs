/*
 * Builds the prefab objects for use cases 2 and 3 in code: each attributed factory creates an
 * asset root, hangs the named children its script expects beneath it, and adds the script
 * component. Root, Group and Handle are the shared steps: Root gives an asset its Animation
 * component, Group adds an animated child with placeholder clips, and Handle adds one collidable,
 * renderable manipulator handle to a group.
 */
using TORRALIN.Unity;
using UnityEngine;
using Axes = TORRALIN.Unity.Manipulator.Axes;

namespace TORRALIN.Tests
{
    /// <summary>The prefabs of use cases 2 (manipulation) and 3 (selection), composed from what their scripts reach.</summary>
    public static class UseCasePrefabs
    {
        private static GameObject Root(string name)
        {
            // Every root except Generator and Target comes from here, so only those two lack an
            // Animation component.
            GameObject root = EngineHost.CreateAsset(name);
            root.AddComponent<Animation>();
            return root;
        }

        private static GameObject Group(GameObject parent, string name, params string[] clips)
        {
            // Each name becomes a clip of its own, made from a fresh 0.1-second AnimationClip, so
            // a group can play "HideScaleFast" or "ShowScaleFast" by name; with no names the
            // Animation stays empty.
            Animation animation = Prefabs.Child(parent, name).AddComponent<Animation>();
            foreach (string clip in clips) animation.AddClip(new AnimationClip { length = 0.1f }, clip);
            return animation.gameObject;
        }

        private static void Handle(GameObject group, string name, Axes axes, float x, float y, float z)
        {
            // Unit scale: a released drag scales the handles of the other axes back to one.
            GameObject handle = Prefabs.Child(group, name, x, y, z);
            handle.AddComponent<MeshRenderer>();
            // The 0.005 box gives each handle a small hit volume for picking.
            handle.AddComponent<BoxCollider>().size = Vector3.one * 0.005f;
            handle.AddComponent<ManipulatorComponent>().Axes = axes;
        }

        /// <summary>Handle groups around the pivot; the whole is scaled by the camera distance (about 9 here).</summary>
        [Prefab("PivotPointManipulator")]
        public static GameObject PivotPointManipulator()
        {
            GameObject root = Root("PivotPointManipulator");
            Prefabs.Child(root, "BoundingBox");
            GameObject translate = Group(root, "Translate", "HideScaleFast", "ShowScaleFast");
            Handle(translate, "TranslateX", Axes.X, 0.03f, 0, 0);
            Handle(translate, "TranslateY", Axes.Y, 0, 0.03f, 0);
            Handle(translate, "TranslateZ", Axes.Z, 0, 0, 0.03f);
            GameObject rotate = Group(root, "Rotate", "HideScaleFast", "ShowScaleFast");
            Handle(rotate, "RotateX", Axes.X, 0.02f, 0, 0.02f);
            Handle(rotate, "RotateY", Axes.Y, -0.02f, 0, 0.02f);
            Handle(rotate, "RotateZ", Axes.Z, 0.02f, 0, -0.02f);
            GameObject scale = Group(root, "Scale", "HideScaleFast", "ShowScaleFast");
            // Two scale handles per axis, six in all, named ScaleXN, ScaleXP, ScaleYN, ScaleYP,
            // ScaleZN and ScaleZP.
            foreach (char axis in "XYZ")
                for (int side = -1; side <= 1; side += 2)
                {
                    // The Vector3 indexer takes 0, 1 or 2 for x, y or z; for axis 'Y' and side -1
                    // this gives p = (0, -0.045, 0).
                    var p = new Vector3(); p[axis - 'X'] = side * 0.045f;
                    // The cast turns the axis index 0, 1 or 2 into Axes by its numeric value.
                    Handle(scale, "Scale" + axis + (side < 0 ? "N" : "P"), (Axes)(axis - 'X'), p.x, p.y, p.z);
                }
            // Added only after the bounding box and all handle groups exist beneath the root.
            root.AddComponent<PivotPointManipulator>();
            return root;
        }

        [Prefab("ManipulationTarget")]
        public static GameObject ManipulationTarget()
        {
            GameObject root = Root("ManipulationTarget");
            GameObject guides = Group(root, "Guides", "ShowScale", "HideScale");
            foreach (string guide in new[] { "GuideX", "GuideY", "GuideZ" }) Prefabs.Child(guides, guide);
            root.AddComponent<MeshRenderer>();
            root.AddComponent<ManipulationTarget>();
            return root;
        }

        [Prefab("Generator")]
        public static GameObject Generator()
        {
            // Unlike the other roots, no Animation component is added here.
            GameObject root = EngineHost.CreateAsset("Generator");
            root.AddComponent<Generator>();
            return root;
        }

        [Prefab("Target")]
        public static GameObject Target()
        {
            // The widget is shrunk to 0.05 of its size, and the Target is given a life time of 3
            // and a speed of 0.2.
            GameObject root = Prefabs.Widget("Target");
            root.transform.localScale = Vector3.one * 0.05f;
            Target target = root.AddComponent<Target>();
            target.LifeTime = 3;
            target.Speed = 0.2f;
            return root;
        }

        [Prefab("Structure")]
        public static GameObject Structure()
        {
            GameObject root = Root("Structure");
            GameObject shell = Prefabs.Box(root, "Shell", 0, 0, 0);
            // The Structure script sits on the Shell child, not on the root.
            Structure structure = shell.AddComponent<Structure>();
            // The chained assignment sets all three selection damage values to 1.
            structure.SelectionSimpleDamage = structure.SelectionMultipleDamage = structure.SelectionAreaDamage = 1;
            return root;
        }

        [Prefab("Spaceship")]
        public static GameObject Spaceship()
        {
            GameObject root = Root("Spaceship");
            Prefabs.Box(root, "Shield", 0, 0, 0);
            // The inner child shares the root's name "Spaceship"; the Spaceship script goes on the
            // root, which also holds the Shield box.
            GameObject ship = Prefabs.Child(root, "Spaceship");
            ship.AddComponent<MeshRenderer>();
            GameObject smoke = Prefabs.Child(ship, "Smoke");
            smoke.AddComponent<ParticleSystem>();
            smoke.AddComponent<MeshRenderer>();
            root.AddComponent<Spaceship>();
            return root;
        }

        [Prefab("CountdownTimer")]
        public static GameObject CountdownTimer()
        {
            GameObject root = Root("CountdownTimer");
            Prefabs.Text(root, "UseCase3Countdown");
            root.AddComponent<CountdownTimer>();
            return root;
        }

        [Prefab("Selector")]
        public static GameObject Selector()
        {
            GameObject root = Root("Selector");
            GameObject area = Prefabs.Child(root, "Area");
            area.AddComponent<MeshRenderer>();
            // The Selector script and its renderer sit on the Area child, not on the root.
            area.AddComponent<Selector>();
            return root;
        }
    }
}
