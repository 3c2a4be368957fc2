// Stand-in for the AR tracking SDK's abstract behaviours (see README.md): the bases the project's
// concrete behaviours derive from, with only the members the project or this stand-in uses.
using UnityEngine;

public abstract class BGRenderingAbstractBehaviour : MonoBehaviour { }
public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }
public abstract class KeepAliveAbstractBehaviour : MonoBehaviour { }
public abstract class SetBGCameraLayerAbstractBehaviour : MonoBehaviour { }
public abstract class SmartTerrainAbstractBehaviour : MonoBehaviour { }
public abstract class TextRecoAbstractBehaviour : MonoBehaviour { }
public abstract class TurnOffAbstractBehaviour : MonoBehaviour { }
public abstract class UserDefinedTargetBuildingAbstractBehaviour : MonoBehaviour { }
public abstract class WebCamAbstractBehaviour : MonoBehaviour { }

public abstract class MaskOutAbstractBehaviour : MonoBehaviour
{
    public Material maskMaterial;
}

/// <summary>The SDK's wireframe drawing of a target: here only its enabled flag.</summary>
public class WireframeBehaviour : MonoBehaviour { }

/// <summary>The SDK's hook into the Android player; nothing to do off the device.</summary>
public class AndroidUnityPlayer { }

public abstract class QCARAbstractBehaviour : MonoBehaviour
{
    protected AndroidUnityPlayer mAndroidUnityPlayer;
}

public static class QCARRuntimeUtilities
{
    /// <summary>The tracker stand-in is always running.</summary>
    public static bool IsQCAREnabled() { return true; }
}

public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
public abstract class ImageTargetAbstractBehaviour : TrackableBehaviour { }
public abstract class MarkerAbstractBehaviour : TrackableBehaviour { }
public abstract class MultiTargetAbstractBehaviour : TrackableBehaviour { }
public abstract class PropAbstractBehaviour : TrackableBehaviour { }
public abstract class SurfaceAbstractBehaviour : TrackableBehaviour { }
public abstract class VirtualButtonAbstractBehaviour : MonoBehaviour { }
public abstract class WordAbstractBehaviour : TrackableBehaviour { }
