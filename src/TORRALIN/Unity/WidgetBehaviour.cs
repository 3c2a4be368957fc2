/*
 * Drives one scene widget: its visibility, its enabled and selected states, and the reactions its
 * model node defines for named actions. Initialize binds the model node, scans the object's
 * subtree for renderers, colliders, text meshes, images and lights, hides it, and reads the
 * initialize action for a selection widget and a selection group. Enabling plays a show or hide
 * animation and cascades to unconditioned children under Connector; selecting enables the
 * selection widget, deselects other members of its group, plays a sound and raises
 * SelectedStateChanged. Groups live in a static dictionary shared by every instance.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace TORRALIN.Unity
{
    public class WidgetBehaviour : MonoBehaviour
    {
        #region Enumerations
        /// <summary>
        /// None ignores pointer input; OnClick selects on click and does not deselect on release;
        /// OnPress selects on press and deselects on release.
        /// </summary>
        public enum ActivationMode { None, OnClick, OnPress }
        #endregion

        public delegate void EventHandler(WidgetBehaviour widget);
        public event EventHandler EnabledStateChanged;
        public event EventHandler SelectedStateChanged;
        #region Private members
        private bool IsEnabled;
        private bool IsSelected;

        private string ShowAnimation;
        private string HideAnimation;

        private TORRALIN.Model.Widget SelectionWidget;
        private string SelectionGroup;
        /// <summary>
        /// Group name to members, shared by all instances; Awake creates it once, Initialize adds
        /// members and OnDestroy removes them.
        /// </summary>
        private static Dictionary<string, List<WidgetBehaviour>> SelectionGroups;
        #endregion

        #region Public members
        /// <summary>
        /// Object whose children SetEnabled cascades to; defaults to this object.
        /// </summary>
        public GameObject Connector;
        public ActivationMode Activation = ActivationMode.OnClick;
        public bool Resizeable = false;
        public float MaxTextSize = 0.0f;
        public string SelectionSound;
        #endregion

        #region Component properties
        public TORRALIN.Model.Widget WidgetNode
        {
            get;
            private set;
        }

        public WidgetBehaviour Parent
        {
            get;
            private set;
        }

        public List<Renderer> Renderers
        {
            get;
            private set;
        }

        public List<Collider> Colliders
        {
            get;
            private set;
        }

        public List<Light> Lights
        {
            get;
            private set;
        }

        public List<TextMesh> Texts
        {
            get;
            private set;
        }

        public List<Image> Images
        {
            get;
            private set;
        }

        public List<TORRALIN.Data.Text> TextNodes
        {
            get;
            private set;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Both setters take the unforced path, so assigning the current value does nothing and
        /// raises no event.
        /// </summary>
        public bool Enabled
        {
            get { return IsEnabled; }

            set { SetEnabled(value); }
        }

        public bool Selected
        {
            get { return IsSelected; }

            set { SetSelected(value); }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Depth-first walk: the object's own component first, then each child subtree in order.
        /// GetComponent yields at most one component of the type per object.
        /// </summary>
        private List<ComponentType> ListComponents<ComponentType>(GameObject go) where ComponentType : Component
        {
            List<ComponentType> list = new List<ComponentType>();

            // Get component if present
            ComponentType component = go.GetComponent<ComponentType>();
            if (component != null)
                list.Add(component);

            // Inspect children
            foreach (Transform childTransform in go.transform)
                list.AddRange(ListComponents<ComponentType>(childTransform.gameObject));

            // Return list
            return list;
        }

        /// <summary>
        /// With forced set, the current state is applied again, replaying the animation and
        /// reactions and raising the event again.
        /// </summary>
        private void SetEnabled(bool value, bool forced = false)
        {
            // If value is equal to the current one, ignore
            if (value == IsEnabled && !forced)
                return;

            // Resize widget if size is zero (could be a forced unhiding)
            if (transform.localScale.magnitude == 0.0f)
                transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            // Always set visible for animation
            SetVisible(true);

            // Update animation
            if (value)
            {
                // Animate starts the matching clips, then the enable or disable reactions run
                // before any child changes.
                Animate("Show");
                React("enable");
            }
            else
            {
                // Renderers stay on for the hide clip; Update switches them off once the clip has
                // stopped with the widget at zero world scale.
                Animate("Hide");
                React("disable");
            }

            // Recurse on children if conditions are not present
            foreach (Transform childTransform in Connector.transform)
            {
                // Skip the selection widget when enabling
                if (value && SelectionWidget != null && childTransform.gameObject == ((Element)SelectionWidget.Representation).Existence)
                    continue;

                // Only children whose model node has no conditions follow this widget. The
                // selection widget is skipped on enable because SetSelected controls its state.
                WidgetBehaviour widget = childTransform.GetComponent<WidgetBehaviour>();
                if (widget != null && widget.WidgetNode.Context.Conditions.ChildCount == 0)
                    widget.SetEnabled(value);
            }

            // Inherit disable/enable selection
            if (value && Selected)
                SetSelected(true, true);
            
            // Store new state
            IsEnabled = value;

            // Dispatch event
            if (EnabledStateChanged != null)
                EnabledStateChanged(this);
        }

        /// <summary>
        /// Switches the scanned components on or off without touching IsEnabled or the animation.
        /// </summary>
        private void SetVisible(bool value)
        {
            // Update all renderers, colliders and lights
            foreach (Renderer r in Renderers)
                r.enabled = value;
            foreach (Collider c in Colliders)
                c.enabled = value;
            foreach (Light l in Lights)
                l.enabled = value;
        }

        /// <summary>
        /// SetEnabled forces this after enabling a selected widget, which enables the selection
        /// widget again and raises the event again.
        /// </summary>
        private void SetSelected(bool value, bool forced = false)
        {
            // If value is equal to the current one, ignore
            if (value == IsSelected && !forced)
                return;

            // If selection widget is present, toggle the enabled state
            if (SelectionWidget != null)
            {
                // The selection widget's scene object follows selection: enabled on select,
                // disabled on deselect, while its Manipulator is activated only on select.
                GameObject go = ((Element)SelectionWidget.Representation).Existence;
                WidgetBehaviour wb = go.GetComponent<WidgetBehaviour>();
                if (wb != null)
                {
                    wb.SetEnabled(value);
                }

                Manipulator m = go.GetComponent<Manipulator>();
                if (m != null && value)
                    m.Activate();
            }

            // If selecting, deselect others in group
            if (value && SelectionGroup != null)
            {
                // Unforced deselection returns at once for members that are not selected, so only
                // the previously selected member plays its sound and fires its event.
                foreach (WidgetBehaviour wb in SelectionGroups[SelectionGroup])
                    if (wb != this)
                        wb.SetSelected(false);
            }

            // Store new state
            IsSelected = value;

            // Make sound
            if (SelectionSound != null)
                OutputManager.PlaySound(SelectionSound, transform.position, 0.5f);

            // Dispatch event
            if (SelectedStateChanged != null)
                SelectedStateChanged(this);
        }

        /// <summary>
        /// Plays every clip whose name contains the text, so "Hide" also matches longer names
        /// containing it; without an Animation component nothing happens.
        /// </summary>
        private void Animate(string animName)
        {
            if (animation)
            {
                foreach (AnimationState clip in animation)
                {
                    if (clip.name.Contains(animName))
                        animation.Play(clip.name);
                }
            }
        }
        #endregion

        #region Unity messages
        /// <summary>
        /// Empty lists here let SetVisible and Update run before Initialize; Initialize replaces
        /// them with the scanned components.
        /// </summary>
        private void Awake()
        {
            // Configure connector if not present
            if (Connector == null)
                Connector = gameObject;

            // Initialize components lists  
            Renderers = new List<Renderer>();
            Colliders = new List<Collider>();
            Texts = new List<TextMesh>();
            Images = new List<Image>();
            Lights = new List<Light>();
            TextNodes = new List<TORRALIN.Data.Text>();

            // Initialize selection groups
            if (SelectionGroups == null)
                SelectionGroups = new Dictionary<string, List<WidgetBehaviour>>();
        }

        /// <summary>
        /// A renderer still on with zero world scale after the animation ends means the hide
        /// animation has finished, so the widget is then disabled and hidden for good. A widget
        /// with no Animation component has no hide animation to wait for.
        /// </summary>
        private void Update()
        {
            // Update visibility depending on animation
            foreach (Renderer r in Renderers)
                if (r.enabled && animation != null && !animation.isPlaying && r.transform.lossyScale.magnitude == 0.0f)
                {
                    // When already disabled, SetEnabled returns early and only the components are
                    // switched off, which also ends this check for these renderers.
                    SetEnabled(false);
                    SetVisible(false);
                }
        }

        private void OnDestroy()
        {
            // Leave the selection group, so selecting another member does not reach this one
            if (SelectionGroup != null)
                SelectionGroups[SelectionGroup].Remove(this);
        }

        /// <summary>
        /// In OnPress mode the activate reactions run on the press and again on the release.
        /// </summary>
        private void OnPressed()
        {
            // Simulate selection if configured as so
            if (Activation == ActivationMode.OnPress)
            {
                React("activate");
                SetSelected(true);
            }
        }

        private void OnClicked()
        {
            // Simulate selection if configured as so
            if (Activation == ActivationMode.OnClick)
            {
                React("activate");
                SetSelected(true);
            }
        }

        /// <summary>
        /// Deselects only in OnPress mode, so an OnClick widget stays selected after release.
        /// </summary>
        private void OnReleased()
        {
            // Simulate deselection
            if (Activation == ActivationMode.OnPress)
            {
                React("activate");
                SetSelected(false);
            }
        }

        private void OnReleasedWithoutPressing()
        {
            // Simulate deselection if configured as so
            if (Activation == ActivationMode.OnPress)
            {
                React("activate");
                SetSelected(false);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Sets WidgetNode and Parent and refills the component lists by scanning this object's
        /// subtree.
        /// </summary>
        public void Initialize(TORRALIN.Model.Widget widget, WidgetBehaviour parent)
        {
            WidgetNode = widget;
            Parent = parent;

            // Initialize component lists
            Renderers = ListComponents<Renderer>(gameObject);
            Colliders = ListComponents<Collider>(gameObject);
            Texts = ListComponents<TextMesh>(gameObject);
            Images = ListComponents<Image>(gameObject);
            Lights = ListComponents<Light>(gameObject);

            // Configure connector self if not present
            if (Connector == null)
                Connector = gameObject;

            // Hide until animated
            Animate("Hide");
            // The widget starts hidden; a later SetEnabled(true) switches it on and plays Show.
            SetVisible(false);

            // Condition for visibility is handled by the parent widget

            // Configure selection group and widget
            TORRALIN.Data.Behavior.Action init = widget.Behavior.Actions["initialize"];
            // A widget whose initialize action is null skips this; reactions are read by key, and
            // keys other than these two are ignored here.
            if (init != null)
                foreach (TORRALIN.Data.Behavior.Action.Reaction r in init.Reactions)
                {
                    if (r.Key == "SelectionWidget")
                    {
                        // The reaction value becomes the selection widget's type; its scene object
                        // is later reached through Representation.
                        SelectionWidget = new TORRALIN.Model.Widget("SelectionWidget", widget.Widgets);
                        SelectionWidget.Type.Value = r.Value;
                    }
                    else if (r.Key == "SelectionGroup")
                    {
                        SelectionGroup = r.Value;
                        if (!SelectionGroups.ContainsKey(SelectionGroup))
                            SelectionGroups.Add(SelectionGroup, new List<WidgetBehaviour>());
                        // Members join the group in the order they are initialized.
                        SelectionGroups[SelectionGroup].Add(this);
                    }
                }

            // Ensure deselected
            SetSelected(false);
        }

        /// <summary>
        /// Runs the named action's reactions in order. SaveResults and QuitApplication return at
        /// once, skipping any later reactions; Sound plays the value as a clip at this widget; any
        /// other key names a resource, looked up globally first and then on this widget.
        /// </summary>
        public void React(string action)
        {
            if (WidgetNode != null && WidgetNode.Behavior != null &&
                WidgetNode.Behavior.Actions.Contains(action))
            {
                foreach (TORRALIN.Data.Behavior.Action.Reaction reaction in WidgetNode.Behavior.Actions[action].Reactions)
                {
                    // Special behaviour for SaveResults
                    if (reaction.Key == "SaveResults")
                    {
                        Manager.SaveResults();
                        return;
                    }
                    else if (reaction.Key == "QuitApplication")
                    {
                        Manager.QuitApplication();
                        return;
                    }
                    else if (reaction.Key == "Sound")
                    {
                        OutputManager.PlaySound(reaction.Value, transform.position, 1.0f);
                    }
                    else
                    {
                        // Get global resource or widget resource
                        TORRALIN.Data.Text text = Manager.GetResource(null, reaction.Key);
                        if (text == null)
                            text = Manager.GetResource(WidgetNode, reaction.Key);
                        // A missing resource throws. Once found, "=" assigns the value; "+=" and
                        // "-=" parse both sides as integers, so "3" with "-=" "1" becomes "2", and
                        // non-integer text makes int.Parse throw; other operators change nothing.
                        if (text == null)
                            throw new Exception("Resource '" + reaction.Key + "' not available for widget " + name);

                        // Depending on the operator do different behaviours
                        if (reaction.Operator == "=")
                        {
                            // Assign
                            text.Update(reaction.Value);
                        }
                        else if (reaction.Operator == "+=")
                        {
                            // Add
                            text.Update((int.Parse(text.Value) + int.Parse(reaction.Value)).ToString());
                        }
                        else if (reaction.Operator == "-=")
                        {
                            // Subtract
                            text.Update((int.Parse(text.Value) - int.Parse(reaction.Value)).ToString());
                        }
                    }
                }
            }
        }
        #endregion
    }
}
