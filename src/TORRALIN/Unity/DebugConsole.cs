using UnityEngine;
using System.Collections.Generic;
using TORRALIN.Data;
using Color = UnityEngine.Color;
using Mesh = UnityEngine.Mesh;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
	public sealed class DebugConsole : MonoBehaviour
	{
		#region MEMBERS

		/// <summary>
		/// Console window data required for user manipulation.
		/// </summary>
		[System.NonSerialized] private Rect WindowSize = new Rect(20f, 20f, Screen.width - 40, Screen.height - 40);

		/// <summary>
		/// Key that toggles the debug console.
		/// </summary>
		[SerializeField] static KeyCode ToggleKey = KeyCode.Escape;

		/// <summary>
		/// Color of unexpanded console variables.
		/// <summary>
		static readonly Color White = Color.white;

		/// <summary>
		/// Color of console warnings.
		/// <summary>
		static readonly Color Yellow = Color.yellow;

		/// <summary>
		/// Color of console errors.
		/// <summary>
		static readonly Color Red = Color.red;

		/// <summary>
		/// Number of toggle key presses left before the console is activated; zero when active.
		/// </summary>
		[SerializeField] static int ActivationCountdown = 3;

		/// <summary>
		/// Scrolling container for console messages.
		/// </summary>
		ScrollList ConsoleMessages;

		/// <summary>
		/// Scrolling container for entity hierarchy.
		/// </summary>
		ScrollList EntityHierarchy;

		/// <summary>
		/// Scrolling container for selected entity attributes.
		/// </summary>
		ScrollList EntityAttributes;

		/// <summary>
		/// Selected node to view and/or edit.
		/// </summary>
		static Node SelectedNode;

		/// <summary>
		/// Presentation skin for rendering the console interface.
		/// </summary>
		GUISkin Skin;

		#endregion

		#region METHODS

		/// <summary>
		/// Called after the script has been initialized and the scene has been loaded.
		/// </summary>
		void Awake()
		{
			ConsoleMessages = new ScrollList("Console Messages", ScrollList.ButtonsData.Clear);
			EntityHierarchy = new ScrollList("Entity Hierarchy", ScrollList.ButtonsData.Update);
			EntityAttributes = new ScrollList("Entity Attributes", ScrollList.ButtonsData.Update);
			// Font sizes scale with screen width; for example, on a screen 1400 pixels wide the
			// scale is 20, giving labels size 30, buttons size 24 and the window title size 40.
			float scale = Screen.width / 70f;
			Skin				= ScriptableObject.CreateInstance<GUISkin>();
			Skin.label.normal.textColor = White;
			Skin.label.fontSize			= (int)(scale * 1.5f);
			Skin.button.normal.textColor= White;
			Skin.button.fontSize		= (int)(scale * 1.2f);
			Skin.window.normal.textColor= White;
			Skin.window.fontSize		= (int)(scale * 2f);
			// The tall 64-pixel top border leaves space for the larger window title.
			Skin.window.border			= new RectOffset(4, 4, 64, 4);
		}

		/// <summary>
		/// Called every frame after default processing is done.
		/// </summary>
		void Update()
		{
			if (Input.GetKeyDown(ToggleKey))
			{
				// The countdown only reaches zero by pressing the toggle key three times from
				// start; once active (zero), one press sets it to 1, hiding the console, and a
				// further single press brings it back to zero and shows it again.
				if (ActivationCountdown > 0)
					ActivationCountdown--;
				else
					ActivationCountdown = 1;
			}
		}

		/// <summary>
		/// Called once the component is enabled in the scene.
		/// </summary>
		void OnEnable() { Application.RegisterLogCallback(new Application.LogCallback(HandleConsoleMessages)); }

		/// <summary>
		/// Called when the component is disabled in the scene.
		/// </summary>
		void OnDisable() { Application.RegisterLogCallback(null); }

		/// <summary>
		/// Called during IMGUI rendering of this script.
		/// </summary>
		void OnGUI()
		{
			// The window is drawn only while the countdown is zero; the returned rectangle is
			// stored so that dragging persists from frame to frame.
			if (ActivationCountdown == 0)
				WindowSize = GUILayout.Window(12, WindowSize, DrawWindow, "Debug Console");
		}

		/// <summary>
		/// Draw contents of the console window.
		/// </summary>
		/// <param name="windowID">Unique identifier of this console window.</param>
		void DrawWindow(int windowID)
		{
			// Prepare default skin
			GUI.skin = Skin;

			// Update console lists
			HandleNodeHierarchy(null, null);
			// Attributes are rebuilt on every draw so that the selected node's values stay
			// current.
			HandleEntityAttributes();

			// Insert lists
			GUILayout.BeginHorizontal();
			{
				// Each list takes a little under a third of the window width, and the flexible
				// spaces share out what is left between them.
				ConsoleMessages.Draw(WindowSize.width / 3.1f);
				GUILayout.FlexibleSpace();
				EntityHierarchy.Draw(WindowSize.width / 3.1f);
				GUILayout.FlexibleSpace();
				EntityAttributes.Draw(WindowSize.width / 3.1f);
			}
			GUILayout.EndHorizontal();
			// Only the top 40 pixels of the window act as a drag handle; the large width covers
			// the full width of any window.
			GUI.DragWindow(new Rect(0f, 0f, 10000f, 40f));
		}

		/// <summary>
		/// Performed once console messages are posted.
		/// </summary>
		void HandleConsoleMessages(string message, string stackTrace, LogType type)
		{
			switch (type)
			{
				case LogType.Log:
				{
					// Known camera and tracking log lines, matched exactly or by prefix, are
					// dropped so they do not flood the message list; warnings and errors are never
					// filtered.
					if (message == "StartQCAR" || message == "StopQCAR" || message.StartsWith("Can't add component") ||
						message.StartsWith("QCARWrapper") || message.StartsWith("Creating Image") ||
						message.StartsWith("VideoTextureInfo") || message.StartsWith("Setting camera clear flags") ||
						message.StartsWith("SetHint"))
						return;
						
					ConsoleMessages.Add(new ScrollList.Element(message, White, null, true, null));
					break;
				}
				case LogType.Warning:
				{
					ConsoleMessages.Add(new ScrollList.Element(message, Yellow, null, true, null));
					break;
				}
				case LogType.Exception:
				case LogType.Assert:
				case LogType.Error:
				{
					// Errors, exceptions and assertions carry their stack trace on the following lines; plain logs and
					// warnings do not.
					ConsoleMessages.Add(new ScrollList.Element(message + "\n" + stackTrace, Red, null, true, null));
					// An error forces the console open by zeroing the countdown, so the next OnGUI
					// shows the window without any key press.
					ActivationCountdown = 0;
					break;
				}
				default: break;
			}
		}

		/// <summary>
		/// Performed periodically to update the object hierarchy list.
		/// </summary>
		/// <param name="parentObject">Game object that must be examined by the method.</param>
		/// <param name="parentElement">Element that represents the game object being examined.</param>
		void HandleObjectHierarchy(Transform parentObject, ScrollList.Element parentElement)
		{
			if (EntityHierarchy.Updated)
				return;

			// Create scrolling container elements for every root-level object
			if (parentObject == null)
			{
				EntityHierarchy.Clear();
				GameObject[] rootObjects = FindObjectsOfType<GameObject>();

				foreach (GameObject rootObject in rootObjects)
				{
					if (rootObject.transform.parent != null)
						continue;

					// The console's own calls to this method always pass a null element at the
					// root, so root rows start collapsed.
					ScrollList.Element rootElement = new ScrollList.Element(rootObject.name, White, null, parentElement == null ? false : true, null);
					EntityHierarchy.Add(rootElement);

					if (rootObject.transform.parent == null)
						HandleObjectHierarchy(rootObject.transform, rootElement);
				}

				// Set updated flag to prevent processing twice within the same frame
				EntityHierarchy.Updated = true;
			}

			// Otherwise traverse through the object children recursively until complete
			else
			{
				foreach (Transform child in parentObject)
				{
					ScrollList.Element childElement = new ScrollList.Element(child.name, White, parentElement, parentElement == null ? false : true, null);
					EntityHierarchy.Add(childElement);
					HandleObjectHierarchy(child, childElement);
				}	
			}
		}

		/// <summary>
		/// Performed periodically to update the node hierarchy list.
		/// </summary>
		/// <param name="parentNode">Data node that must be examined by the method.</param>
		/// <param name="parentElement">Element that represents the node being examined.</param>
		void HandleNodeHierarchy(Node parentNode, ScrollList.Element parentElement)
		{
			// Updated stays true after the first rebuild, so the hierarchy is built once and then
			// skipped on every later DrawWindow call until the list's Clear button sets Updated
			// back to false.
			if (EntityHierarchy.Updated)
				return;

			// Create scrolling container elements for every root-level object
			if (parentNode == null)
			{
				EntityHierarchy.Clear();

				if (Root.Instance != null)
				{
					foreach (Node rootNode in Root.Instance)
					{
						HandleNodeHierarchy(rootNode, null);
					}
				}

				// Set updated flag to prevent processing twice within the same frame
				EntityHierarchy.Updated = true;
			}

			// Otherwise traverse through the object children recursively until complete
			else
			{
				foreach (Node child in parentNode)
				{
					// Generic nodes get no row of their own; their children are walked with the
					// same parent element, so they appear directly under the nearest non-generic
					// ancestor.
					if (child.GetType().IsGenericType)
					{
						HandleNodeHierarchy(child, parentElement);
						continue;
					}

					// Only children of a generic node get a row; a non-generic node's children are
					// skipped here, and they are listed as attributes when that node is selected.
					if (!parentNode.GetType().IsGenericType)
						continue;

					bool expanded = false;

					// For example, a generic parent named "items" and a child named "door" give
					// the row text "ITEMS: door".
					string text = parentNode.Name.ToUpper() + ": " + child.Name;
					ScrollList.Element childElement = new ScrollList.Element(text, White, parentElement, expanded, child);

					// A child whose Updated flag is false is drawn red, making it stand out in the
					// hierarchy.
					if (!child.Updated)
						childElement.Color = Red;

					EntityHierarchy.Add(childElement);

					HandleNodeHierarchy(child, childElement);
				}
			}
		}

		/// <summary>
		/// Performed periodically to update the selected node attributes list.
		/// </summary>
		public void HandleEntityAttributes()
		{
			// If no node was selected, don't do anything
			if (SelectedNode == null)
				return;

			// Clear contents before processing
			EntityAttributes.Clear();

			// Handle primitive values as a single element
			if (SelectedNode is Text || SelectedNode is Number || SelectedNode is Index)
			{
				EntityAttributes.Add(new ScrollList.Element(SelectedNode.ToString(), White, null, false, null));
			}

			// Handle complex nodes by breaking them apart into their primitive types
			else
			{
				foreach (Node node in SelectedNode)
				{
					// Generic children are skipped here, so only non-generic values appear as name
					// and value rows.
					if (node.GetType().IsGenericType)
						continue;

					EntityAttributes.Add(new ScrollList.Element(node.Name + ": " + node.ToString(), White, null, false, node));
				}
			}
		}

		/// <summary>
		/// Returns whether user has activated the debug console or not.
		/// </summary>
		public static bool IsActivated()
		{
			return (ActivationCountdown == 0);
		}

		/// <summary>
		/// Writes a console message to the scrolling lists.
		/// </summary>
		/// <param name="message">String representing the message to be written to the console.</param>
		public static void Log(string message)
		{
			Debug.Log(message);
		}

		/// <summary>
		/// Writes a console warning to the scrolling lists.
		/// </summary>
		/// <param name="message">String representing the warning to be written to the console.</param>
		public static void LogWarning(string message)
		{
			Debug.LogWarning(message);
		}

		/// <summary>
		/// Draws an star to the debug drawing context.
		/// <summary>
		public static void DrawStar(Vector3 position, float size = 0.1f, float duration = 1f, string colorName = "white")
		{
			Color color = Color.white;
			// Any colour name other than these three falls back to white.
			if (colorName == "red") color = Color.red;
			if (colorName == "blue") color = Color.blue;
			if (colorName == "green") color = Color.green;
			// Three lines of length size cross at the position, one along each axis.
			Debug.DrawLine(position + new Vector3(-size / 2f, 0f, 0f), position + new Vector3(size / 2f, 0f, 0f), color, duration);
			Debug.DrawLine(position + new Vector3(0f, -size / 2f, 0f), position + new Vector3(0f, size / 2f, 0f), color, duration);
			Debug.DrawLine(position + new Vector3(0f, 0f, -size / 2f), position + new Vector3(0f, 0f, size / 2f), color, duration);
		}

		/// <summary>
		/// Draws a bounding box to the debug drawing context.
		/// <summary>
		public static void DrawBoxCollider(BoxCollider collider, float duration = 1f, string colorName = "white")
		{
			Color color = Color.white;
			if (colorName == "red") color = Color.red;
			if (colorName == "blue") color = Color.blue;
			if (colorName == "green") color = Color.green;
			// Only the object's position is added, so rotation and scale are ignored and the box
			// is drawn axis-aligned at the collider's own size.
			Vector3 bc = collider.center + collider.gameObject.transform.position;
			Vector3 bs = collider.size;
			Vector3[] corners =
			{
				new Vector3(bc.x - bs.x / 2, bc.y - bs.y / 2, bc.z - bs.z / 2),
				new Vector3(bc.x + bs.x / 2, bc.y - bs.y / 2, bc.z - bs.z / 2),
				new Vector3(bc.x + bs.x / 2, bc.y + bs.y / 2, bc.z - bs.z / 2),
				new Vector3(bc.x - bs.x / 2, bc.y + bs.y / 2, bc.z - bs.z / 2),
				new Vector3(bc.x - bs.x / 2, bc.y - bs.y / 2, bc.z + bs.z / 2),
				new Vector3(bc.x + bs.x / 2, bc.y - bs.y / 2, bc.z + bs.z / 2),
				new Vector3(bc.x + bs.x / 2, bc.y + bs.y / 2, bc.z + bs.z / 2),
				new Vector3(bc.x - bs.x / 2, bc.y + bs.y / 2, bc.z + bs.z / 2),
			};
			// The first four lines outline the near face (lower z), the next four the far face,
			// and the last four join the matching corners.
			Debug.DrawLine(corners[0], corners[1], color, duration);
			Debug.DrawLine(corners[1], corners[2], color, duration);
			Debug.DrawLine(corners[2], corners[3], color, duration);
			Debug.DrawLine(corners[3], corners[0], color, duration);
			Debug.DrawLine(corners[4], corners[5], color, duration);
			Debug.DrawLine(corners[5], corners[6], color, duration);
			Debug.DrawLine(corners[6], corners[7], color, duration);
			Debug.DrawLine(corners[7], corners[4], color, duration);
			Debug.DrawLine(corners[0], corners[4], color, duration);
			Debug.DrawLine(corners[1], corners[5], color, duration);
			Debug.DrawLine(corners[2], corners[6], color, duration);
			Debug.DrawLine(corners[3], corners[7], color, duration);
		}
		
		/// <summary>
		/// Draws a mesh to the debug drawing context.
		/// <summary>
		public static void DrawMeshCollider(MeshCollider collider, float duration = 1f, string colorName = "white")
		{
			Color color = Color.white;
			if (colorName == "red") color = Color.red;
			if (colorName == "blue") color = Color.blue;
			if (colorName == "green") color = Color.green;
			Mesh mesh = collider.sharedMesh;

			// Every three indices in the triangle list form one triangle, and each triangle's
			// three edges are drawn; shared edges are drawn more than once.
			for (int i = 0; i < mesh.triangles.Length; i += 3)
			{
				Vector3[] triangle =
				{
					mesh.vertices[mesh.triangles[i + 0]] + collider.gameObject.transform.position,
					mesh.vertices[mesh.triangles[i + 1]] + collider.gameObject.transform.position,
					mesh.vertices[mesh.triangles[i + 2]] + collider.gameObject.transform.position
				};
				Debug.DrawLine(triangle[0], triangle[1], color, duration);
				Debug.DrawLine(triangle[1], triangle[2], color, duration);
				Debug.DrawLine(triangle[2], triangle[0], color, duration);
			}
		}

		#endregion

		#region CLASSES

		/// <summary>
		/// Data class that allows a fixed-width, scrolling container.
		/// </summary>
		sealed class ScrollList
		{
			public enum ButtonsData { Clear, Update }
			
			/// <summary>
			/// Data class for containing elements of a scrollable list.
			/// </summary>
			public sealed class Element
			{
				public string Text;
				public Color Color;
				public int Level;
				public bool Visible;
				public bool Expanded;
				public Node Node;
				public List<Element> Children;
				public Element Parent;

				public Element(string text, Color color, Element parent, bool expanded, Node node)
				{
					Text = text;
					Color = color;
					Parent = parent;
					Expanded = expanded;
					Node = node;
					Visible = true;
					Children = new List<Element>();

					// A child is registered with its parent and indented one level deeper; for
					// example, a child of a level-1 element is at level 2.
					if (parent != null)
					{
						parent.Children.Add(this);
						Level = parent.Level + 1;
					}
					else
						Level = 0;
				}
			}

			/// <summary>
			/// Name of this scrollable list container.
			/// </summary>
			public string Name { get; private set; }

			/// <summary>
			/// Whether the element contents have been processed or not.
			/// </summary>
			public bool Updated { get; set; }

			/// <summary>
			/// Collection of buttons to show beside the scrollable list.
			/// </summary>
			public ButtonsData Buttons { get; private set; }
			
			/// <summary>
			/// Amount of user scrolling required to navigate through the list.
			/// </summary>
			public Vector2 Scroll { get; private set; }

			/// <summary>
			/// Amount of scrolling velocity.
			/// </summary>
			public Vector2 ScrollInertia { get; private set; }

			/// <summary>
			/// List of data elements to present in the container.
			/// </summary>
			public List<Element> Elements { get; private set; }

			/// <summary>
			/// Initializes a new instance of this scrolling container class with a fixed width.
			/// </summary>
			/// <param name="name">Name of this scrollable list container.</param>
			/// <param name="buttons">Which buttons to present with the scrollable list.</param>
			public ScrollList(string name, ButtonsData buttons)
			{
				Name = name;
				Buttons = buttons;
				Scroll = new Vector2();
				Updated = false;
				Elements = new List<Element>();
			}

			/// <summary>
			/// Add a data element to the scrollable list.
			/// </summary>
			/// <param name="element">Element to be added to the scrollable list.</param>
			public void Add(Element element)
			{
				Elements.Add(element);
			}

			/// <summary>
			/// Remove all data elements from the scrollable list.
			/// </summary>
			public void Clear()
			{
				Elements.Clear();
			}
			
			/// <summary>
			/// Render scrollable list of elements to a specified width.
			/// </summary>
			/// <param name="width">Width of the scrollable list to be rendered.</param>
			public void Draw(float width)
			{
				GUILayout.BeginVertical(GUILayout.Width(width));

				// Container title
				GUILayout.BeginHorizontal();
				GUILayout.Label(Name + ":");
				GUILayout.EndHorizontal();

				// Begin scrolling session
				Scroll = GUILayout.BeginScrollView(Scroll);
				foreach (Element element in Elements)
				{
					// If parent element is actually collapsed, ignore it
					if (!element.Visible || element.Parent != null && !element.Parent.Expanded)
					{
						// A hidden or collapsed element hides all of its direct children, so a
						// whole collapsed branch disappears within the same pass.
						foreach (Element child in element.Children)
						{
							child.Visible = false;
						}
					}

					// Otherwise present the element and its children to the user
					else
					{
						// Reveal children for subsequent elements
						foreach (Element child in element.Children)
						{
							child.Visible = true;
						}

						// Set color of following element
						GUI.contentColor = element.Color;

						GUILayout.BeginHorizontal();
						{
							// Indent child elements accordingly
							if (element.Level > 0)
								GUILayout.Space(16 * element.Level);

							// If this element has children, create a toggle button
							if (element.Children.Count != 0)
							{
								if (element.Expanded)
								{
									if (GUILayout.Button("[--]"))
										element.Expanded = false;
								}
								else
								{
									if (GUILayout.Button("[+]"))
										element.Expanded = true;
								}
								GUILayout.Space(4f);
							}

							// Insert the element and give it a callback, should it be necessary
							if (GUILayout.Button(element.Text))
								SelectedNode = element.Node;
							GUILayout.FlexibleSpace();
						}
						GUILayout.EndHorizontal();
					}
				}
				// The content colour is reset so that later controls are not tinted by the colour
				// of the last row.
				GUI.contentColor = White;
				GUILayout.EndScrollView();

				// Analyze area of user scrolling between clicks
				Rect scrollRect = GUILayoutUtility.GetLastRect();
				// Dragging inside the scroll area adds the pointer movement since the previous
				// frame, scaled by frame time, to the inertia.
				if (InputManager.CurrentAction == InputManager.Action.Move && scrollRect.Contains(InputManager.RawPosition))
					ScrollInertia = ScrollInertia + (InputManager.RawPosition - InputManager.LastPosition) * Time.deltaTime;
				// Inertia decays by 10% per draw and stops once its magnitude drops to 0.01 or
				// below; for example, 1.0 falls below 0.01 after about 44 draws.
				if (ScrollInertia.magnitude > 0.01f)
				{
					// X is negated so that dragging left moves the content left, the way a touch
					// scroll does.
					Scroll = Scroll + new Vector2(-ScrollInertia.x, ScrollInertia.y);
					ScrollInertia = ScrollInertia * 0.9f;
				}

				GUILayout.BeginHorizontal();
				{
					// Present a button to repopulate the container contents
					if (GUILayout.Button(new GUIContent(Buttons.ToString())))
					{
						Clear();
						// Resetting Updated lets the next DrawWindow rebuild the hierarchy, so on
						// that list the Update button refreshes it.
						Updated = false;
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.EndVertical();
			}
		}

		#endregion
	}
}
