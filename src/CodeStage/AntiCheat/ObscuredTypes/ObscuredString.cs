/*
 * Keeps a string scrambled: each character is XORed with a character of a static key string, the
 * key repeating along the text. The scrambled text is kept in hiddenValue2 and, in hiddenValue,
 * the key that was in force when it was scrambled, so values made before SetNewCryptoKey still
 * read back right. A string converts to it implicitly; getting the string back takes an explicit
 * cast or ToString. Two values compare by the text they hold.
 */
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Internal representation of string type protected from memory cheating.
	/// Use it as regular string.
	/// </summary>
	public struct ObscuredString : IEquatable<ObscuredString>
	{
		#region encrypted representation
		/// <summary>
		/// Key that was in force when hiddenValue2 was scrambled; null for a value never set.
		/// </summary>
		private string hiddenValue;
		/// <summary>
		/// The text XORed with hiddenValue; null for a null string.
		/// </summary>
		private string hiddenValue2;
		#endregion

		#region encryption code
		/// <summary>
		/// Shared by every ObscuredString; each value records the one it was scrambled with.
		/// </summary>
		private static string Key = "4441";

		/// <summary>
		/// Changes key for new value assignments (doesn't touch older ones).
		/// </summary>
		public static void SetNewCryptoKey(string newKey)
		{
			Key = newKey;
		}

		/// <summary>
		/// Encrypts/decrypts passed value using internal key.
		/// </summary>
		public static string EncryptDecrypt(string value)
		{
			return EncryptDecrypt(value, string.Empty);
		}

		/// <summary>
		/// Encrypts/decrypts passed value using specific key; an empty key means the internal one.
		/// XOR is its own inverse, so the same call turns the result back into the value.
		/// </summary>
		public static string EncryptDecrypt(string value, string key)
		{
			if (value == null)
				return null;
			if (string.IsNullOrEmpty(key))
				key = Key;
			char[] result = new char[value.Length];
			for (int i = 0; i < value.Length; i++)
				result[i] = (char)(value[i] ^ key[i % key.Length]);
			return new string(result);
		}
		#endregion

		#region operators, overrides, inits
		private ObscuredString(string value) { hiddenValue = Key; hiddenValue2 = EncryptDecrypt(value, Key); }

		private string InternalEncryptDecrypt()
		{
			return EncryptDecrypt(hiddenValue2, hiddenValue);
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredString && Equals((ObscuredString)obj);
		}

		public bool Equals(ObscuredString other)
		{
			return InternalEncryptDecrypt() == other.InternalEncryptDecrypt();
		}

		public override int GetHashCode()
		{
			string value = InternalEncryptDecrypt();
			return value == null ? 0 : value.GetHashCode();
		}

		public override string ToString() { return InternalEncryptDecrypt(); }

		public static implicit operator ObscuredString(string value) { return new ObscuredString(value); }
		public static explicit operator string(ObscuredString value) { return value.InternalEncryptDecrypt(); }

		public static bool operator ==(ObscuredString a, ObscuredString b) { return a.Equals(b); }
		public static bool operator !=(ObscuredString a, ObscuredString b) { return !a.Equals(b); }
		#endregion
	}
}
