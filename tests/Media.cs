using System;
using System.IO;
using StbImageWriteSharp;

namespace TORRALIN.Tests
{
    /// <summary>Device files for the scene: a camera image and a microphone recording.</summary>
    public static class Media
    {
        /// <summary>A PNG whose left half is red and right half blue.</summary>
        public static string CameraImage(int width, int height)
        {
            // Four bytes per pixel in RGBA order. Green is never written and stays 0 from the
            // allocation. For example, 512 x 512 gives 1,048,576 bytes.
            var rgba = new byte[width * height * 4];
            for (int i = 0; i < width * height; i++)
            {
                // The column is i % width. With an odd width the middle column falls on the blue
                // side: width 5 gives red at columns 0 and 1, blue at 2 to 4.
                bool left = i % width < width / 2;
                rgba[i * 4] = (byte)(left ? 255 : 0);
                rgba[i * 4 + 2] = (byte)(left ? 0 : 255);
                rgba[i * 4 + 3] = 255;
            }
            string file = Path.Combine(Path.GetTempPath(), "torralin-camera-" + Guid.NewGuid().ToString("N") + ".png");
            using (var stream = File.Create(file))
                new ImageWriter().WritePng(rgba, width, height, ColorComponents.RedGreenBlueAlpha, stream);
            return file;
        }

        /// <summary>A mono 16-bit WAV of a 440 Hz tone at half scale.</summary>
        public static string Recording(int frequency, float seconds)
        {
            // The frequency argument serves as the sample rate, so 11025 Hz for 1 second gives
            // 11025 samples.
            int samples = (int)(frequency * seconds);
            string file = Path.Combine(Path.GetTempPath(), "torralin-mic-" + Guid.NewGuid().ToString("N") + ".wav");
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                // The RIFF size is 36 plus the data bytes, at two bytes per sample. For 11025
                // samples that is 36 + 22050 = 22086.
                writer.Write("RIFF".ToCharArray()); writer.Write(36 + samples * 2); writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(frequency); writer.Write(frequency * 2);
                writer.Write((short)2); writer.Write((short)16); writer.Write("data".ToCharArray()); writer.Write(samples * 2);
                // The tone is always 440 Hz, whatever the rate. An amplitude of 16384 is half the
                // 16-bit range.
                for (int i = 0; i < samples; i++) writer.Write((short)(16384 * Math.Sin(2 * Math.PI * 440 * i / frequency)));
            }
            return file;
        }
    }
}
