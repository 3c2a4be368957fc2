using System.IO;
using System.Linq;
using System.Reflection;
using TORRALIN.Data;
using TORRALIN.Model;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;

namespace TORRALIN.Tests
{
    /// <summary>
    /// The one scene of this process: the player's start on the experiment document. Root and
    /// Manager allow one instance per process, so every in-process scene test shares it.
    /// </summary>
    public class SceneFixture
    {
        public GameObject Torralin { get; }

        public SceneFixture()
        {
            EngineHost.ResourcesFolder = null;
            EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("torralin-scene").FullName;
            foreach (MethodInfo method in typeof(SceneFixture).Assembly.GetTypes().SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public)))
                foreach (PrefabAttribute prefab in method.GetCustomAttributes<PrefabAttribute>())
                    EngineHost.RegisterPrefab("Themes/Futuristic/Widgets/" + prefab.Type, (GameObject)method.Invoke(null, null));
            Torralin = Player.Player.Start("Experiment.xml");
        }

        public static Text Resource(string name) { return Manager.GetResource(null, name); }

        public static WidgetBehaviour Widget(string name) { return GameObject.Find(name).GetComponent<WidgetBehaviour>(); }

        /// <summary>Sends a pointer message to an object, with a hit on it, as InputManager does after its raycast.</summary>
        public static void Send(GameObject target, string message)
        {
            target.SendMessage(message, new RaycastHit { point = target.transform.position }, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Moves the session to a section and lets the scene settle.</summary>
        public static void GoTo(string section)
        {
            Resource("Section").Value = section;
            EngineHost.Frame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) EngineHost.Frame();
        }
    }

    [CollectionDefinition("Scene")]
    public class SceneCollection : ICollectionFixture<SceneFixture> { }
}
