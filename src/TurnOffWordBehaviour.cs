using UnityEngine;


/// <summary>
/// A custom handler for turn-off functionality:
/// renders coloured polygons and MeshRenderers in a 'turned-off' state
///
/// Changes made to this file could be overwritten when upgrading the QCAR version.
/// Take backup of this file before editing.
/// </summary>
public class TurnOffWordBehaviour : MonoBehaviour
{
    #region UNTIY_MONOBEHAVIOUR_METHODS

    void Awake()
    {
        // Remove any renderer (apart from the axis Gizmo):
        if (QCARRuntimeUtilities.IsQCAREnabled())
        {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            Destroy(meshRenderer);
            
            // Only a child named exactly "Text" is destroyed. If there is none, the word object
            // keeps its children.
            Transform textChild = transform.FindChild("Text");
            if (textChild != null)
                Destroy(textChild.gameObject);
        }
    }

    #endregion // UNTIY_MONOBEHAVIOUR_METHODS
}
