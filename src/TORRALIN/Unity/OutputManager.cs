/*
 * Keeps a static, name-keyed cache of audio clips and plays them through one shared "Speaker"
 * object. Clips come from AddSound or are loaded on demand from the theme's sound folder.
 * GetSoundData converts a cached clip to 16-bit PCM bytes, and SaveSound wraps those bytes in a
 * WAV header and writes them to a file. Only cached names can be exported.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
	public class OutputManager : MonoBehaviour
	{
		private static string SoundsResourcePath = "Themes/Futuristic/Sounds/";
		private static GameObject Speaker;
		private static Dictionary<string, AudioClip> Sounds = new Dictionary<string, AudioClip>();

		/// <summary>
		/// Replaces any clip already cached under the same name.
		/// </summary>
		public static void AddSound(string soundName, AudioClip soundData)
		{
			if (Sounds.ContainsKey(soundName))
				Sounds[soundName] = soundData;
			else
				Sounds.Add(soundName, soundData);
		}

		public static void PlaySound(string soundName, Vector3 position = new Vector3(), float volume = 1.0f)
		{
			if (soundName == null || soundName.Length == 0) return;
			if (Sounds == null) Sounds = new Dictionary<string, AudioClip>();

			// A name that loads nothing returns silently and is not cached, so it is tried again
			// on the next call.
			if (!Sounds.ContainsKey(soundName))
			{
				AudioClip sound = (AudioClip)Resources.Load(SoundsResourcePath + soundName, typeof(AudioClip));
				if (sound == null)
				{
					return;
				}
				Sounds.Add(soundName, sound);
			}

			// The speaker is created lazily under the manager instance and then reused. One-shot
			// sounds therefore share one source, which is moved to each new position.
			if (Speaker == null)
			{
				Speaker = new GameObject("Speaker");
				Speaker.transform.parent = Manager.Instance.transform;
				Speaker.AddComponent<AudioSource>();
			}

			Speaker.transform.position = position;
			if (Sounds[soundName] == null)
			{
				return;
			}

			Speaker.audio.PlayOneShot(Sounds[soundName], volume);
		}

		public static bool SoundExists(string soundName)
		{
			return Sounds.ContainsKey(soundName);
		}

		public static byte[] GetSoundData(string soundName)
		{
			if (!Sounds.ContainsKey(soundName)) return null;

			AudioClip sound = Sounds[soundName];
			float[] floatData = new float[sound.samples * sound.channels];
			sound.GetData(floatData, 0);
			
			short[] shortData = new short[floatData.Length];
			byte[] byteData = new byte[floatData.Length * 2];
			int rescaleFactor = short.MaxValue;
			for (int i = 0; i < floatData.Length; i++)
			{
				// Interleaved samples in the range −1 to 1 are scaled to the short range, so 0.5
				// becomes 16383. Each sample is written as two bytes in BitConverter order.
				shortData[i] = (short)(floatData[i] * rescaleFactor);
				System.BitConverter.GetBytes(shortData[i]).CopyTo(byteData, i * 2);
			}

			return byteData;
		}

		public static void SaveSound(string soundName, string filePath)
		{
			if (!Sounds.ContainsKey(soundName)) return;

			AudioClip sound = Sounds[soundName];
			FileStream fs = new FileStream(filePath, FileMode.Create);

			// Zero padding first makes the file 44 bytes long, the length of the header, so the
			// RIFF size written next is only provisional.
			for (int i = 0; i < 44; i++) fs.WriteByte(0);
			fs.Seek(0, SeekOrigin.Begin);
			fs.Write(Encoding.UTF8.GetBytes("RIFF"), 0, 4);
			fs.Write(System.BitConverter.GetBytes(fs.Length - 8), 0, 4);
			fs.Write(Encoding.UTF8.GetBytes("WAVE"), 0, 4);
			fs.Write(Encoding.UTF8.GetBytes("fmt "), 0, 4);
			// This is the PCM fmt chunk: size 16, format 1, channel count, sample rate, byte rate
			// (rate × channels × 2), block align (channels × 2) and 16 bits per sample.
			fs.Write(System.BitConverter.GetBytes(16), 0, 4);
			fs.Write(System.BitConverter.GetBytes((ushort)1), 0, 2);
			fs.Write(System.BitConverter.GetBytes(sound.channels), 0, 2);
			fs.Write(System.BitConverter.GetBytes(sound.frequency), 0, 4);
			fs.Write(System.BitConverter.GetBytes(sound.frequency * sound.channels * 2), 0, 4);
			fs.Write(System.BitConverter.GetBytes((ushort)(sound.channels * 2)), 0, 2);
			fs.Write(System.BitConverter.GetBytes((ushort)16), 0, 2);
			fs.Write(Encoding.UTF8.GetBytes("data"), 0, 4);
			fs.Write(System.BitConverter.GetBytes(sound.samples * sound.channels * 2), 0, 4);
			
			byte[] byteData = GetSoundData(soundName);
			fs.Write(byteData, 0, byteData.Length);
			// Once the data is written, the RIFF size at offset 4 is rewritten as the file length
			// minus 8.
			fs.Seek(4, SeekOrigin.Begin);
			fs.Write(System.BitConverter.GetBytes((int)(fs.Length - 8)), 0, 4);
			fs.Close();
		}

		public static void Vibrate()
		{
			Handheld.Vibrate();
		}
	}
}
