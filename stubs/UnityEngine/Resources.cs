// Stand-in for the game engine's Resources and TextAsset (see README.md): loads by path from the
// Resources/ folder: text files, blank placeholders for .prefab, .mat, .wav and images, and the
// prefabs the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static string folder;

        /// <summary>The Resources/ folder: set by the host, else the nearest one above the program.</summary>
        internal static string Folder
        {
            get
            {
                if (folder != null) return folder;
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "Resources"))) return folder = Path.Combine(dir.FullName, "Resources");
                return folder = Path.GetFullPath("Resources");
            }
            set { folder = value; loaded.Clear(); }
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            if (!registered.TryGetValue(path, out Object asset) && !loaded.TryGetValue(path, out asset))
            {
                string full = Path.Combine(Folder, path);
                string dir = Path.GetDirectoryName(full);
                string file = Directory.Exists(dir)
                    ? Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) && !f.EndsWith(".meta"))
                    : null;
                if (file == null) return null;
                asset = LoadFile(file, Path.GetFileName(full));
                loaded[path] = asset;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object LoadFile(string file, string name)
        {
            // The extension alone decides what comes back: prefabs become a cube, materials a
            // default one with the file's name and images a blank 2x2 texture; Unity loads the
            // file's actual contents.
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab":
                    return Placeholder(name);
                case ".mat":
                    return new Material(name);
                case ".wav":
                    return AudioClip.FromWav(name, File.ReadAllBytes(file));
                case ".png":
                case ".jpg":
                case ".jpeg":
                    return new Texture2D(2, 2) { name = name };
                default:
                    return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
        }

        /// <summary>A blank prefab: a unit cube with a renderer, a box collider and an Animation with no clips.</summary>
        private static GameObject Placeholder(string name)
        {
            var prefab = new GameObject(name) { isAsset = true };
            prefab.AddComponent<MeshFilter>().mesh = Mesh.Cube();
            prefab.AddComponent<MeshRenderer>();
            prefab.AddComponent<BoxCollider>();
            prefab.AddComponent<Animation>();
            return prefab;
        }
    }
}
