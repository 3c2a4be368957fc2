using System;
using System.IO;
using System.Linq;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;

namespace TORRALIN.Tests
{
    /// <summary>Sounds played from the theme, PCM conversion, texture scrolling, delays and the immersive flags.</summary>
    [Collection("Scene")]
    public class OutputTests
    {
        [Fact]
        public void SoundsTexturesDelaysAndTheNavigationBar()
        {
            // A theme sound is loaded by name and played from the position given; a missing one is not kept.
            OutputManager.PlaySound("Click", new Vector3(1, 2, 3));
            OutputManager.PlaySound("NoSuchSound");
            Assert.True(OutputManager.SoundExists("Click"));
            Assert.False(OutputManager.SoundExists("NoSuchSound"));
            GameObject speaker = GameObject.Find("Speaker");
            Assert.Equal(new Vector3(1, 2, 3), speaker.transform.position);
            Assert.Same(Manager.Instance.transform, speaker.transform.parent);

            // Samples -1, 0.5, 0 and nearly 1 become little-endian 16-bit PCM.
            string file = Path.Combine(Path.GetTempPath(), "torralin-pcm-" + Guid.NewGuid().ToString("N") + ".wav");
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write("RIFF".ToCharArray()); writer.Write(36 + 8); writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(11025); writer.Write(11025 * 2);
                writer.Write((short)2); writer.Write((short)16); writer.Write("data".ToCharArray()); writer.Write(8);
                foreach (short sample in new short[] { -32768, 16384, 0, 32767 }) writer.Write(sample);
            }
            string microphone = EngineHost.MicrophoneFile;
            EngineHost.MicrophoneFile = file;
            InputManager.RecordSound("PcmTest", 1);
            EngineHost.MicrophoneFile = microphone;
            byte[] pcm = OutputManager.GetSoundData("PcmTest");
            Assert.Equal(11025 * 2, pcm.Length);
            Assert.Equal(new short[] { -32767, 16383, 0, 32766 }, new[] { 0, 2, 4, 6 }.Select(i => BitConverter.ToInt16(pcm, i)));
            Assert.Null(OutputManager.GetSoundData("NoSuchSound"));

            // A material scrolls by its speed each frame while its renderer is on.
            GameObject strip = new GameObject("ScrollingStrip");
            strip.AddComponent<MeshRenderer>();
            strip.AddComponent<MaterialAnimation>().Speed = new Vector2(3, -6);
            SceneFixture.Frames(3);
            Assert.True(new Vector2(0.3f, -0.6f) == strip.renderer.material.mainTextureOffset);
            strip.renderer.enabled = false;
            SceneFixture.Frames(3);
            Assert.True(new Vector2(0.3f, -0.6f) == strip.renderer.material.mainTextureOffset);
            UnityEngine.Object.Destroy(strip);

            // A delayed call runs once its time has passed, not before.
            int calls = 0;
            Manager.Invoke(0.5f, () => calls++);
            SceneFixture.Frames(14);
            Assert.Equal(0, calls);
            SceneFixture.Frames(2);
            Assert.Equal(1, calls);

            Manager.HideNavigationBarRunable();
            Assert.Equal("setSystemUiVisibility(4102)", EngineHost.AndroidCalls[EngineHost.AndroidCalls.Count - 1]);
        }
    }
}
