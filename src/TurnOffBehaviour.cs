using UnityEngine;

/// <summary>
/// A custom handler that implements the TurnOffAbstractBehaviour for turn-off functionality:
///  renders coloured polygons and MeshRenderers in a 'turned-off' state
///
/// Changes made to this file could be overwritten when upgrading the QCAR version.
/// Take backup of this file before editing.
/// </summary>
public class TurnOffBehaviour : TurnOffAbstractBehaviour
{
    #region UNTIY_MONOBEHAVIOUR_METHODS

    /// <summary>
    /// Runs in Awake, so the editor-only mesh is destroyed before the first rendered frame.
    /// Removing both components leaves just the transform.
    /// </summary>
    void Awake()
    {
        // Remove any renderer (apart from the axis Gizmo):
        if (QCARRuntimeUtilities.IsQCAREnabled())
        {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            Destroy(meshRenderer);

            MeshFilter meshFilter = GetComponent<MeshFilter>();
            Destroy(meshFilter);
        }
    }

    #endregion // UNTIY_MONOBEHAVIOUR_METHODS
}
