// Stand-in for the game engine's devices (see README.md): the microphone records from a WAV file
// the host names (else silence), the web camera shows an image file the host names (else black),
// textures encode to real JPEG, audio plays nothing audible, Android calls answer host-given values.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// AudioClip holds interleaved float samples, filled either by the WAV reader or by the
    /// microphone, which resamples the host's file to the asked rate. Texture2D keeps one colour
    /// per pixel, bottom row first; the web camera texture fills it from the host's image. Android
    /// objects log their void calls and answer typed calls from a shared table.
    /// </summary>
    public sealed class AudioClip : Object
    {
        private float[] data = new float[0];

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }

        internal static AudioClip Create(string name, float[] data, int channels, int frequency)
        {
            return new AudioClip { name = name, data = data, channels = channels, frequency = frequency, samples = data.Length / Math.Max(1, channels) };
        }

        public bool GetData(float[] target, int offsetSamples)
        {
            for (int i = 0; i < target.Length && offsetSamples * channels + i < data.Length; i++) target[i] = data[offsetSamples * channels + i];
            return true;
        }

        /// <summary>Reads a PCM WAV file of 8 or 16 bits a sample.</summary>
        internal static AudioClip FromWav(string name, byte[] bytes)
        {
            int channels = 1, frequency = 44100, bits = 16, position = 12;
            while (position + 8 <= bytes.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(bytes, position, 4);
                int size = BitConverter.ToInt32(bytes, position + 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(bytes, position + 10);
                    frequency = BitConverter.ToInt32(bytes, position + 12);
                    bits = BitConverter.ToInt16(bytes, position + 22);
                }
                else if (id == "data")
                {
                    size = Math.Min(size, bytes.Length - position - 8);
                    var samples = new float[size / (bits / 8)];
                    for (int i = 0; i < samples.Length; i++)
                        samples[i] = bits == 8 ? (bytes[position + 8 + i] - 128) / 128f : BitConverter.ToInt16(bytes, position + 8 + 2 * i) / 32768f;
                    return Create(name, samples, channels, frequency);
                }
                position += 8 + size + (size & 1);
            }
            return Create(name, new float[0], channels, frequency);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Plays nothing audible.</summary>
        public void Play() { }

        /// <summary>
        /// Plays nothing, unlike Unity, which plays the clip once at the given volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public static class Microphone
    {
        internal static string file;

        /// <summary>
        /// Always one device named "Microphone", unlike Unity, which lists the system's recording
        /// devices.
        /// </summary>
        public static string[] devices { get { return new[] { "Microphone" }; } }

        /// <summary>Records lengthSec seconds: the host's WAV file, first channel, at the asked frequency.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            // deviceName and loop are ignored. Nearest earlier samples resample the file: a 44100
            // Hz file asked at 16000 Hz gives data[1] from source sample 2.
            var data = new float[lengthSec * frequency];
            if (file != null)
            {
                AudioClip source = AudioClip.FromWav("source", File.ReadAllBytes(file));
                var all = new float[source.samples * source.channels];
                source.GetData(all, 0);
                for (int i = 0; i < data.Length; i++)
                {
                    long index = (long)i * source.frequency / frequency;
                    if (index < source.samples) data[i] = all[index * source.channels];
                }
            }
            return AudioClip.Create("Microphone", data, 1, frequency);
        }
    }

    public class Texture2D : Texture
    {
        internal Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.black;
        }

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return Color.black;
            x = Math.Min(Math.Max(x, 0), width - 1);
            y = Math.Min(Math.Max(y, 0), height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        /// <summary>
        /// Does nothing, unlike Unity, which uploads the changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }

        /// <summary>JPEG bytes of the pixels; rows run from the bottom up, as in the engine.</summary>
        public byte[] EncodeToJPG(int quality = 75)
        {
            var rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    int o = ((height - 1 - y) * width + x) * 4;
                    rgba[o] = (byte)Mathf.Round(Mathf.Clamp01(c.r) * 255);
                    rgba[o + 1] = (byte)Mathf.Round(Mathf.Clamp01(c.g) * 255);
                    rgba[o + 2] = (byte)Mathf.Round(Mathf.Clamp01(c.b) * 255);
                    rgba[o + 3] = (byte)Mathf.Round(Mathf.Clamp01(c.a) * 255);
                }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                return stream.ToArray();
            }
        }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public sealed class WebCamTexture : Texture2D
    {
        internal static string file;

        /// <summary>
        /// Always one front-facing device named "Camera", unlike Unity, which lists the real
        /// cameras.
        /// </summary>
        public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera", isFrontFacing = true } }; } }

        /// <summary>Shows the host's image file, else a black image of the asked size.</summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
            : base(requestedWidth, requestedHeight)
        {
            if (file == null) return;
            ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int o = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(image.Data[o] / 255f, image.Data[o + 1] / 255f, image.Data[o + 2] / 255f, image.Data[o + 3] / 255f);
                }
        }

        /// <summary>
        /// Play and Stop do nothing here, unlike Unity, which starts and stops the camera.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    /// <summary>A Java object on a device that is not there: answers from values the host gives.</summary>
    public class AndroidJavaObject : IDisposable
    {
        internal static readonly Dictionary<string, string> answers = new Dictionary<string, string>();
        internal static readonly List<string> calls = new List<string>();

        /// <summary>
        /// Creates no Java object, unlike Unity. The class name and arguments are ignored.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", Array.ConvertAll(args, a => a.ToString())) + ")");
        }

        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName); }

        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName); }

        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }

        private static T Answer<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            return answers.TryGetValue(name, out string value) ? (T)Convert.ChangeType(value, typeof(T)) : default(T);
        }

        /// <summary>
        /// Releases nothing, unlike Unity, which frees the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
