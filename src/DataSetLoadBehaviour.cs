using UnityEngine;

/// <summary>
/// Custom implementation of the DataSetLoadAbstractBehaviour
/// </summary>
public class DataSetLoadBehaviour : DataSetLoadAbstractBehaviour
{
    #region PROTECTED_METHODS

    /// <summary>
    /// Add platform-specific data set search paths.
    /// </summary>
    public override void AddOSSpecificExternalDatasetSearchDirs()
    {
        //If we're serving Android, get the path to the directory where the
        //app can let users store custom files
        if (Application.platform == RuntimePlatform.Android)
        {
            //Create a class of environment to get the jvm filepath
            AndroidJavaClass environment =
                new AndroidJavaClass("android.os.Environment");

            //Call the functions to get the external storage directory
            AndroidJavaObject fileObject =
                environment.CallStatic<AndroidJavaObject>
                ("getExternalStorageDirectory");

            //Convert the jvm object to a string type
            string absoluteDir =
                fileObject.Call<string>("getAbsolutePath");

            ////Get the current unity player context
            AndroidJavaClass player =
                new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            // The package name from the current activity makes both search directories per app,
            // e.g. "<storage>/Android/data/<package>/files/" and its "QCAR/" subfolder. On any
            // other platform this method adds no directories.
            AndroidJavaObject actvity = player.GetStatic<AndroidJavaObject>
                ("currentActivity");

            //Convert the current jvm activity to a string for the filepath
            string packageName = actvity.Call<string>("getPackageName");

            //include the application package so that each app on the device
            //has its own path
            AddExternalDatasetSearchDir(absoluteDir + "/Android/data/"
                                        + packageName + "/files/");

            //Also include the QCAR data set location
            AddExternalDatasetSearchDir(absoluteDir + "/Android/data/"
                                        + packageName + "/files/QCAR/");
        }
    }

    #endregion // PROTECTED_METHODS
}
