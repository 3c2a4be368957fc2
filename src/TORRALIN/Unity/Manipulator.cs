/*
 * Base for manipulators placed as a direct child of a widget object: Initialize reads the
 * WidgetBehaviour from the parent transform, and Activate, Deactivate and
 * UpdateManipulationOperation do nothing until a subclass overrides them.
 */
using UnityEngine;
using TORRALIN.Data;
using TORRALIN.Model;

namespace TORRALIN.Unity {
    public class Manipulator : MonoBehaviour {
        public enum Axes { X, Y, Z, XY, YZ, XZ, XYZ }
        public enum ManipulationOperation { None, Translate, Rotate, Scale };

        protected Widget WidgetNode;
        protected WidgetBehaviour Widget;
        protected GameObject WidgetObject;

        protected void Initialize () {
            Widget = transform.parent.GetComponent<WidgetBehaviour>();
            WidgetObject = Widget.gameObject;
            WidgetNode = Widget.WidgetNode;
        }

        public virtual void Activate () { }

        public virtual void Deactivate () { }

        public virtual void UpdateManipulationOperation (ManipulatorComponent component, RaycastHit hit) { }
    }
}
