/*
 * Makes this widget the goal pose for another widget. Start reads the target's name from the
 * "ManipulationTarget" reaction of the "initialize" action, resolves it among the widgets of this
 * widget's parent, sizes the guide children and ties their show and hide animations to the
 * target's selection. While the target is selected, Update compares the two poses each frame; once
 * position, rotation and scale are all within thresholds, the target is activated, deselected,
 * snapped onto this pose and written back to the model, and a success material and sound follow.
 */
using System;
using UnityEngine;
using TORRALIN.Data;
using Material = UnityEngine.Material;
using TORRALIN.Model;

namespace TORRALIN.Unity {
    public class ManipulationTarget : MonoBehaviour {
        /// <summary>
        /// Added to the guide scale on X and Z to stretch those two guides past the widget.
        /// </summary>
        private Vector3 GridSize = new Vector3(6, 2, 3);

        private Widget WidgetNode;
        private WidgetBehaviour Widget;
        private GameObject WidgetObject;

        private Widget TargetWidgetNode;
        private WidgetBehaviour TargetWidget;
        private GameObject TargetWidgetObject;
        private PivotPointManipulator TargetWidgetManipulator;
        private WidgetBehaviour TargetWidgetPositioned;

        private GameObject Guides;

        private void UpdateGuides (WidgetBehaviour widget) {
            if (widget.Selected)
                Guides.animation.Play("ShowScale");
            else
                Guides.animation.Play("HideScale");
        }

        //valid input
        private const float TranslationThreshold = 0.02f;
        /// <summary>
        /// Compared with Quaternion.Angle in degrees; the position and scale thresholds are Vector3
        /// distances.
        /// </summary>
        private const float RotationThreshold = 60; //Degrees
        private const float ScaleThreshold = 0.22f;

        public void Start () {
            Widget = GetComponent<WidgetBehaviour>();
            WidgetNode = Widget.WidgetNode;
            WidgetObject = gameObject;
            string targetWidgetName = null;
            Data.Behavior.Action action = WidgetNode.Behavior.Actions["initialize"];
            foreach (Data.Behavior.Action.Reaction reaction in action.Reactions) {
                if ((string)reaction.Key == "ManipulationTarget") {
                    targetWidgetName = (string)reaction.Value;
                    break;
                }
            }
            if (targetWidgetName == null)
                throw new Exception("No valid ManipulationTarget value found");
            TargetWidgetNode = WidgetNode.Ancestor<Widget>().Widgets[targetWidgetName];
            TargetWidgetObject = ((Element)TargetWidgetNode.Representation).Existence;
            TargetWidget = TargetWidgetObject.GetComponent<WidgetBehaviour>();
            TargetWidgetManipulator = TargetWidget.GetComponentInChildren<PivotPointManipulator>();
            // If several children are named Guides, the last one is kept.
            foreach (Transform transform in this.transform) {
                if (transform.name == "Guides")
                    Guides = transform.gameObject;
            }
            // Ten times the world bounds, e.g. bounds of 0.1 per axis give (1,1,1), so GuideX
            // becomes (7,1,1) and GuideZ (1,1,4), while GuideY is collapsed to zero; GuideX and
            // GuideZ are also shifted by the negative world X or Z of this object.
            Vector3 guideSize = renderer.bounds.size * 10;
            foreach (Transform guide in Guides.transform) {
                guide.localScale = guideSize;
                switch (guide.name) {
                    case "GuideX":
                        guide.localScale = guideSize + new Vector3(GridSize.x, 0, 0);
                        guide.localPosition = new Vector3(-transform.position.x, 0, 0);
                        break;
                    case "GuideY":
                        guide.localScale = Vector3.zero;
                        break;
                    case "GuideZ":
                        guide.localScale = guideSize + new Vector3(0, 0, GridSize.z);
                        guide.localPosition = new Vector3(0, 0, -transform.position.z);
                        break;
                }
            }
            // Subscribed last, so the guides are found before any selection change calls
            // UpdateGuides.
            TargetWidget.SelectedStateChanged += UpdateGuides;
        }

        public void Update () {
            if (!Widget.Enabled || !TargetWidget.Enabled)
                return; // Avoid update if it is Disabled

            if (TargetWidget.Selected) {
                Transform WidgetTransform = WidgetObject.transform;
                Transform TargetWidgetTransform = TargetWidgetObject.transform;

                // Scale is compared as a vector distance: (1,1,1) against (1.1,1.1,1.1) is about
                // 0.17, which is under 0.22.
                if (Vector3.Distance(WidgetTransform.position, TargetWidgetTransform.position) < TranslationThreshold &&
                    Quaternion.Angle(WidgetTransform.rotation, TargetWidgetTransform.rotation) < RotationThreshold &&
                    Vector3.Distance(WidgetTransform.lossyScale, TargetWidgetTransform.lossyScale) < ScaleThreshold) {
                    Widget.React("activate");
                    // Deselecting ends the check, since Update only tests poses while the target
                    // is selected.
                    TargetWidget.Selected = false;
                    TargetWidget.Activation = WidgetBehaviour.ActivationMode.None;
                    TargetWidgetManipulator.Deactivate();
                    // World position and rotation are copied, but scale is copied as local scale.
                    TargetWidgetObject.transform.position = WidgetObject.transform.position;
                    TargetWidgetObject.transform.rotation = WidgetObject.transform.rotation;
                    TargetWidgetObject.transform.localScale = WidgetObject.transform.localScale;
                    // The model Size is set to a fixed 0.1 per axis; Position takes this widget's
                    // local position, while Rotation takes its world Euler angles.
                    TargetWidgetNode.Size.Update(0.1f, 0.1f, 0.1f);
                    ((Node)TargetWidgetNode.Size).Update(true);
                    TargetWidgetNode.Position.Update(Element.ToVector(WidgetObject.transform.localPosition));
                    TargetWidgetNode.Rotation.Update(Element.ToVector(WidgetObject.transform.eulerAngles));
                    ((Node)TargetWidgetNode.Position).Update(true);
                    renderer.material = Resources.Load<Material>("Themes/Futuristic/Materials/ManipulationAchieved");
                    Element.UpdateMaterials(gameObject);
                    OutputManager.PlaySound("ManipulationAchieved", default(Vector3), 1);
                }
            }
        }
    }
}
