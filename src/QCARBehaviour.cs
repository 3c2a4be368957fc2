/*
 * Requires a Camera and sets the inherited mAndroidUnityPlayer in its constructor.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class QCARBehaviour : QCARAbstractBehaviour
{
    QCARBehaviour()
    {
      mAndroidUnityPlayer = new AndroidUnityPlayer();
    }
}
