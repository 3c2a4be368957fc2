using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using StbImageSharp;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;
using ServerStandIn = TORRALIN.ResultsServer.ResultsServer;

namespace TORRALIN.Tests
{
    /// <summary>Photo and recording captured, SUS score, results saved and uploaded.</summary>
    [Collection("Scene")]
    public class ResultsTests
    {
        [Fact]
        public void SavingWritesMediaFailsafeAndUploadsTheChangedValues()
        {
            string uploads = Directory.CreateTempSubdirectory("torralin-uploads").FullName;
            TcpListener server = ServerStandIn.Start(0, uploads);
            // This sets the variable for the whole process, so it stays in force for every later
            // save in the shared scene.
            System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
            EngineHost.CameraImageFile = Media.CameraImage(512, 512);
            EngineHost.MicrophoneFile = Media.Recording(11025, 1);

            // The photo widget's camera image, as its prefab would hold it.
            SceneFixture.GoTo("UseCase1Instructions");
            GameObject camera = GameObject.CreatePrimitive(PrimitiveType.Quad);
            camera.transform.parent = GameObject.Find("Photo").transform;
            camera.AddComponent<CameraImage>();
            SceneFixture.GoTo("UseCase1Execution");
            // The AR camera object is off during execution and back on in the user metrics
            // section, where the captured image is checked.
            Assert.False(AugmentedReality.CameraObject.activeSelf);
            SceneFixture.GoTo("UseCase1UserMetrics");
            Assert.True(AugmentedReality.CameraObject.activeSelf);
            // The 512 by 512 source image ends up 256 wide, and its left side reads blue and its
            // right side red at row 10.
            Assert.Equal(256, CameraImage.FinalImage.width);
            Assert.Equal(1f, CameraImage.FinalImage.GetPixel(200, 10).r);
            Assert.Equal(1f, CameraImage.FinalImage.GetPixel(20, 10).b);

            InputManager.RecordSound("Salute", 2);
            // Odd items answered 5 and even items answered 1 are the best answers: each odd item
            // scores 5-1=4 and each even item scores 5-1=4. That gives 10×4=40, and 40×2.5=100 on
            // the standard SUS scale checked below.
            for (int i = 1; i <= 10; i++)
                SceneFixture.Resource("SystemUsabilityScale.SUSPoint" + i.ToString("00") + "Value").Value = i % 2 == 1 ? "5" : "1";

            SceneFixture.GoTo("ThanksSection");
            Player.Player.Execute("tap SaveResults");

            Assert.Equal("True", SceneFixture.Resource("ResultDataSaved").Value);
            Assert.Equal("100", SceneFixture.Resource("SystemUsabilityScale.SUSTotalScore").Value);
            string data = EngineHost.PersistentDataPath;
            ImageResult photo = ImageResult.FromMemory(File.ReadAllBytes(Directory.GetFiles(data, "*.jpg").Single()));
            Assert.Equal(256, photo.Width);
            Assert.Equal(256, photo.Height);
            foreach (int x in new[] { 20, 230 })
            {
                // JPEG rows run from the top, the texture's from the bottom.
                UnityEngine.Color captured = CameraImage.FinalImage.GetPixel(x, 255 - 100);
                // Each pixel takes three bytes, so row 100, column x starts at (100*256+x)*3. The
                // tolerance of ±40 covers JPEG loss.
                Assert.InRange(photo.Data[(100 * 256 + x) * 3] - captured.r * 255, -40, 40);
                Assert.InRange(photo.Data[(100 * 256 + x) * 3 + 2] - captured.b * 255, -40, 40);
            }
            byte[] wav = File.ReadAllBytes(Directory.GetFiles(data, "*.wav").Single());
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
            // Offset 24 of a canonical WAV header holds the sample rate, and offset 40 holds the
            // data size. Two seconds at 11025 samples per second and 2 bytes per sample gives
            // 44100 bytes, plus the 44-byte header.
            Assert.Equal(11025, BitConverter.ToInt32(wav, 24));
            Assert.Equal(2 * 11025 * 2, BitConverter.ToInt32(wav, 40));
            Assert.Equal(44 + 2 * 11025 * 2, wav.Length);
            // Sample 6 sits at byte 44+2*6 and should be near a 440 Hz sine of amplitude 16384,
            // within ±3.
            Assert.InRange(BitConverter.ToInt16(wav, 44 + 2 * 6) - 16384 * Math.Sin(2 * Math.PI * 440 * 6 / 11025), -3, 3);

            var failsafe = new XmlDocument();
            failsafe.Load(Directory.GetFiles(data, "*.xml").Single());
            // The failsafe file holds the full document, including the Name widget's label. The
            // upload leaves out the unchanged Name resource but carries the SUS answers and the
            // encoded photo and sound.
            Assert.Equal("Name", failsafe.SelectSingleNode("//resource[@id='Name']/text[@id='Label']").InnerText);
            Assert.Equal("100", failsafe.SelectSingleNode("//text[@id='SUSTotalScore']").InnerText);
            var uploaded = new XmlDocument();
            uploaded.Load(Directory.GetFiles(uploads).Single());
            Assert.Null(uploaded.SelectSingleNode("//resource[@id='Name']"));
            Assert.Equal("5", uploaded.SelectSingleNode("//text[@id='SUSPoint01Value']").InnerText);
            Assert.False(string.IsNullOrEmpty(uploaded.SelectSingleNode("//text[@id='PhotoData']").InnerText));
            Assert.False(string.IsNullOrEmpty(uploaded.SelectSingleNode("//text[@id='SaluteData']").InnerText));

            // With the server gone the failsafe file is still written and the failure is logged.
            server.Stop();
            // Clearing the folder lets the Single check below count only the file from the second
            // save.
            foreach (string file in Directory.GetFiles(data)) File.Delete(file);
            TextWriter output = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            // The finally block puts the console writer back even if Execute throws, so later
            // tests write to the real output.
            try { Player.Player.Execute("tap SaveResults"); }
            finally { Console.SetOut(output); }
            Assert.Single(Directory.GetFiles(data, "*.xml"));
            Assert.Contains("Exception: WebException", log.ToString());
            // The logged exception opens the debug console, as an error does; one Escape closes it.
            Assert.True(DebugConsole.IsActivated());
            // The key press needs one frame to be handled before the console reads as closed.
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Frame();
            Assert.False(DebugConsole.IsActivated());
        }
    }
}
