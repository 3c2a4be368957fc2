// Stand-in for the game engine's UnityEngine.Transform (see README.md): local pose, world pose
// through the parent chain, re-parenting that keeps the world pose, child enumeration.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        private Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// These are public fields here, where Unity has properties, so a component such as
        /// localPosition.x can be assigned in place in this stub, which does not compile against
        /// the engine.
        /// </summary>
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return parentValue; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                SetParentRaw(value);
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parentValue == null ? Vector3.one : parentValue.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
        }

        private static float Divide(float a, float b) { return b == 0 ? a : a / b; }

        internal void SetParentRaw(Transform value)
        {
            bool wasActive = gameObject.activeInHierarchy;
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = value;
            if (value != null) value.children.Add(this);
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive) Scene.Deactivate(gameObject, true);
            else if (!wasActive && isActive) Scene.Activate(gameObject);
        }

        internal void Detach()
        {
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = null;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentValue == null ? local : parentValue.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 point) { return localToWorldMatrix.MultiplyPoint3x4(point); }

        public Vector3 InverseTransformPoint(Vector3 point) { return worldToLocalMatrix.MultiplyPoint3x4(point); }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            Quaternion turn = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self) localRotation = localRotation * turn;
            else rotation = turn * rotation;
        }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string step in name.Split('/'))
            {
                current = current.children.Find(child => child.name == step);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }
}
