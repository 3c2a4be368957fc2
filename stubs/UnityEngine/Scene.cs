// Stand-in for the game engine's player loop (see README.md): which objects live in the scene,
// the scripts' messages in the engine's order, coroutines and end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Behaviour> pendingStarts = new List<Behaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>Objects of the scene (not prefab assets), in creation order.</summary>
        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(go => !go.destroyed && !IsAsset(go)).ToArray();
        }

        private static bool IsAsset(GameObject go)
        {
            Transform t = go.transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject.isAsset;
        }

        private static MethodInfo Find(Type type, string name, bool withValue)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                found = new MethodInfo[2];
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length < 2 && found[m.GetParameters().Length] == null)
                            found[m.GetParameters().Length] = m;
                methods[(type, name)] = found;
            }
            return withValue && found[1] != null ? found[1] : found[0] ?? found[1];
        }

        /// <summary>Calls a message method by name; an exception is logged and the frame goes on.</summary>
        internal static bool Invoke(MonoBehaviour script, string name, object value)
        {
            MethodInfo method = Find(script.GetType(), name, value != null);
            if (method == null) return false;
            try
            {
                object[] args = method.GetParameters().Length == 1 ? new[] { value } : new object[0];
                object result = method.Invoke(script, args);
                if (result is IEnumerator routine) StartCoroutine(script, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Call(Behaviour behaviour, string name)
        {
            if (behaviour is MonoBehaviour script) Invoke(script, name, null);
        }

        internal static void Awaken(Component component)
        {
            if (!(component is Behaviour behaviour) || behaviour.awoken) return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
            if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy) Enable(behaviour);
        }

        internal static void Enable(Behaviour behaviour)
        {
            Call(behaviour, "OnEnable");
            if (!behaviour.started && !behaviour.startQueued)
            {
                behaviour.startQueued = true;
                pendingStarts.Add(behaviour);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToArray())
            {
                if (!behaviour.awoken) Awaken(behaviour);
                else if (behaviour.enabled) Enable(behaviour);
            }
            foreach (Transform child in go.transform) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go, bool afterChange = false)
        {
            foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToArray())
                if (behaviour.awoken && behaviour.enabled) Call(behaviour, "OnDisable");
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Deactivate(child.gameObject, afterChange);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            Step(coroutine);
            if (!coroutine.done) coroutines.Add(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            try
            {
                coroutine.done = !coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogException(e);
            }
            if (coroutine.done) return;
            coroutine.waitingFor = coroutine.routine.Current;
            if (coroutine.waitingFor is WaitForSeconds wait) coroutine.resumeTime = Time.time + wait.seconds;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy) coroutine.done = true;
                else if (coroutine.waitingFor is WaitForSeconds ? Time.time >= coroutine.resumeTime
                         : !(coroutine.waitingFor is Coroutine inner) || inner.done)
                    Step(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static bool Runs(Behaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            Behaviour next;
            while ((next = pendingStarts.FirstOrDefault(Runs)) != null)
            {
                pendingStarts.Remove(next);
                next.started = true;
                Call(next, "Start");
            }
            pendingStarts.RemoveAll(b => b.destroyed);
        }

        private static void Broadcast(string message)
        {
            foreach (GameObject go in Live())
                foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToArray())
                    if (script.started && Runs(script)) Invoke(script, message, null);
        }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, OnGUI, then the destructions.</summary>
        internal static void Frame()
        {
            // No FixedUpdate or physics step runs here; Unity calls FixedUpdate before Update.
            RunStarts();
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            GUI.BeginFrame();
            Broadcast("OnGUI");
            GUI.EndFrame();
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                if (!obj.destroyed) DestroyNow(obj);
            }
        }

        internal static void ScheduleDestroy(Object obj) { if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component component in go.components.ToArray()) DestroyComponent(component, active);
                go.transform.Detach();
                objects.Remove(go);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                DestroyComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        private static void DestroyComponent(Component component, bool active)
        {
            if (component is Behaviour behaviour && behaviour.awoken)
            {
                if (active && behaviour.enabled) Call(behaviour, "OnDisable");
                Call(behaviour, "OnDestroy");
            }
            component.destroyed = true;
        }

        /// <summary>A copy of the hierarchy, its references to its own objects pointed at the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = original.transform.position;
            copy.transform.localRotation = original.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component source && !(source is Transform)) CopyFields(source, (Component)pair.Value, map);
            copy.isAsset = false;
            Activate(copy);
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { layer = original.layer };
            copy.isAsset = parent == null;
            if (!original.activeSelf) copy.SetActive(false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            if (parent != null) copy.transform.SetParentRaw(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
            {
                if (component is Transform || component.destroyed) continue;
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in original.transform) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            // Every instance field is copied, private and unserialized ones included, where
            // Unity's Instantiate copies only serialized fields and leaves the others at their
            // defaults.
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(source);
                    if (value is Object reference && map.TryGetValue(reference, out Object mapped)) value = mapped;
                    else if (value is Array array)
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object item && map.TryGetValue(item, out Object mappedItem)) copy.SetValue(mappedItem, i);
                        value = copy;
                    }
                    else if (value is IList list) value = Activator.CreateInstance(value.GetType(), list);
                    field.SetValue(target, value);
                }
            if (source is Behaviour behaviour) ((Behaviour)target).enabled = behaviour.enabled;
        }
    }
}
