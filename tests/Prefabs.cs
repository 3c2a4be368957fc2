using System;
using UnityEngine;

namespace TORRALIN.Tests
{
    /// <summary>
    /// Marks a static method that composes the prefab a widget type loads
    /// ("Themes/Futuristic/Widgets/TYPE"): the objects that prefab would hold, and no more. The
    /// scene fixture registers every such prefab before the scene starts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PrefabAttribute : Attribute
    {
        public string Type { get; }
        public PrefabAttribute(string type) { Type = type; }
    }

    /// <summary>Building blocks of composed prefabs. Children are parented before their components are added, so no script wakes before the prefab is instantiated.</summary>
    public static class Prefabs
    {
        /// <summary>A widget root like the blank placeholder: a unit cube with renderer, box collider and animation.</summary>
        public static GameObject Widget(string name)
        {
            GameObject root = EngineHost.CreateAsset(name);
            root.AddComponent<MeshRenderer>();
            root.AddComponent<BoxCollider>();
            root.AddComponent<Animation>();
            return root;
        }

        public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            child.transform.localPosition = new Vector3(x, y, z);
            return child;
        }

        public static TextMesh Text(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<TextMesh>();
        }

        /// <summary>
        /// A field widget: its texts "Label" and "Value" first (a keyboard writes to the widget's
        /// second text node), then a holder, then the keyboard (its parent's parent is the widget)
        /// with its own texts.
        /// </summary>
        public static GameObject Field<Board>(string type, out GameObject keyboard, params string[] texts) where Board : Component
        {
            GameObject root = Widget(type);
            Text(root, "Label");
            Text(root, "Value");
            keyboard = Child(Child(root, "Holder"), "Keyboard");
            foreach (string text in texts) Text(keyboard, text);
            keyboard.AddComponent<Board>();
            return root;
        }

        /// <summary>A key: a box holding the key's values per key set, with the clips keys play.</summary>
        public static TORRALIN.Unity.Key Key(GameObject keyboard, string name, float x, float z, params string[] values)
        {
            var key = Box(keyboard, name, x, 0, z, "HideKey", "ShowKey").AddComponent<TORRALIN.Unity.Key>();
            key.Values = values;
            key.SymbolMaterial = new Material("KeySymbol");
            return key;
        }

        /// <summary>A small box with a renderer, a collider and an animation holding the given clips.</summary>
        public static GameObject Box(GameObject parent, string name, float x, float y, float z, params string[] clips)
        {
            GameObject box = Child(parent, name, x, y, z);
            box.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            box.AddComponent<MeshRenderer>();
            box.AddComponent<BoxCollider>();
            Animation animation = box.AddComponent<Animation>();
            foreach (string clip in clips)
                animation.AddClip(new AnimationClip { length = 0.1f }, clip);
            return box;
        }
    }
}
