// Stand-in for the AR tracking SDK's ARCamera prefab (see README.md): a camera object with the SDK's
// behaviours, which the host registers under "Prefabs/ARCamera".
using UnityEngine;

public static class ARCameraPrefab
{
    public static GameObject Create()
    {
        GameObject prefab = EngineHost.CreateAsset("ARCamera");
        prefab.AddComponent<QCARBehaviour>();
        prefab.AddComponent<DataSetLoadBehaviour>();
        prefab.AddComponent<ComponentFactoryStarterBehaviour>();
        prefab.AddComponent<KeepAliveBehaviour>();
        return prefab;
    }
}
