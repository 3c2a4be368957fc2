// Stand-in for the game engine's rendering types (see README.md): renderers, materials, meshes,
// textures, text meshes, lights and animations hold their values; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point, Area }

    public enum LightShadows { None, Hard, Soft }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum TextAlignment { Left, Center, Right }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class RenderSettings
    {
        public static Color ambientLight = Color.black;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Font : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Color color = Color.white;

        public Material(string name = "Default-Diffuse") { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var pair in source.textures) textures[pair.Key] = pair.Value;
            foreach (var pair in source.offsets) offsets[pair.Key] = pair.Value;
            foreach (var pair in source.scales) scales[pair.Key] = pair.Value;
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                var b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices) b.Encapsulate(v);
                return b;
            }
        }

        /// <summary>One normal a vertex, the mean of its triangles' normals.</summary>
        public void RecalculateNormals()
        {
            normals = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 n = Vector3.Cross(vertices[triangles[i + 1]] - vertices[triangles[i]], vertices[triangles[i + 2]] - vertices[triangles[i]]);
                for (int k = 0; k < 3; k++) normals[triangles[i + k]] += n;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
        }

        internal static Mesh Cube()
        {
            var mesh = new Mesh { name = "Cube" };
            mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)).ToArray();
            mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            return mesh;
        }

        internal static Mesh Sphere()
        {
            var mesh = new Mesh { name = "Sphere" };
            const int rings = 8, segments = 12;
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            for (int r = 0; r <= rings; r++)
                for (int s = 0; s <= segments; s++)
                {
                    float theta = Mathf.PI * r / rings, phi = 2 * Mathf.PI * s / segments;
                    vertices.Add(0.5f * new Vector3(Mathf.Sin(theta) * Mathf.Cos(phi), Mathf.Cos(theta), Mathf.Sin(theta) * Mathf.Sin(phi)));
                }
            for (int r = 0; r < rings; r++)
                for (int s = 0; s < segments; s++)
                {
                    int a = r * (segments + 1) + s, b = a + segments + 1;
                    triangles.AddRange(new[] { a, a + 1, b, a + 1, b + 1, b });
                }
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            return mesh;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Unlike Unity, whose mesh getter gives each filter its own copy of the shared mesh on
        /// first read, this stub reads and writes the shared mesh itself, so edits through mesh
        /// reach every filter that holds it.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        private Material instance;

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null) return null;
                if (instance == null || instance != sharedMaterial)
                    sharedMaterial = instance = new Material(sharedMaterial) { name = sharedMaterial.name.Replace(" (Instance)", "") + " (Instance)" };
                return instance;
            }
            set { sharedMaterial = instance = value; }
        }

        /// <summary>
        /// A renderer here holds one material: the getter returns an array of one, and a set keeps
        /// only the first element, where Unity keeps the whole array.
        /// </summary>
        public Material[] materials { get { return sharedMaterial == null ? new Material[0] : new[] { material }; } set { material = value[0]; } }

        public Material[] sharedMaterials { get { return new[] { sharedMaterial }; } set { sharedMaterial = value[0]; } }

        /// <summary>The world-space box of the drawn mesh.</summary>
        public virtual Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
                return WorldBounds(local);
            }
        }

        internal Bounds WorldBounds(Bounds local)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            var world = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                world.Encapsulate(m.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) * 2 - 1, ((i >> 1) & 1) * 2 - 1, ((i >> 2) & 1) * 2 - 1))));
            return world;
        }
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>A text mesh's box grows with its longest line.</summary>
        public override Bounds bounds
        {
            get
            {
                TextMesh text = GetComponent<TextMesh>();
                if (text == null) return base.bounds;
                string[] lines = (text.text ?? "").Split('\n');
                // The box is estimated from character counts (each character 0.6 of a line's
                // height) and is always centred on the origin, whatever the anchor; Unity measures
                // the font's glyphs and places the box by the anchor.
                float size = text.characterSize * 0.1f * (text.fontSize == 0 ? 13 : text.fontSize) / 13f;
                return WorldBounds(new Bounds(Vector3.zero, new Vector3(lines.Max(l => l.Length) * size * 0.6f, lines.Length * size, 0)));
            }
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public float characterSize = 1f;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public Color color = Color.white;
    }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float spotAngle = 30f;
        public float intensity = 1f;
        public Color color = Color.white;
        public LightShadows shadows;
        public float shadowBias = 0.05f;
    }

    public sealed class AnimationClip : Object
    {
        public float length;
    }

    public sealed class AnimationState
    {
        public AnimationClip clip;
        public string name { get { return clip.name; } }
        public float length { get { return clip.length; } }
    }

    /// <summary>Plays its clips by name; a clip counts as playing until its length has passed.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        internal readonly List<AnimationState> states = new List<AnimationState>();
        private readonly Queue<AnimationClip> queued = new Queue<AnimationClip>();
        private AnimationClip playing;
        private float endTime;

        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            states.Add(new AnimationState { clip = clip });
        }

        public AnimationClip GetClip(string name) { return states.Select(s => s.clip).FirstOrDefault(c => c.name == name); }

        public bool isPlaying { get { Advance(); return playing != null; } }

        public bool Play() { return states.Count > 0 && Play(states[0].clip.name); }

        public bool Play(string animation)
        {
            AnimationClip clip = GetClip(animation);
            if (clip == null) return false;
            queued.Clear();
            playing = clip;
            endTime = Time.time + clip.length;
            return true;
        }

        public void PlayQueued(string animation)
        {
            AnimationClip clip = GetClip(animation);
            if (clip == null) return;
            if (isPlaying) queued.Enqueue(clip);
            else Play(animation);
        }

        public void Stop() { playing = null; queued.Clear(); }

        private void Advance()
        {
            while (playing != null && Time.time >= endTime)
            {
                playing = queued.Count > 0 ? queued.Dequeue() : null;
                if (playing != null) endTime += playing.length;
            }
        }

        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
    }

    public sealed class Animator : Behaviour { }

    public sealed class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }
}
