/*
 * Empty subclass of SetBGCameraLayerAbstractBehaviour that requires a Camera on its object.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SetBGCameraLayerBehaviour : SetBGCameraLayerAbstractBehaviour
{
}
