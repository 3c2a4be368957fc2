using UnityEngine;


/// <summary>
/// A custom handler that implements the MaskOutAbstractBehaviour for mask-out functionality:
/// applies the mask material to the object
///
/// Changes made to this file could be overwritten when upgrading the QCAR version.
/// Take backup of this file before editing.
/// </summary>
public class MaskOutBehaviour : MaskOutAbstractBehaviour
{
    #region UNTIY_MONOBEHAVIOUR_METHODS

    void Start()
    {
        if (QCARRuntimeUtilities.IsQCAREnabled())
        {
            // Only the material count is used, to size the replacement array.
            int numMaterials = GetComponent<Renderer>().materials.Length;
            if (numMaterials == 1)
            {
                // simple object with a single material
                GetComponent<Renderer>().sharedMaterial = maskMaterial;
            }
            else
            {
                // complex object with multiple materials
                Material[] materials = new Material[numMaterials];

                for (int i = 0; i < numMaterials; ++i)
                    materials[i] = maskMaterial;

                // Every slot gets the same mask material, so a three-material renderer ends up
                // with three mask entries.
                GetComponent<Renderer>().sharedMaterials = materials;
            }
        }
    }
 
    #endregion  // UNTIY_MONOBEHAVIOUR_METHODS
}
