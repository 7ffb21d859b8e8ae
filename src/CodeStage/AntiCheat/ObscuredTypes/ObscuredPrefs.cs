/*
 * Keeps ints in PlayerPrefs scrambled. The PlayerPrefs key is the given key XORed with a static
 * key and written as Base64; the value is its decimal text XORed with the given key, also as
 * Base64, so neither the name nor the number can be read or copied to another key as it stands.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		private static string Key = "e806f6";

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(Scramble(key, Key));
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetString(Scramble(key, Key), Scramble(value.ToString(CultureInfo.InvariantCulture), key));
		}

		/// <summary>
		/// The stored int; defaultValue when there is none or the stored text is not one.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0)
		{
			string stored = PlayerPrefs.GetString(Scramble(key, Key), null);
			int value;
			if (stored == null || !int.TryParse(Unscramble(stored, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				return defaultValue;
			return value;
		}

		static string Scramble(string text, string key)
		{
			return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text), key));
		}

		static string Unscramble(string stored, string key)
		{
			try
			{
				return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(stored), key));
			}
			catch (FormatException)
			{
				return string.Empty;
			}
		}

		static byte[] Xor(byte[] bytes, string key)
		{
			byte[] k = Encoding.UTF8.GetBytes(key);
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] ^= k[i % k.Length];
			return bytes;
		}
	}
}
