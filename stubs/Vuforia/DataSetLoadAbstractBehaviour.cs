// Stand-in for the AR tracking SDK's data set loading (see README.md): at start, reads each data
// set named in mDataSetsToLoad from <name>.xml and makes one trackable object per image target of
// an activated set through the component factory.
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public interface IBehaviourComponentFactory
{
    ImageTargetAbstractBehaviour AddImageTargetBehaviour(GameObject gameObject);
}

public static class BehaviourComponentFactory
{
    public static IBehaviourComponentFactory Instance { get; set; }
}

public class VuforiaBehaviourComponentFactory : IBehaviourComponentFactory
{
    public ImageTargetAbstractBehaviour AddImageTargetBehaviour(GameObject gameObject)
    {
        return gameObject.AddComponent<ImageTargetBehaviour>();
    }
}

public abstract class DataSetLoadAbstractBehaviour : MonoBehaviour
{
    public List<string> mDataSetsToLoad = new List<string>();
    public List<string> mDataSetsToActivate = new List<string>();
    private readonly List<string> mExternalDatasetSearchDirs = new List<string>();

    public virtual void AddOSSpecificExternalDatasetSearchDirs() { }

    public void AddExternalDatasetSearchDir(string searchDir)
    {
        mExternalDatasetSearchDirs.Add(searchDir);
    }

    private void Start()
    {
        AddOSSpecificExternalDatasetSearchDirs();
        foreach (string dataSetName in mDataSetsToLoad)
        {
            string path = FindDataSet(dataSetName);
            if (path == null)
            {
                Debug.LogError("Failed to load data set " + dataSetName);
                continue;
            }
            if (!mDataSetsToActivate.Contains(dataSetName))
                continue;
            var document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement target in document.GetElementsByTagName("ImageTarget"))
            {
                ImageTargetAbstractBehaviour trackable = BehaviourComponentFactory.Instance.AddImageTargetBehaviour(new GameObject());
                trackable.mTrackableName = target.GetAttribute("name");
            }
        }
    }

    private string FindDataSet(string dataSetName)
    {
        var dirs = new List<string>(mExternalDatasetSearchDirs);
        dirs.Add(Path.Combine(Application.streamingAssetsPath, "QCAR"));
        foreach (string dir in dirs)
            if (File.Exists(Path.Combine(dir, dataSetName + ".xml")))
                return Path.Combine(dir, dataSetName + ".xml");
        return null;
    }
}
