/*
 * Builds the scene from a document and offers static services to the rest of the program. Awake
 * admits one instance, clears every other active object, hooks node creation to Element.Create and
 * deserializes the root document; LateUpdate then repeats root model updates until the root
 * reports done. The static helpers cover prefab instantiation, text asset loading, widget-scoped
 * text lookup, delayed calls run as coroutines on the singleton, and saving experiment results
 * locally and to a server.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using TORRALIN.Data;
using TORRALIN.Model;

namespace TORRALIN.Unity {
    public class Manager : MonoBehaviour {
        public string RootDocumentPath;
        public static Document RootDocument { get; private set; }
        public static Manager Instance { get; private set; }

        /// <summary>
        /// A second instance throws, so Instance stays the first Manager awakened.
        /// </summary>
        private void Awake () {
            if (Instance != null)
                throw new Exception("Only one TORRALIN Manager instance allowed.");

            Instance = this;
            // Every other active object that is found is destroyed at once, including any children
            // of this one.
            GameObject[] gameObjects = GameObject.FindObjectsOfType<GameObject>();
            foreach (GameObject gameObject in gameObjects) {
                if (gameObject != this.gameObject)
                    DestroyImmediate(gameObject);
            }
            // Subscribed before Deserialize, so nodes created while the document is read already
            // reach the handler.
            Node.Created += Element.Create;
            
            RootDocument = new Document(RootDocumentPath, new Root());
            RootDocument.Deserialize();
        }

        private void LateUpdate () {
            // Repeats Root.Update within the same frame until the root reports Updated, so the
            // model is settled before the frame is rendered.
            while (!Root.Instance.Updated)
                Root.Instance.Update();
        }

        private void HideNavigationBar() {
        }

        public static void HideNavigationBarRunable() {
            // Android only: walks from the UnityPlayer activity to its window's decor view, and
            // each using block disposes its Java proxy.
            using (AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject UnityPlayerActivity = UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity")) {
                    using (AndroidJavaObject UnityWindow = UnityPlayerActivity.Call<AndroidJavaObject>("getWindow")) {
                        using (AndroidJavaObject UnityView = UnityWindow.Call<AndroidJavaObject>("getDecorView")) {
                            //Setting SYSTEM_UI_FLAG_FULLSCREEN - 0x00000004
                            //Setting SYSTEM_UI_FLAG_HIDE_NAVIGATION - 0x00000002
                            //Setting SYSTEM_UI_FLAG_IMMERSIVE_STICKY: hide navigation bars - 0x00001000
                            int SYSTEM_UI_FLAG_FULLSCREEN = 0x00000004;
                            int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 0x00000002;
                            int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 0x00001000;

                            // The three flags combine to 0x1006.
                            UnityView.Call("setSystemUiVisibility", 
                                SYSTEM_UI_FLAG_FULLSCREEN | SYSTEM_UI_FLAG_HIDE_NAVIGATION | SYSTEM_UI_FLAG_IMMERSIVE_STICKY
                            );
                        }
                    }
                }
            }
        }

        public static GameObject Instantiate (string path, string name, GameObject parent) {
            GameObject instantiation;
            // Falls back to an empty GameObject when path is null or no prefab exists there; the
            // prefab is loaded once for the test and again for instantiation.
            if (path == null || Resources.Load<GameObject>(path) == null)
                instantiation = new GameObject();
            else
                instantiation = (GameObject)Instantiate(Resources.Load<GameObject>(path));
            if (name != null)
                instantiation.name = name;
            if (parent != null) {
                // Setting transform.parent keeps the world pose and rewrites the local values, so
                // saving and restoring them makes the prefab's local pose apply relative to the
                // new parent.
                Vector3 localPosition = instantiation.transform.localPosition;
                Quaternion localRotation = instantiation.transform.localRotation;
                Vector3 localScale = instantiation.transform.localScale;
                instantiation.transform.parent = parent.transform;
                instantiation.transform.localPosition = localPosition;
                instantiation.transform.localRotation = localRotation;
                instantiation.transform.localScale = localScale;
            }
            return instantiation;
        }

        public static string LoadString (string path) {
            TextAsset textAsset = (TextAsset)Resources.Load(path);
            // The path is relative to a Resources folder and has no extension, and a missing asset
            // becomes an IOException instead of a null return.
            if (textAsset == null)
                throw new IOException("File not found: " + path);
            return textAsset.text;
        }

        public static Text GetResource (Widget widget, string name) {
            string resourcePath = "";
            Resource resource = null;
            if (widget != null) {
                // Walks from the widget outward, prepending each non-empty Resource: widget "b"
                // inside ancestor "a" gives "resource.b", then "resource.a.resource.b", which is
                // looked up on the widget's Platform.
                for (Widget current = widget; current != null; current = current.Ancestor<Widget>()) {
                    if (!current.Resource.IsEmpty) {
                        if (resourcePath.Length != 0)
                            resourcePath = "." + resourcePath;
                        resourcePath = "resource." + (string)current.Resource + resourcePath;
                    }
                }
                resource = (Resource)widget.Ancestor<Platform>()[resourcePath];
            } else {
                // Without a widget, the first dot segment names a sub-resource of the first
                // platform's first resource and the last segment is the text name, so "A.B" looks
                // for text "B" in "A"; a name with no non-dot character leaves the split empty.
                string[] splitName = name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                name = splitName[splitName.Length - 1];
                resource = Root.Instance.Platforms[0].Resources[0].Resources[splitName[0]];
            }
            // When no resource matched, the first resource of the first platform is searched
            // instead.
            if (resource == null)
                resource = Root.Instance.Platforms[0].Resources[0];
            // Lookup order is the plain name, then the widget name plus name, then the widget name
            // alone; the result is null if none of them match.
            if (resource.Texts.Contains(name))
                return resource.Texts[name];
            else if (widget != null && resource.Texts.Contains(widget.Name + name))
                return resource.Texts[widget.Name + name];
            else if (widget != null && resource.Texts.Contains(widget.Name))
                return resource.Texts[widget.Name];
            return null;
        }

        public delegate void DelayedFunction();
        /// <summary>
        /// Runs on the singleton, so Awake must have run first; the coroutine stops if the
        /// Manager's object is disabled or destroyed, and WaitForSeconds counts scaled time.
        /// </summary>
        public static void Invoke (float time, DelayedFunction delayedFunction) {
            Instance.StartCoroutine(Instance.InvokeAfterTime(time, delayedFunction));
        }

        IEnumerator InvokeAfterTime (float waitTime, DelayedFunction delayedFunction) {
            yield return new WaitForSeconds(waitTime);
            delayedFunction();
        }

        /// <summary>
        /// The photo and sound are stored as Base64 texts in the first resource before that
        /// resource is updated and serialized, first to a local XML file and then to the server.
        /// ResultDataSaved becomes True only after both Serialize calls return without throwing.
        /// The SUS score is only logged.
        /// </summary>
        public static void SaveResults () {
            String name = "TORRALINExperiments" + DateTime.Now.ToString("yy.MM.dd-HH.mm.ss");
            Debug.LogWarning("Saving results:");

            int SUSScore = MetricsManager.CalculateSUSScore();
            Debug.LogWarning("SUS Score: " + SUSScore);

            if (CameraImage.FinalImage != null) {
                byte[] bytes = CameraImage.FinalImage.EncodeToJPG();
                FileStream fileStream = File.Open(Application.persistentDataPath + "/" + name + ".jpg", FileMode.Create);
                BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                binaryWriter.Write(bytes);
                fileStream.Close();
                Manager.GetResource(null, "PhotoData").Update(Convert.ToBase64String(bytes));
                Debug.LogWarning("Camera texture saved as " + name + ".jpg");
            } else
                Debug.LogWarning("Camera texture was null");

            if (OutputManager.SoundExists("Salute")) {
                OutputManager.SaveSound("Salute", Application.persistentDataPath + "/" + name + ".wav");
                Manager.GetResource(null, "SaluteData").Update(Convert.ToBase64String(OutputManager.GetSoundData("Salute")));
                Debug.LogWarning("Microphone sound saved as " + name + ".wav");
            } else
                Debug.LogWarning("Microphone sound was null");

            Resource resource = Root.Instance.Platforms[0].Resources[0];
            resource.Update(false);
            Document failsafeDocument = new Document(Application.persistentDataPath + "/" + name + ".xml", resource);
            failsafeDocument.Serialize(1);
            Debug.LogWarning("Failsafe Document saved as " + failsafeDocument.FilePath);

            Document document = new Document("http://www.results-server.example/experiments.php", resource);
            document.Serialize(2);
            Debug.LogWarning("Results uploaded to the server");

            Manager.GetResource(null, "ResultDataSaved").Update("True");

        }

        public static void QuitApplication () {
            Debug.LogWarning("QUIT");
            Application.Quit();
        }

        public static bool OnUnityEditor () {
            return Application.isEditor;
        }
    }
}
