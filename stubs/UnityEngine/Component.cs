// Stand-in for the game engine's UnityEngine.Component, Behaviour and MonoBehaviour (see README.md):
// scripts whose messages (Awake, Start, Update, ...) the scene calls by name, and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Components reach their object's transform, renderer and other parts through gameObject.
    /// Behaviour's enabled setter sends OnDisable, or asks the scene to enable the script, only
    /// while the object is active and already awoken. Coroutine records its owner, its routine and
    /// what it waits for, so the scene can step it.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public Renderer renderer { get { return gameObject.renderer; } }
        public Collider collider { get { return gameObject.collider; } }
        public Camera camera { get { return gameObject.camera; } }
        public Animation animation { get { return gameObject.animation; } }
        public AudioSource audio { get { return gameObject.audio; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        /// <summary>The first such component on the object or its active ancestors.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default(T);
                if (found != null) return found;
            }
            return default(T);
        }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;
        internal bool awoken, started, startQueued;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                bool active = gameObject != null && gameObject.activeInHierarchy && awoken;
                if (!value && active) Scene.Call(this, "OnDisable");
                enabledValue = value;
                if (value && active) Scene.Enable(this);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitingFor;
        internal float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }

    }
}
