using UnityEngine;
using TORRALIN.Data;
using Material = UnityEngine.Material;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
    /*
 		Requirements: 	Scale factor to match distance from player and size, to make readability independet of distance.
	*/
    public class ValueSelector : Keyboard	
    {
        private Key SelectedKey = null;

        private Material SelectedMaterial;
        private Material UnselectedMaterial;

        private void Start()
        {
            // Initialize Keyboard Fields
            Initialize ();

            WidgetBehaviour widgetBehaviour = this.GetComponent<WidgetBehaviour>();
            // Replaces the target node set in Initialize with the widget's "Value" resource.
            this.TextNode = Manager.GetResource(widgetBehaviour.WidgetNode, "Value");

            // Load Resources
            SelectedMaterial = Resources.Load<Material>(@"Themes/Futuristic/Materials/KeySelected");
            UnselectedMaterial = Resources.Load<Material>(@"Themes/Futuristic/Materials/KeyUnselected");

            // Update Materials!
            UpdateKeyMaterials();
        }

        private void UpdateKeyMaterials()
        {
            // Update The Materials Of Each Key
            foreach (Key key in Keys)
                key.renderer.material = UnselectedMaterial;

            if (this.SelectedKey != null)
                this.SelectedKey.renderer.material = SelectedMaterial;

            Element.UpdateMaterials(this.gameObject);
        }

        // Key Press
        public override void KeyPressed(Key key)
        {
            // Update The Material...
            this.SelectedKey = key;

            // Update Value Node
            TextNode.Update(key.name.Substring(key.name.Length - 1));

            // Delay For Animation!
            if (key.animation != null && key.animation.GetClip("HideKey") != null)
                Manager.Invoke(key.animation.GetClip("HideKey").length, UpdateKeyMaterials);
        }
    }
}
