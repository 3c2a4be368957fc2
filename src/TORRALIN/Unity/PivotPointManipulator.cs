/*
 * Drives a widget's translate, rotate and scale handles in an augmented reality scene. The active
 * operation comes from the "CurrentOperation" text node, and each change hides the old handle set
 * and shows the new one through animations. LateUpdate keeps the handles a steady on-screen size,
 * fits a bounding box around the widget and adds time to the metrics for the active operation.
 * Pressing a handle turns off the handle and widget colliders and builds a temporary
 * ManipulatorHelper of snap-point colliders for that axis. While dragging, the helper collider
 * under the ray gives the new position, angle or size for WidgetNode, and release destroys the
 * helper and turns the colliders back on.
 */
using TORRALIN.Data;
using Mesh = UnityEngine.Mesh;
using System.Collections.Generic;
using UnityEngine;
using TORRALIN.Model;

namespace TORRALIN.Unity {
  /// <summary>
  /// Widget, WidgetObject, WidgetNode and Initialize are used without being declared here, so they
  /// come from the Manipulator base. Activate, Deactivate and UpdateManipulationOperation override
  /// its members.
  /// </summary>
  public class PivotPointManipulator : Manipulator {
    /// <summary>
    /// Which handle set is shown. Only SetManipulationOperation changes it, and it picks the helper
    /// built on Press, the Move branch and the metrics task.
    /// </summary>
    private ManipulationOperation CurrentManipulationOperation;
    /// <summary>
    /// Its value picks the operation: "Translate", "Rotate", "Scale", or anything else for none.
    /// Start subscribes to its UpdatePerformed event.
    /// </summary>
    private TORRALIN.Data.Text CurrentManipulationOperationNode;

    /// <summary>
    /// Found by child name in Start. A missing child leaves its field null, and Start's animation
    /// calls on it then throw.
    /// </summary>
    private GameObject TranslateManipulator;
    private GameObject RotateManipulator;
    private GameObject ScaleManipulator;
    /// <summary>
    /// Moved every LateUpdate to wrap the widget's renderer bounds.
    /// </summary>
    private GameObject BoundingBox;

    /// <summary>
    /// Extent of the translation grid, centred on x and z and running upward from 0 on y.
    /// </summary>
    private Vector3 GridSize = new Vector3(0.6f, 0.3f, 0.3f);
    /// <summary>
    /// Step between snap points in the translate and scale helpers, and the thickness of each
    /// helper box along the dragged axis.
    /// </summary>
    private float GridCellSize = 0.01f;

    /// <summary>
    /// Spacing between rotation blades. With 15 there are 24 blades, at 15°, 30°, … 360°.
    /// </summary>
    private float RotateManipulatorSnapAngle = 15.0f;
    /// <summary>
    /// NaN until the first blade is hit in a drag. Press resets it.
    /// </summary>
    private float RotateManipulatorInitialAngle = float.NaN;
    private float RotateManipulatorSize = 0.1f;
    private float RotateManipulatorWidth = 0.04f;
    /// <summary>
    /// Widget rotation captured at Press. Move adds the blade delta to it.
    /// </summary>
    private Vector3 RotateManipulatorInitialAngles = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// Per-axis range of sizes the scale helper offers, stepped by GridCellSize.
    /// </summary>
    private Vector3 ScaleManipulatorMinSize = new Vector3(0.05f, 0.05f, 0.05f);
    private Vector3 ScaleManipulatorMaxSize = new Vector3(0.1f, 0.1f, 0.1f);

    /// <summary>
    /// Both are filled from GridSize in Start.
    /// </summary>
    private Vector3 GridMinPosition;
    private Vector3 GridMaxPosition;
    /// <summary>
    /// The thin and wide sides of the crossed helper boxes: 0.0001 across and 1.0 along.
    /// </summary>
    private float ManipulatorMinSize = 0.0001f;
    private float ManipulatorMaxSize = 1.0f;

    /// <summary>
    /// At most one exists. It is replaced on Press and destroyed on Release and on Deactivate.
    /// </summary>
    private GameObject ManipulatorHelper;

    /// <summary>
    /// Captured once in Start. Helpers are created as separate root objects, so their colliders are
    /// never in this list.
    /// </summary>
    private List<Collider> ComponentColliders;

