// Stand-in for the game engine's UnityEngine.Object (see README.md): destroyed objects compare equal
// to null, Instantiate copies, FindObjectsOfType lists what the scene holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceID = 1;
        private readonly int instanceID = nextInstanceID++;
        internal bool destroyed;
        private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID() { return instanceID; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return instanceID; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) Scene.ScheduleDestroy(obj); }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Scene.DestroyNow(obj); }

        /// <summary>A fresh copy of a game object's hierarchy, as the only kind of object the project instantiates.</summary>
        public static Object Instantiate(Object original) { return Scene.Clone((GameObject)original); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Scene.Live())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }

    }
}
