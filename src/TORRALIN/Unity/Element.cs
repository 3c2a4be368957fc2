/*
 * Builds and keeps up to date the Unity scene objects that stand for model nodes: Create gives
 * each Node an Element as its Representation, and Update then acts on the node's runtime type.
 * Environments become base objects on their own layer, entities and forces are instantiated under
 * the nearest entity or environment element, users get one camera per environment, contexts fold
 * their conditions into a widget's Enabled flag, and widgets get a themed entity, a bounding box
 * and text and image bindings. GetElement builds any referenced element on demand, so elements can
 * be updated in any order. UpdateMaterials recolours renderers from the first user's main colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TORRALIN.Data;
using TORRALIN.Model;
using Color = UnityEngine.Color;
using Environment = TORRALIN.Model.Environment;

namespace TORRALIN.Unity
{
    public sealed class Element : Representation
    {
        /* ======================== Private Static Fields ======================== */

        private static Environment DefaultEnvironment;

        /* ======================== Private Static Fields ======================== */

        private static int LayerCounter = 8;
        /// <summary>
        /// Prefix for widget prefab types; a widget of type "Button" gets the entity type
        /// "Themes/Futuristic/Widgets/Button".
        /// </summary>
        private static string CurrentThemePath = "Themes/Futuristic/";

        /* ======================== Public Properties ======================== */

        public GameObject Existence
        {
            get;
            private set;
        }

        public string ResourcePath
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only in the Widget branch of Update: the entity created to carry the widget, whose
        /// game object this element reuses as its own Existence.
        /// </summary>
        public Entity Presence
        {
            get;
            private set;
        }

        /// <summary>
        /// Area a widget lays itself out in; children copy it from their parent in SetParent, and
        /// the Widget branch replaces it with a location, an explicit size or a slice of the
        /// parent's box.
        /// </summary>
        public Bounds BoundingBox
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads the layer of Existence; setting it goes through SetLayer, so the whole object tree
        /// below Existence, up to any ChildConnection, gets the new layer.
        /// </summary>
        public int Layer
        {
            get
            {
                return Existence.layer;
            }
            private set
            {
                SetLayer(value, Existence);
            }
        }

        /// <summary>
        /// Element this one hangs under: an entity, environment or widget element, assigned in
        /// Update before SetParent runs.
        /// </summary>
        public Element Parent
        {
            get;
            private set;
        }

        /// <summary>
        /// For environments and entities this collects elements attached through SetParent; for a
        /// user it holds that user's camera presences, one per environment; Destroy walks it
        /// recursively.
        /// </summary>
        public List<Element> Children
        {
            get;
            private set;
        }

        /// <summary>
        /// When set, child elements are attached under this object instead of Existence, and
        /// SetLayer stops recursing at it.
        /// </summary>
        public GameObject ChildConnection
        {
            get;
            private set;
        }

        /* ======================== Constructor ======================== */

        private Element(Node node)
        {
            // Initialize Base Representation Fields
            this.Node = node;
            // Only Create calls this constructor; the game object is not built here but on the
            // first Update.
            this.Name = node.Name;
            
            // Initialize Element Specific Fields
            this.Children = new List<Element>();
        }

        /* ======================== Private Methods ======================== */

        #region Private Methods

        private void SetLayer(int layer, GameObject gameObject)
        {
            // A null object is ignored, which lets callers pass Existence before it exists.
            // Recursion goes through every transform child, but stops after tagging
            // ChildConnection so objects attached under it keep their own layer.
            if (gameObject == null)
                return;

            // Set This Game Objects Layer
            gameObject.layer = layer;

            // If This Game Object Is A Child Conenction, Don't Bother With It's Children!!
            if (gameObject == this.ChildConnection)
                return;

            // Set This Element's Children's Layer As Well
            foreach (Transform child in gameObject.transform)
                this.SetLayer(layer, child.gameObject);
        }

        /// <summary>
        /// Registers this element in the parent's Children, runs the parent's Update so its
        /// Existence and bounding box exist, copies the parent's layer and box, and only then moves
        /// this object under the parent's ChildConnection or Existence. Callers set the local
        /// position and rotation afterwards, so they are relative to the new parent.
        /// </summary>
        private void SetParent(Element parent)
        {
            // Set The Parent As Given
            this.Parent = parent;

            // Add This Element To Parent's Child List
            this.Parent.Children.Add(this);

            // We Need To Do This, So If Parent's Bounding Box Immediately Changes, 
            // We Have Something To Work With!
            this.Parent.Update();

            // Set This Element's Layer To The Parent's Layer
            this.SetLayer(parent.Layer, this.Existence);

            // Finally Set The Bounding Box Size
            this.BoundingBox = parent.BoundingBox;

            // Setting The Transform Parent After Doing The Above!
            if (parent.ChildConnection != null)
                this.Existence.transform.parent = parent.ChildConnection.transform;
            else if (parent.Existence != null)
                this.Existence.transform.parent = parent.Existence.transform;
        }
        
        /// <summary>
        /// Returns null for a null node; otherwise the node must already carry an Element from
        /// Create, since the cast fails for any other representation.
        /// </summary>
        private Element GetElement(Node node)
        {
            if (node == null)
                return null;

            Element element = (Element)node.Representation;

            // Lazily builds the referenced element, so an entity can be updated before its parent
            // environment without breaking the parent chain.
            if (element.Existence == null)
                element.Update();

            return element;
        }

        /// <summary>
        /// Needs a node whose element resolves; a null node gives no element to read a component
        /// from.
        /// </summary>
        private ElementComponent GetElementComponent<ElementComponent>(Node node) where ElementComponent : Component
        {
            return GetElement(node).Existence.GetComponent<ElementComponent>();
        }

        #endregion

        /* ======================== Public Methods ======================== */

        #region Public Methods

        public static void Create(Node node)
        {
            // Only attaches the representation; nothing appears in the scene until Update runs.
            node.Representation = new Element(node);
        }

        /// <summary>
        /// Tests node types in a fixed order and returns after the first match, so a node matching
        /// none of them is left alone.
        /// </summary>
        public override void Update()
        {
            #region Environment.Update

            // Environment: the object is created only once; each environment takes the next free
            // layer, starting at 8, so per-environment cameras can cull everything else.
            if (this.Node is Environment)
            {
                var environment = (Environment)this.Node;

                if (this.Existence == null)
                {
                    // Create A Base Game Object
                    this.Existence = Manager.Instantiate(null, this.Name, null);

                    // Set This Element As The Next Element's Layer
                    this.SetLayer(Element.LayerCounter++, this.Existence);

                    // If The First Virtual Environment To Be Visited, Set As The Default
                    if (Element.DefaultEnvironment == null && (String)environment.Type == "virtual")
                        Element.DefaultEnvironment = environment;
                }

                return;
            }

            #endregion

            #region Entity.Update

            // Entity: instantiated from the entity's Type as a prefab name; position and rotation
            // are re-applied on every update, not only on creation.
            if (this.Node is Entity)
            {
                var entity = (Entity)this.Node;

                if (this.Existence == null)
                {
                    // Create A Game Object For The Entity Using The Entity Type!
                    this.Existence = Manager.Instantiate((String)entity.Type, this.Name, null);

                    // Set The Parent To The First Entity Up The Hierarchy, Or Default To Default Environment!
                    this.Parent = GetElement(this.Node.Ancestor<Entity>());

                    // Parent lookup order is nearest Entity ancestor, then nearest Environment
                    // ancestor, then the default environment.
                    if (this.Parent == null)
                    {
                        Environment environment = entity.Ancestor<Environment>();

                        if (environment == null)
                            environment = Element.DefaultEnvironment;

                        this.Parent = GetElement(environment);
                    }

                    // Set The Overall Parent Settings!
                    this.SetParent(this.Parent);
                }

                // Set The Local Position And Rotation
                this.Existence.transform.localPosition = ToVector3(entity.Position);
                this.Existence.transform.localEulerAngles = ToVector3(entity.Rotation);

                return;
            }

            #endregion

            #region Force.Update

            // Force: an empty object placed like an entity. An "electromagnetic" force with
            // default position and rotation is treated as world space and sets the ambient light
            // to its colour times its magnitude; otherwise a Light is added, directional when only
            // rotation is given, point when position is given but no angle, and spot when an angle
            // is also given.
            if (this.Node is Force)
            {
                var force = (Force)this.Node;

                if (this.Existence == null)
                {
                    // Create A Game Object For The Forece Using Name
                    this.Existence = new GameObject(force.Name);

                    // Set The Parent To The First Entity Up The Hierarchy, Or Default To Default Environment!
                    this.Parent = GetElement(this.Node.Ancestor<Entity>());

                    if (this.Parent == null)
                    {
                        Environment environment = force.Ancestor<Environment>();

                        if (environment == null)
                            environment = Element.DefaultEnvironment;

                        this.Parent = GetElement(environment);
                    }

                    // Set The Overall Parent Settings!
                    this.SetParent(this.Parent);
                }

                // Set The Local Position And Rotation
                this.Existence.transform.localPosition = ToVector3(force.Position);
                this.Existence.transform.localEulerAngles = ToVector3(force.Rotation);

                // Electromagnetic Forces Produce Light
                if ((String)force.Effect == "electromagnetic")
                {
                    // If World Space
                    if (force.Position.IsDefault && force.Rotation.IsDefault)
                    {
                        // Create Ambient Light
                        RenderSettings.ambientLight =
                            ToColor(force.Color) * ((float)force.Magnitude);
                    }
                    else
                    {
                        // Add Light Component
                        Light lightComponent = this.Existence.AddComponent<Light>();

                        // Set The Light Component Base Settings
                        if (force.Position.IsDefault)
                            lightComponent.type = LightType.Directional;
                        else if (force.Angle.IsDefault)
                            lightComponent.type = LightType.Point;
                        else
                        {
                            // Spot lights take their cone from the force's Angle, in the units the
                            // Light component uses.
                            lightComponent.type = LightType.Spot;
                            lightComponent.spotAngle = (float)force.Angle;
                        }

                        // Magnitude doubles as intensity; shadows are switched off and the bias is
                        // fixed.
                        lightComponent.intensity = (float)force.Magnitude;
                        lightComponent.color = ToColor(force.Color);
                        lightComponent.shadows = LightShadows.None;
                        lightComponent.shadowBias = 0.02f;
                    }
                }

                return;
            }
            #endregion

            #region User.Update

            // User: gives the user a camera entity in each environment and keeps those cameras
            // posed like the user.
            if (this.Node is User)
            {
                var user = (User)this.Node;

                // Presences are created only while the count of presences differs from the count
                // of environments, so an environment added later gets its camera on the next
                // update.
                if (this.Children.Count != Root.Instance.Environments.ChildCount)
                {
                    // Add Camera To Each Environment
                    foreach (Environment environment in Root.Instance.Environments)
                    {
                        // Presence entities are named "User Presence: " plus the user name, so
                        // this name check stops a second camera for the same user in one
                        // environment.
                        if (!environment.Entities.Contains("User Presence: " + this.Name))
                        {
                            var presence = new Entity("User Presence: " + this.Name, environment.Entities);
                            // GetElement runs the Entity branch, which places the presence under
                            // its environment and gives it that environment's layer.
                            var element = GetElement(presence);
                            var camera = element.Existence;

                            camera.AddComponent<Camera>();
                            // The mask holds just one bit; an element on layer 8 gives 2^8 = 256,
                            // so each camera draws only its own environment.
                            camera.camera.cullingMask = (Int32)Mathf.Pow(2, element.Layer);
                            // Clearing only depth lets these cameras draw over whatever earlier
                            // cameras rendered.
                            camera.camera.clearFlags = CameraClearFlags.Depth;
                            camera.camera.nearClipPlane = 0.01f;
                            camera.camera.farClipPlane = 100.0f;

                            // Starting pose, 0.33 up and pitched 90 degrees; environments that
                            // don't follow the user keep this pose.
                            presence.Position.Update(0.0f, 0.33f, 0.0f);
                            presence.Rotation.Update(90.0f, 0.0f, 0.0f);

                            this.Children.Add(element);
                        }
                    }
                }

                // Update The Position And Orientation
                foreach (var element in this.Children)
                {
                    // Get Entity
                    var presence = (Entity)element.Node;

                    Environment environment = presence.Ancestor<Environment>();

                    // Only physical environments and those with a non-empty Link follow the user's
                    // tracked position and orientation.
                    if ((String)environment.Type == "physical" || environment.Link.IsEmpty == false)
                    {
                        // Update Presence's Entity Position And Rotation
                        presence.Position.Update(user.Position);
                        presence.Rotation.Update(user.Orientation);
                    }

                    // Field of view is copied to the camera only while the node's Updated flag is
                    // false.
                    if (!user.FieldOfView.Updated)
                        this.GetElement(presence).Existence.camera.fieldOfView = (float)user.FieldOfView;
                }

                return;
            }

            #endregion

            #region Context.Update

            // Context: folds the widget's conditions, and those inherited from enclosing widgets,
            // into a single Active value that enables or disables the widget's behaviour.
            if (this.Node is Context)
            {
                var context = (Context)this.Node;

                // First Just Collect All The Conditions From Higher Levels!
                var widget = context.Ancestor<Widget>();

                // A context with no conditions of its own returns here, so it neither inherits
                // conditions nor changes the widget state.
                if (context.Conditions.ChildCount == 0)
                    return;

                // An unresolved first condition marks the first evaluation; inheritance runs then
                // and not again, because the resolving loop below sets Node on every condition.
                if (context.Conditions[0].Node == null)
                {
                    // Walks outward through the enclosing widgets; nearer widgets are visited
                    // first, so for a repeated key the nearest condition is the one copied.
                    for (Widget ancestor = widget.Ancestor<Widget>(); ancestor != null; ancestor = ancestor.Ancestor<Widget>())
                    {
                        foreach (Context.Condition item in ancestor.Context.Conditions)
                        {
                            // Keys are compared by value, so a condition already on this context
                            // is never overridden by an ancestor's.
                            if (!context.Conditions.Any(present => present.Key.Value == item.Key.Value))
                            {
                                // Condition To Copy Into
                                var condition = new Context.Condition("condition" + context.Conditions.ChildCount, context.Conditions);
                                condition.Connector.Value = item.Connector.Value;
                                condition.Key.Value = item.Key.Value;
                                condition.Operator.Value = item.Operator.Value;
                                condition.Value.Value = item.Value.Value;
                            }
                        }
                    }

                    context.Integrated = true;
                }

                // Evaluate Widget Active State Based On All Conditions
                context.Active = true;

                // Process Conditions
                foreach (Context.Condition condition in context.Conditions)
                {
                    // Each condition's node is looked up once, first without a widget scope and
                    // then inside the widget, and an unknown key throws.
                    if (condition.Node == null)
                    {
                        condition.Node = Manager.GetResource(null, condition.Key);

                        if (condition.Node == null)
                            condition.Node = Manager.GetResource(widget, condition.Key);

                        if (condition.Node == null)
                            throw new Exception("Invalid condition node: " + (String)condition.Key + " for " + this.Node.Parent.Name);

                        // Subscribing here, inside the null check, hooks each watched node only
                        // once, so its updates reach condition.RequestUpdate.
                        condition.Node.UpdatePerformed += condition.RequestUpdate;
                    }

                    // An unknown operator leaves the condition false.
                    condition.Active = false;

                    // Get The Nodes Value To Test Condition Against!
                    String value = ((Text)condition.Node).Value;
                    // "=" and "!=" compare the raw strings; the other operators parse both sides
                    // with float.Parse, which throws on non-numeric text.
                    String testValue = condition.Value.Value;

                    // Eval The Condition
                    if ((String)condition.Operator == "=")
                        condition.Active = value == testValue;
                    else if ((String)condition.Operator == "!=")
                        condition.Active = value != testValue;
                    else
                    {
                        float valueInReal = float.Parse(value);
                        float testValueInReal = float.Parse(testValue);

                        if ((String)condition.Operator == ">")
                            condition.Active = valueInReal > testValueInReal;
                        else if ((String)condition.Operator == "<")
                            condition.Active = valueInReal < testValueInReal;
                        else if ((String)condition.Operator == ">=")
                            condition.Active = valueInReal >= testValueInReal;
                        else if ((String)condition.Operator == "<=")
                            condition.Active = valueInReal <= testValueInReal;
                    }

                    // Evaluate Condition
                    if ((String)condition.Connector == "and")
                        context.Active = context.Active && condition.Active;
                    else if ((String)condition.Connector == "or")
                        context.Active = context.Active || condition.Active;
                }

                // Update Game Object State!
                var behaviour = GetElementComponent<WidgetBehaviour>(widget);
                // The result goes straight to the widget's behaviour, which raises its
                // enabled-state handlers.
                behaviour.Enabled = context.Active;

                return;
            }

            #endregion

            #region Widget.Update

            // Widget: the first update builds the carrying entity, the bounding box and the text
            // and image bindings; every update then re-applies position, rotation, size and text.
            if (this.Node is Widget)
            {
                var widget = (Widget)this.Node;

                // Get Ancestor Widget!
                Widget ancestorWidget = widget.Ancestor<Widget>();

                // Create The Overall BehaviourNode
                if (this.Presence == null)
                {
                    // Entities collection the new presence entity will belong to, chosen with the
                    // parent element.
                    Node entities;

                    // Set Parent And Entities Of Parent!
                    if (!widget.Environment.IsEmpty)
                    {
                        // If One Specified, Set To Specified Environment
                        entities = Root.Instance.Environments[(String)widget.Environment].Entities;
                        // An explicit environment wins over any enclosing widget; clearing
                        // ancestorWidget also skips connector parenting and the sibling layout
                        // split below.
                        this.Parent = this.GetElement(Root.Instance.Environments[(String)widget.Environment]);
                        ancestorWidget = null;
                    }
                    else
                    {
                        // If No Ancestor Widget, Set Parent To The Default Environment
                        if (ancestorWidget == null)
                        {
                            // With neither an environment nor an enclosing widget, the widget
                            // lives in the default virtual environment.
                            this.Parent = this.GetElement(DefaultEnvironment);
                            entities = DefaultEnvironment.Entities;
                        }
                        else
                        {
                            // Else Set Parent To Ancestor Widget!
                            ancestorWidget.Update(false);
                            // The enclosing widget is updated first so its Presence exists and can
                            // hold this widget's entity.
                            this.Parent = this.GetElement(ancestorWidget);
                            entities = this.Parent.Presence.Entities;
                        }
                    }

                    // Create Entity Node
                    this.Presence = new Entity(widget.Name, entities);
                    this.Presence.Type.Value = Element.CurrentThemePath + "Widgets/" + (String)widget.Type;
                    // The presence is updated before GetElement reads its Existence, so the prefab
                    // object is built under the parent and this element shares that game object.
                    this.Presence.Update(false);

                    // Get The Created Game Object, And Use It As This Element's Existence.
                    this.Existence = this.GetElement(this.Presence).Existence;

                    // Add Child!
                    this.Parent.Children.Add(this);

                    // Set The Initial Bounding Box!
                    this.BoundingBox = new Bounds(Vector3.zero, this.Parent.BoundingBox.size);

                    // Get The Behaviour Script
                    WidgetBehaviour behaviour = this.Existence.GetComponent<WidgetBehaviour>();

                    // Create Behaviour Script If No Such Script Exists
                    if (behaviour == null)
                        behaviour = this.Existence.AddComponent<WidgetBehaviour>();

                    // The parent's WidgetBehaviour may be null when the parent is an environment.
                    behaviour.Initialize(widget, this.Parent.Existence.GetComponent<WidgetBehaviour>());

                    // Set Parent If Set To Something!
                    if (ancestorWidget != null && behaviour.Parent != null)
                    {
                        // Always Set Parent To Connector!
                        GameObject parentConnector = (this.Parent.Existence.GetComponent<WidgetBehaviour>().Connector);

                        // When the parent widget has a Connector, the object is moved under it and
                        // the presence updated again so its local pose applies in the new frame.
                        if (parentConnector != null)
                        {
                            this.Existence.transform.parent = parentConnector.transform;
                            this.Presence.Update(false);
                        }
                    }

                    // Set The Bounding Area Size
                    if (!widget.Location.IsEmpty)
                    {
                        // Locations come from the nearest widget, this one included, that names an
                        // environment, falling back to the default environment.
                        Environment environment = DefaultEnvironment;

                        Widget ancestor = widget;
                        while (ancestor != null && ancestor.Environment.IsEmpty)
                        {
                            ancestor = ancestor.Ancestor<Widget>();
                        }

                        if (ancestor != null)
                            environment = Root.Instance.Environments[(String)ancestor.Environment];

                        // An unknown location name throws; a valid one supplies the box centre and
                        // size and overwrites the widget's rotation.
                        Location location = environment.Locations[(String)widget.Location];
                        if (location == null)
                            throw new Exception("Invalid Location");

                        Vector3 position = Element.ToVector3(location.Position);
                        Vector3 size = Element.ToVector3(location.Size);

                        this.BoundingBox = new Bounds(position, size);
                        widget.Rotation.Update(location.Rotation);
                    }

                    // An explicit size replaces the box size but keeps its centre.
                    if (!widget.Size.IsDefault)
                        this.BoundingBox = new Bounds(this.BoundingBox.center, Element.ToVector3(widget.Size));

                    // Set The Position If Not DEfined Using Ancestor's Bunding Box And My Index!
                    if (widget.Location.IsEmpty && ancestorWidget != null && ancestorWidget.Widgets.ChildCount > 1 && this.BoundingBox.size.magnitude != 0)
                    {
                        // Together If Ancestor Is Widget With Greater Than 1 Children
                        float childCount = ancestorWidget.Widgets.ChildCount;
                        float myIndex = ancestorWidget.Widgets.IndexOf(widget);

                        // Update X And Z Based On Bounding Box Size And Child Count
                        Vector3 position = this.BoundingBox.center;
                        Vector3 size = this.BoundingBox.size;
                        Vector3 myMin = this.BoundingBox.min;

                        if (size.x >= size.z)
                        {
                            // Example: width 3 centred at 0, 3 siblings, index 1: slice width 1,
                            // min -1.5, x = -1.5 + 1.5 * 1 = 0.
                            size.x = size.x / childCount;
                            position.x = myMin.x + (myIndex + 0.5f) * size.x;
                        }
                        else
                        {
                            // Slices along z run from +z to -z: depth 3 centred at 0, 3 siblings,
                            // index 0 gives z = 0 - (-1.5 + 0.5) = 1, and index 2 gives -1.
                            size.z = size.z / childCount;
                            // Flipped On Purpose!
                            position.z = position.z - (myMin.z + (myIndex + 0.5f) * size.z);
                        }

                        this.BoundingBox = new Bounds(position, size);
                    }

                    // Add Text And Image Nodes To My List
                    foreach (TextMesh editableText in behaviour.Texts)
                    {
                        // Get Node With Name!
                        Text text = Manager.GetResource(widget, editableText.name);

                        // Each text node found re-requests a widget update when it changes, which
                        // reaches the text refresh at the end of this branch.
                        if (text != null)
                            text.UpdatePerformed += widget.RequestUpdate;

                        if (!behaviour.TextNodes.Contains(text))
                            behaviour.TextNodes.Add(text);
                    }

                    foreach (Image imageComponent in behaviour.Images)
                    {
                        // Images without a FileName are skipped; otherwise FileName names a widget
                        // text resource whose value is the Resources path of the texture.
                        if (imageComponent.FileName == null)
                            continue;

                        // Get Node With Name!
                        Text fileNameNode = Manager.GetResource(widget, imageComponent.FileName);

                        imageComponent.gameObject.renderer.material.mainTexture = Resources.Load(fileNameNode.Value) as Texture;
                    }
                }

                // Get The Behaviour Script
                WidgetBehaviour script = this.Existence.GetComponent<WidgetBehaviour>();

                // Update Gameobject Position
                if (widget.Position.IsDefault)
                    this.Presence.Position.Update(Element.ToVector(BoundingBox.center));
                else
                    this.Presence.Position.Update(widget.Position);

                // Update Gameobject Rotation
                this.Presence.Rotation.Update(widget.Rotation);

                // Update Gameobject Size
                if (script.Resizeable && this.Existence != null)
                {
                    // Sizes are scaled by 10 when applied to transforms: each child, and the root
                    // as well when it has a collider.
                    foreach (Transform child in this.Existence.transform)
                    {
                        // Scaled By A Factor Of 10
                        child.localScale = Element.ToVector3(widget.Size) * 10;
                    }
                }

                // Update Gameobject Size
                if (script.Resizeable && this.Existence != null && this.Existence.collider != null)
                    this.Existence.transform.localScale = Element.ToVector3(widget.Size) * 10;

                // Text runs on every update, so text node changes show up here.
                foreach (TextMesh text in this.Existence.GetComponent<WidgetBehaviour>().Texts)
                {
                    // Used Recurring In Loop, So Held In a Variable
                    Text textResource = Manager.GetResource(widget, text.name);

                    // Apply Text Resource To Mesh Text
                    if (textResource != null)
                    {
                        // Update Text
                        var condensed = textResource.Value.Replace("\\n", "\n");

                        text.text = condensed;

                        // Resize Text To Fit Max Width
                        if (script != null && script.MaxTextSize > 0)
                        {
                            int size = condensed.Length;

                            // Trims from the front until the rendered width fits. The count is
                            // post-decremented, so "Hello" first shows "...Hello", then "...ello",
                            // and so on.
                            while (text.renderer.bounds.size.x > script.MaxTextSize)
                            {
                                text.text = "..." + condensed.Substring(condensed.Length - size, size--);
                            }
                        }
                    }
                }

                // Update The Presence!
                this.Presence.Update(false);

                return;
            }

            #endregion
        }

        /// <summary>
        /// Recurses into child elements before removing the widget's presence and the game object.
        /// </summary>
        public override void Destroy()
        {
            foreach (var child in this.Children)
                child.Destroy();

            if (this.Presence != null)
                this.Presence.Destroy();

            if (this.Existence != null)
                UnityEngine.Object.Destroy(this.Existence);
        }

        #region Conversion Methods

        public static Vector3 ToVector3(Vector vector)
        {
            return new Vector3((float)vector.X, (float)vector.Y, (float)vector.Z);
        }

        public static Vector ToVector(Vector3 vector)
        {
            // Passes null as the second argument, as the Vector constructor takes it.
            return new Vector("vector", null, vector.x, vector.y, vector.z);
        }

        public static Color ToColor(TORRALIN.Data.Color color)
        {
            // Alpha is not carried over; Unity's three-argument Color sets it to 1.
            return new Color((float)color.R, (float)color.G, (float)color.B);
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// With a game object, only renderers below it are recoloured; without one, every renderer
        /// found in the scene is.
        /// </summary>
        public static void UpdateMaterials(GameObject go = null)
        {
            // Apply Materials To Widgets
            Dictionary<String, Single> materialOffsets = new Dictionary<string, Single>();
            // Brightness factor per material name: a main colour (1, 0.5, 0) on a
            // "ButtonUnSelected" material becomes (0.4, 0.2, 0).
            materialOffsets.Add("Ground", 1.0f);
            materialOffsets.Add("LogoMain", .8f);
            materialOffsets.Add("ButtonSelected", 0.8f);
            materialOffsets.Add("ButtonUnSelected", .4f);
            materialOffsets.Add("KeyboardForeground", .8f);
            materialOffsets.Add("KeyboardBackground", .4f);
            materialOffsets.Add("KeySelected", .8f);
            materialOffsets.Add("KeyUnselected", .4f);
            materialOffsets.Add("WindowForeground", .8f);
            materialOffsets.Add("WindowBackground", .4f);
            materialOffsets.Add("ManipulationAchieved", .8f);
            materialOffsets.Add("SelectionStructure", .8f);
            materialOffsets.Add("Avatar", .8f);

            // The colour always comes from the first preference of the first user.
            TORRALIN.Data.Color mainColor = Root.Instance.Users[0].Preferences[0].MainColor;

            Renderer[] renderers;

            if (go != null)
                renderers = go.GetComponentsInChildren<Renderer>();
            else
                renderers = Renderer.FindObjectsOfType<Renderer>();

            foreach (var renderer in renderers)
            {
                foreach (string name in materialOffsets.Keys)
                {
                    // Matching is by substring of the material name; each matching key recomputes
                    // the colour from the main colour, so several matches don't multiply.
                    if (renderer.material.name.Contains(name))
                    {
                        // Record Current Offset, Re Apply After Changing Color!
                        var textureOffset = renderer.material.mainTextureOffset;

                        // Change Color
                        renderer.material.color = new Color(
                                ((float)mainColor.R) * materialOffsets[name],
                                ((float)mainColor.G) * materialOffsets[name],
                                ((float)mainColor.B) * materialOffsets[name],
                                renderer.material.color.a);

                        // Return Offset
                        renderer.material.mainTextureOffset = textureOffset;
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