    private void Start() {
      Initialize();

      foreach(Transform child in transform) {
        if(child.name == "Translate") TranslateManipulator = child.gameObject;
        if(child.name == "Rotate") RotateManipulator = child.gameObject;
        if(child.name == "Scale") ScaleManipulator = child.gameObject;
        if(child.name == "BoundingBox") BoundingBox = child.gameObject;
      }

      // All three sets start hidden. The forced call below then shows the one the node names.
      TranslateManipulator.animation.Play("HideScaleFast");
      RotateManipulator.animation.Play("HideScaleFast");
      ScaleManipulator.animation.Play("HideScaleFast");

      CurrentManipulationOperation = ManipulationOperation.None;
      CurrentManipulationOperationNode = Root.Instance.Platforms[0].Resources[0].Texts["CurrentOperation"];
      CurrentManipulationOperationNode.UpdatePerformed += SetManipulationOperation;
      // Forced, so the node's current value is applied now rather than waiting for its first
      // update.
      SetManipulationOperation(CurrentManipulationOperationNode, true);

      ComponentColliders = new List<Collider>(GetComponentsInChildren<Collider>());

      // With GridSize (0.6, 0.3, 0.3), min is (−0.3, 0, −0.15) and max is (0.3, 0.3, 0.15).
      GridMinPosition = new Vector3(-GridSize.x / 2.0f, 0.0f, -GridSize.z / 2.0f);
      GridMaxPosition = new Vector3(GridSize.x / 2.0f, GridSize.y, GridSize.z / 2.0f);
    }

