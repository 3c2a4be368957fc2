/*
 * A handle that InputManager prefers over ordinary hits because it derives from PrimaryTarget;
 * each pointer message it receives is passed to its parent manipulator together with the handle
 * itself and the hit.
 */
using UnityEngine;

namespace TORRALIN.Unity {
    public class ManipulatorComponent : InputManager.PrimaryTarget {
        public Manipulator.ManipulationOperation ManipulationOperation;
        public Manipulator.Axes Axes;
        public Manipulator ParentManipulator = null;

        public void Start () {
            // With none assigned, the nearest PivotPointManipulator on this object or its parents
            // is used, and one that is disabled at Start is dropped.
            if (ParentManipulator == null)
                ParentManipulator = GetComponentInParent<PivotPointManipulator>();
            if (ParentManipulator != null && !ParentManipulator.enabled)
                ParentManipulator = null;
        }

        public void Update () {
            // A zero lossy scale hides the renderer and disables any collider so rays pass
            // through; the collider only changes when the renderer does.
            bool enable = transform.lossyScale.magnitude != 0;
            if (renderer != null && renderer.enabled != enable) {
                renderer.enabled = enable;
                if (collider != null)
                    collider.enabled = enable;
            }
        }

        //Receivers

        public void OnPressed (RaycastHit hit) {
            if (ParentManipulator != null)
                ParentManipulator.UpdateManipulationOperation(this, hit);
        }

        public void OnCrossed (RaycastHit hit) {
            if (ParentManipulator != null)
                ParentManipulator.UpdateManipulationOperation(this, hit);
        }

        public void OnReleased (RaycastHit hit) {
            if (ParentManipulator != null)
                ParentManipulator.UpdateManipulationOperation(this, hit);
        }

        public void OnReleasedWithoutPressing (RaycastHit hit) {
            if (ParentManipulator != null)
                ParentManipulator.UpdateManipulationOperation(this, hit);
        }
    }
}