    private void LateUpdate() {
      // Every size below is derived from the distance to the camera, so nothing is placed until
      // the camera exists.
      if(AugmentedReality.CameraObject == null) return;

      // Outside this section, both this object and its parent are collapsed to zero scale.
      if((string)Root.Instance.Platforms[0].Resources[0].Texts["Section"] != "UseCase2Execution") {
        transform.parent.localScale = Vector3.zero;
        transform.localScale = Vector3.zero;
        return;
      }

      // Hidden when the widget is neither selected nor enabled, unless this object's own animation
      // is still running.
      if(!Widget.Selected && !Widget.Enabled && !animation.isPlaying) {
        transform.localScale = Vector3.zero;
        return;
      }

      // Translate handles stay aligned with the world axes whatever the widget's rotation.
      TranslateManipulator.transform.eulerAngles = Vector3.zero;

      // Scaling by camera distance keeps the handles roughly the same size on screen.
      float distance = Vector3.Distance(transform.position, AugmentedReality.CameraObject.transform.position);

      // Read before the overwrite below, so the scale handle receives this frame's value from
      // before it.
      Vector3 widgetScale = WidgetObject.transform.localScale;
      // The target scale is ten times the node's size, so a size of 0.08 gives 0.8.
      Vector3 originalWidgetScale = new Vector3((float)WidgetNode.Size.X, (float)WidgetNode.Size.Y, (float)WidgetNode.Size.Z) * 10.0f;

      // While the widget animates, its animated scale acts as a factor on the target: 0.5 gives
      // half of it. Otherwise the target is applied directly.
      if(WidgetObject.animation.isPlaying)
        WidgetObject.transform.localScale = Scale(widgetScale, originalWidgetScale);
      else
        WidgetObject.transform.localScale = originalWidgetScale;

      // The rotation blades grow with distance in the same way as the handles.
      if(CurrentManipulationOperation == ManipulationOperation.Rotate && ManipulatorHelper != null)
        ManipulatorHelper.transform.localScale = Vector3.one * distance;

      // Once its show animation has finished, the scale handle follows the widget's scale.
      if(CurrentManipulationOperation == ManipulationOperation.Scale && !ScaleManipulator.animation.isPlaying)
        ScaleManipulator.transform.localScale = widgetScale;

      // NormalizedScale cancels the parent's world scale, so distance alone sets the size. During
      // this object's own animation, its current x scale is an extra factor.
      if(!animation.isPlaying)
        transform.localScale = NormalizedScale(gameObject) * distance;
      else
        transform.localScale = (NormalizedScale(gameObject) * transform.localScale.x) * distance;

      // A second check after scaling hides the handles when the widget is unselected and nothing
      // animates, even if it is enabled.
      if(!Widget.Selected && !animation.isPlaying) {
        transform.localScale = Vector3.zero;
        return;
      }

      // Placed at the centre of the world-space bounds and sized to them with the parent's scale
      // cancelled. The Euler angles are zeroed last, so the box stays axis-aligned like the
      // bounds.
      BoundingBox.transform.position = WidgetObject.renderer.bounds.center;
      BoundingBox.transform.rotation = transform.rotation;
      BoundingBox.transform.localScale = Scale(NormalizedScale(BoundingBox) * 10.0f, WidgetObject.renderer.bounds.size);
      BoundingBox.transform.eulerAngles = Vector3.zero;

      // Each frame of an operation adds the frame time to its task: Translate to UC2A, Rotate to
      // UC2B and Scale to UC2C. None adds nothing.
      switch(CurrentManipulationOperation) {
        case ManipulationOperation.Translate:
          MetricsManager.AddTime(MetricsManager.TaskId.UC2A, Time.deltaTime);
          break;
        case ManipulationOperation.Rotate:
          MetricsManager.AddTime(MetricsManager.TaskId.UC2B, Time.deltaTime);
          break;
        case ManipulationOperation.Scale:
          MetricsManager.AddTime(MetricsManager.TaskId.UC2C, Time.deltaTime);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// The component-wise product, as Vector3.Scale gives it.
    /// </summary>
    private Vector3 Scale(Vector3 v1, Vector3 v2) {
      return new Vector3(
        v1.x * v2.x,
        v1.y * v2.y,
        v1.z * v2.z
      );
    }

    /// <summary>
    /// Takes the reciprocal of each component. A zero component gives infinity.
    /// </summary>
    private Vector3 Invert(Vector3 v) {
      return new Vector3(
        1.0f / v.x,
        1.0f / v.y,
        1.0f / v.z
      );
    }

    /// <summary>
    /// A child scaled by this ends with a world scale of one. A zero parent scale, as LateUpdate
    /// sets outside the section, returns zero instead of infinities.
    /// </summary>
    private Vector3 NormalizedScale(GameObject go) {
      if(go.transform.parent.lossyScale == Vector3.zero) return Vector3.zero;
      return Invert(go.transform.parent.lossyScale);
    }

    /// <summary>
    /// This is the signature used as the UpdatePerformed handler and by Activate, and it never
    /// forces.
    /// </summary>
    private void SetManipulationOperation(Node node = null) {
      SetManipulationOperation(node, false);
    }

    /// <summary>
    /// Reads the stored node's value, not the argument. It returns early when the operation is
    /// unchanged, unless forced. Otherwise it hides the old set before showing the new one and
    /// records the new operation last.
    /// </summary>
    private void SetManipulationOperation(Node node, bool forced) {
      ManipulationOperation op = ManipulationOperation.None;

      // Any other value maps to None, which shows no handle.
      if(CurrentManipulationOperationNode.Value == "Translate")
        op = ManipulationOperation.Translate;
      else if(CurrentManipulationOperationNode.Value == "Rotate")
        op = ManipulationOperation.Rotate;
      else if(CurrentManipulationOperationNode.Value == "Scale")
        op = ManipulationOperation.Scale;

      if(CurrentManipulationOperation == op && !forced) return;

      switch(CurrentManipulationOperation) {
        case ManipulationOperation.Translate:
          TranslateManipulator.animation.Play("HideScaleFast");
          break;
        case ManipulationOperation.Rotate:
          RotateManipulator.animation.Play("HideScaleFast");
          break;
        case ManipulationOperation.Scale:
          ScaleManipulator.animation.Play("HideScaleFast");
          break;
      }

      switch(op) {
        case ManipulationOperation.Translate:
          TranslateManipulator.animation.Play("ShowScaleFast");
          break;
        case ManipulationOperation.Rotate:
          RotateManipulator.animation.Play("ShowScaleFast");
          break;
        case ManipulationOperation.Scale:
          ScaleManipulator.animation.Play("ShowScaleFast");
          break;
      }

      CurrentManipulationOperation = op;
    }

    /// <summary>
    /// Builds one helper child per grid step along the pressed axis, each with two crossed thin
    /// boxes. A child's local position is the widget position that Move writes when it is hit.
    /// </summary>
    private void CreateTranslationHelper(ManipulatorComponent component) {
      // The position in the parent widget, the frame of the grid and of WidgetNode.Position.
      Vector3 selfPosition = WidgetObject.transform.localPosition;

      // The helper root sits at the hit point minus the widget's local position.
      Vector3 direction = InputManager.Hit.point - selfPosition;

      ManipulatorHelper = new GameObject("ManipulatorHelper");
      ManipulatorHelper.layer = WidgetObject.layer;
      ManipulatorHelper.transform.position = direction;

      float start = 0.0f;
      float end = 0.0f;

      // Any other Axes value leaves start and end at 0, which gives a single helper at the
      // widget's position.
      switch(component.Axes) {
        case Axes.X:
          // Bounds are taken relative to the widget, so i plus selfPosition spans the grid. For
          // example, x = 0.1 gives start −0.4 and end 0.2, which covers −0.3 to 0.3.
          start = GridMinPosition.x - selfPosition.x;
          end = GridMaxPosition.x - selfPosition.x;
          break;
        case Axes.Y:
          start = GridMinPosition.y - selfPosition.y;
          end = GridMaxPosition.y - selfPosition.y;
          break;
        case Axes.Z:
          start = GridMinPosition.z - selfPosition.z;
          end = GridMaxPosition.z - selfPosition.z;
          break;
      }

      float i = start;
      // i grows by repeated float addition, so rounding decides whether the last step at end is
      // reached.
      while(i <= end) {
        GameObject go = new GameObject("TranslatorHelper");
        go.transform.parent = ManipulatorHelper.transform;
        go.layer = WidgetObject.layer;
        ManipulatorComponent mc = go.AddComponent<ManipulatorComponent>();
        mc.ParentManipulator = this;
        // The two boxes are flat in different directions, so a ray coming from more angles still
        // hits one of them.
        BoxCollider dbc = go.AddComponent<BoxCollider>();
        BoxCollider rbc = go.AddComponent<BoxCollider>();

        switch(component.Axes) {
          case Axes.X:
            go.transform.localPosition = new Vector3(i, 0.0f, 0.0f) + selfPosition;
            dbc.size = new Vector3(GridCellSize, ManipulatorMinSize, ManipulatorMaxSize);
            rbc.size = new Vector3(GridCellSize, ManipulatorMaxSize, ManipulatorMinSize);
            break;
          case Axes.Y:
            go.transform.localPosition = new Vector3(0.0f, i, 0.0f) + selfPosition;
            dbc.size = new Vector3(ManipulatorMinSize, GridCellSize, ManipulatorMaxSize);
            rbc.size = new Vector3(ManipulatorMaxSize, GridCellSize, ManipulatorMinSize);
            break;
          case Axes.Z:
            go.transform.localPosition = new Vector3(0.0f, 0.0f, i) + selfPosition;
            dbc.size = new Vector3(ManipulatorMinSize, ManipulatorMaxSize, GridCellSize);
            rbc.size = new Vector3(ManipulatorMaxSize, ManipulatorMinSize, GridCellSize);
            break;
        }

        DebugConsole.DrawBoxCollider(dbc, 10.0f, "white");
        DebugConsole.DrawBoxCollider(rbc, 10.0f, "white");

        i += GridCellSize;
      }
    }

    /// <summary>
    /// Builds one blade collider per snap angle around the pressed axis. Each blade's name carries
    /// its angle for Move to parse.
    /// </summary>
    private void CreateRotationHelper(ManipulatorComponent component) {
      Vector3 selfPosition = WidgetObject.transform.position;

      ManipulatorHelper = new GameObject("ManipulatorHelper");
      ManipulatorHelper.layer = WidgetObject.layer;

      // With a 15° snap and size 0.1, v1 = cos 15° · 0.1 ≈ 0.0966 and v2 = sin 15° · 0.1 / 2
      // ≈ 0.0129, so one blade spans a single snap step at radius v1.
      float v1 = Mathf.Cos(Mathf.Deg2Rad * RotateManipulatorSnapAngle) * RotateManipulatorSize;
      float v2 = Mathf.Sin(Mathf.Deg2Rad * RotateManipulatorSnapAngle) * RotateManipulatorSize / 2.0f;
      // Half the blade band width, 0.02 with the default width.
      float wd = RotateManipulatorWidth / 2.0f;

      // Vertex 0 is the centre. Vertices 1 and 2 are the blade edges pushed out 100 times, and
      // vertices 3–6 are the corners of a band of width 2·wd at radius v1.
      Mesh mesh = new Mesh();
      mesh.name = "BladeMesh";
      switch(component.Axes) {
        case Axes.X:
          mesh.vertices = new Vector3[] { new Vector3(0.0f, 0.0f, 0.0f),
                                          new Vector3(0.0f, v1, -v2) * 100.0f,
                                          new Vector3(0.0f, v1, v2) * 100.0f,
                                          new Vector3(-wd, v1, -v2),
                                          new Vector3(-wd, v1, v2),
                                          new Vector3(wd, v1, -v2),
                                          new Vector3(wd, v1, v2)
                                        };
          break;
        case Axes.Y:
          mesh.vertices = new Vector3[] { new Vector3(0.0f, 0.0f, 0.0f),
                                          new Vector3(v1, 0.0f, -v2) * 100.0f,
                                          new Vector3(v1, 0.0f, v2) * 100.0f,
                                          new Vector3(v1, -wd, -v2),
                                          new Vector3(v1, -wd, v2),
                                          new Vector3(v1, wd, -v2),
                                          new Vector3(v1, wd, v2)
                                        };
          break;
        case Axes.Z:
          mesh.vertices = new Vector3[] { new Vector3(0.0f, 0.0f, 0.0f),
                                          new Vector3(v1, -v2, 0.0f) * 100.0f,
                                          new Vector3(v1, v2, 0.0f) * 100.0f,
                                          new Vector3(v1, -v2, -wd),
                                          new Vector3(v1, v2, -wd),
                                          new Vector3(v1, -v2, wd),
                                          new Vector3(v1, v2, wd)
                                        };
          break;
      }
      // The fan 0‑1‑2 is listed in both windings so it is hit from either side. It is followed by
      // two fans to the band edges and two triangles for the band.
      mesh.triangles = new int[] { 0, 1, 2, 0, 2, 1,
                                   0, 4, 3, 0, 5, 6,
                                   3, 4, 5, 4, 6, 5
                                 };

      mesh.RecalculateNormals();

      // Angles 15 through 360 are exact in float, so all 24 blades are made.
      float angle = RotateManipulatorSnapAngle;
      while(angle <= 360.0f) {
        GameObject go = new GameObject("RotationHelper " + angle);
        go.transform.parent = ManipulatorHelper.transform;
        go.layer = WidgetObject.layer;
        ManipulatorComponent mc = go.AddComponent<ManipulatorComponent>();
        mc.ParentManipulator = this;
        mc.Axes = component.Axes;
        MeshCollider rmc = go.AddComponent<MeshCollider>();
        // Every blade shares this one mesh and differs only in rotation.
        rmc.sharedMesh = mesh;

        switch(component.Axes) {
          case Axes.X:
            go.transform.localEulerAngles = new Vector3(angle, 0.0f, 0.0f);
            break;
          case Axes.Y:
            go.transform.localEulerAngles = new Vector3(0.0f, angle, 0.0f);
            break;
          case Axes.Z:
            go.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
            break;
        }

        angle += RotateManipulatorSnapAngle;
      }

      // The root is placed after its children, so the blades turn about the widget's own axis at
      // its position.
      ManipulatorHelper.transform.position = selfPosition;
      ManipulatorHelper.transform.rotation = WidgetObject.transform.rotation;
    }

    /// <summary>
    /// Builds snap points for candidate sizes along the pressed handle's direction. The second word
    /// of each child's name is the size that Move writes.
    /// </summary>
    private void CreateScaleHelper(ManipulatorComponent component) {
      Vector3 selfPosition = WidgetObject.transform.position;

      Vector3 direction = InputManager.Hit.point - selfPosition;
      // The node's size, before the factor of ten that LateUpdate applies.
      Vector3 size = new Vector3((float)WidgetNode.Size.X, (float)WidgetNode.Size.Y, (float)WidgetNode.Size.Z);

      ManipulatorHelper = new GameObject("ManipulatorHelper");
      ManipulatorHelper.layer = WidgetObject.layer;
      ManipulatorHelper.transform.position = direction;

      float start = 0.0f;
      float end = 0.0f;

      // Any other Axes value leaves the range at 0, which gives one helper at size 0.
      switch(component.Axes) {
        case Axes.X:
          start = ScaleManipulatorMinSize.x;
          end = ScaleManipulatorMaxSize.x;
          break;
        case Axes.Y:
          start = ScaleManipulatorMinSize.y;
          end = ScaleManipulatorMaxSize.y;
          break;
        case Axes.Z:
          start = ScaleManipulatorMinSize.z;
          end = ScaleManipulatorMaxSize.z;
          break;
      }

      float i = start;
      while(i <= end) {
        GameObject go = new GameObject("ScaleHelper " + i);
        go.transform.parent = ManipulatorHelper.transform;
        go.layer = WidgetObject.layer;
        ManipulatorComponent mc = go.AddComponent<ManipulatorComponent>();
        mc.ParentManipulator = this;
        mc.Axes = component.Axes;
        BoxCollider dbc = go.AddComponent<BoxCollider>();
        BoxCollider rbc = go.AddComponent<BoxCollider>();

        // Switches on the handle's name, not its Axes. Any other name leaves the child's position
        // unset.
        switch(component.name) {
          case "ScaleXN":
            // The N and P handles mirror the same offset to opposite sides of the widget. For
            // example, size.x 0.08 and i 0.05 give +0.03 for XN and −0.03 for XP.
            go.transform.localPosition = new Vector3(-(i - size.x), 0.0f, 0.0f) + selfPosition;
            dbc.size = new Vector3(GridCellSize, ManipulatorMinSize, ManipulatorMaxSize);
            rbc.size = new Vector3(GridCellSize, ManipulatorMaxSize, ManipulatorMinSize);
            break;
          case "ScaleXP":
            go.transform.localPosition = new Vector3(i - size.x, 0.0f, 0.0f) + selfPosition;
            dbc.size = new Vector3(GridCellSize, ManipulatorMinSize, ManipulatorMaxSize);
            rbc.size = new Vector3(GridCellSize, ManipulatorMaxSize, ManipulatorMinSize);
            break;
          case "ScaleYP":
            go.transform.localPosition = new Vector3(0.0f, i - size.y, 0.0f) + selfPosition;
            dbc.size = new Vector3(ManipulatorMinSize, GridCellSize, ManipulatorMaxSize);
            rbc.size = new Vector3(ManipulatorMaxSize, GridCellSize, ManipulatorMinSize);
            break;
          case "ScaleYN":
            go.transform.localPosition = new Vector3(0.0f, -(i - size.y), 0.0f) + selfPosition;
            dbc.size = new Vector3(ManipulatorMinSize, GridCellSize, ManipulatorMaxSize);
            rbc.size = new Vector3(ManipulatorMaxSize, GridCellSize, ManipulatorMinSize);
            break;
          case "ScaleZN":
            go.transform.localPosition = new Vector3(0.0f, 0.0f, -(i - size.z)) + selfPosition;
            dbc.size = new Vector3(ManipulatorMinSize, ManipulatorMaxSize, GridCellSize);
            rbc.size = new Vector3(ManipulatorMaxSize, ManipulatorMinSize, GridCellSize);
            break;
          case "ScaleZP":
            go.transform.localPosition = new Vector3(0.0f, 0.0f, i - size.z) + selfPosition;
            dbc.size = new Vector3(ManipulatorMinSize, ManipulatorMaxSize, GridCellSize);
            rbc.size = new Vector3(ManipulatorMaxSize, ManipulatorMinSize, GridCellSize);
            break;
        }

        i += GridCellSize;
      }
    }

    /// <summary>
    /// Re-applies the node's operation without forcing, so an unchanged operation leaves the
    /// handles as they are.
    /// </summary>
    public override void Activate() {
      SetManipulationOperation(CurrentManipulationOperationNode);
    }

    /// <summary>
    /// Removes the helper and turns off the widget and handle colliders. Only Release in
    /// UpdateManipulationOperation turns them back on.
    /// </summary>
    public override void Deactivate() {
      if(ManipulatorHelper != null)
        Destroy(ManipulatorHelper);

      WidgetObject.collider.enabled = false;

      foreach(Collider cd in ComponentColliders)
        cd.enabled = false;
    }

    public override void UpdateManipulationOperation(ManipulatorComponent component, RaycastHit hit) {
      // Siblings of the pressed handle. Handles on other axes are hidden on Press and restored on
      // Release.
      ManipulatorComponent[] components = component.transform.parent.GetComponentsInChildren<ManipulatorComponent>();

      switch(InputManager.CurrentAction) {
        case InputManager.Action.Press:
          // Turning these off leaves only the helper's colliders to receive the ray.
          WidgetObject.collider.enabled = false;

          foreach(Collider cd in ComponentColliders)
            cd.enabled = false;

          // Any helper left from an earlier drag is removed first, so only one ever exists.
          if(ManipulatorHelper != null)
            Destroy(ManipulatorHelper);

          switch(CurrentManipulationOperation) {
            case ManipulationOperation.Translate:
              CreateTranslationHelper(component);
              break;
            case ManipulationOperation.Rotate:
              CreateRotationHelper(component);
              break;
            case ManipulationOperation.Scale:
              CreateScaleHelper(component);
              break;
          }

          if(CurrentManipulationOperation == ManipulationOperation.Rotate) {
            // Reset to NaN so that the first blade hit in this drag becomes the zero reference.
            RotateManipulatorInitialAngle = float.NaN;
            RotateManipulatorInitialAngles = new Vector3((float)WidgetNode.Rotation.X, (float)WidgetNode.Rotation.Y, (float)WidgetNode.Rotation.Z);
          }

          foreach(ManipulatorComponent mc in components) {
            if(mc.Axes != component.Axes) mc.transform.localScale = Vector3.zero;
          }

          switch(CurrentManipulationOperation) {
            case ManipulationOperation.Rotate:
              // Pressing a rotate or scale handle on a widget other than the named one counts an
              // error for that task. Translate presses never count.
              if(WidgetObject.name != "ManipulationObject3") MetricsManager.AddError(MetricsManager.TaskId.UC2B);
              break;
            case ManipulationOperation.Scale:
              if(WidgetObject.name != "ManipulationObject1") MetricsManager.AddError(MetricsManager.TaskId.UC2C);
              break;
          }

          break;
        case InputManager.Action.Move:
          // A Move is ignored unless the ray hits a direct child of the current helper, so hits on
          // anything else change nothing.
          if(ManipulatorHelper == null || hit.collider == null) break;
          if(hit.collider.transform.parent == null || hit.collider.transform.parent != ManipulatorHelper.transform) break;

          switch(CurrentManipulationOperation) {
            case ManipulationOperation.Translate:
              BoxCollider tbc = (BoxCollider)hit.collider;
              // The hit child's local position already includes the widget's starting position, so
              // it becomes the new position as it is.
              Vector3 position = tbc.transform.localPosition;

              WidgetNode.Position.X.Update(position.x);
              WidgetNode.Position.Y.Update(position.y);
              WidgetNode.Position.Z.Update(position.z);
              WidgetNode.Update(false);
              break;
            case ManipulationOperation.Rotate:
              MeshCollider rmc = (MeshCollider)hit.collider;
              // Names look like "RotationHelper 45". If the first hit is 45 and a later one 90, 45
              // is added to the captured rotation. Going from 360 to 15 gives −345, which is the
              // same orientation.
              float angle = float.Parse(rmc.name.Split(' ')[1]);

              if(float.IsNaN(RotateManipulatorInitialAngle))
                RotateManipulatorInitialAngle = angle;

              angle -= RotateManipulatorInitialAngle;

              switch(component.Axes) {
                case Axes.X:
                  WidgetNode.Rotation.X.Update(RotateManipulatorInitialAngles.x + angle);
                  break;
                case Axes.Y:
                  WidgetNode.Rotation.Y.Update(RotateManipulatorInitialAngles.y + angle);
                  break;
                case Axes.Z:
                  WidgetNode.Rotation.Z.Update(RotateManipulatorInitialAngles.z + angle);
                  break;
              }

              WidgetNode.Update(false);
              break;
            case ManipulationOperation.Scale:
              BoxCollider sbc = (BoxCollider)hit.collider;
              // A child named "ScaleHelper 0.07" sets the size on the pressed axis to 0.07.
              float s = float.Parse(sbc.name.Split(' ')[1]);

              switch(component.Axes) {
                case Axes.X:
                  WidgetNode.Size.X.Update(s);
                  break;
                case Axes.Y:
                  WidgetNode.Size.Y.Update(s);
                  break;
                case Axes.Z:
                  WidgetNode.Size.Z.Update(s);
                  break;
              }

              WidgetNode.Update(false);
              break;
          }
          break;
        case InputManager.Action.Release:
          // Ends the drag. The helper is destroyed, colliders are turned back on, and the
          // other-axis handles return to scale one.
          Destroy(ManipulatorHelper);

          WidgetObject.collider.enabled = true;

          foreach(Collider cd in ComponentColliders)
            cd.enabled = true;

          foreach(ManipulatorComponent mc in components) {
            if(mc.Axes != component.Axes) mc.transform.localScale = Vector3.one;
          }

          break;
      }
    }
  }
}
