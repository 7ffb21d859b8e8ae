/*
 * Keeps an int scrambled by XOR with a static key, storing the scrambled number in hiddenValue2
 * and, in hiddenValue, the key that was in force when it was scrambled. Every read goes through
 * InternalEncryptDecrypt, which undoes the XOR with that recorded key: conversion to int,
 * ToString, GetHashCode, ++ and --. Because of this, values made before SetNewCryptoKey still read
 * back correctly. GetEncrypted moves a value onto the current key before handing out its scrambled
 * form, and SetEncrypted takes such a form back in.
 */
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Internal representation of int type protected from memory cheating.
	/// Use it as regualar int.
	/// </summary>
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		#region encrypted representation
		/// <summary>
		/// Key that was in force when hiddenValue2 was scrambled; it is compared with the static
		/// Key to detect a key change since then.
		/// </summary>
		private int hiddenValue;
		/// <summary>
		/// The value XORed with the key, for example 5 stored under key 3 is kept as 6.
		/// </summary>
		private int hiddenValue2;
		/// <summary>
		/// Returns encrypted representation of int value. 
		/// Use it together with SetEncrypted() to store your value between game sessions
		/// </summary>
		public int GetEncrypted() { if (hiddenValue != Key) { hiddenValue2 = InternalEncryptDecrypt(); hiddenValue2 = EncryptDecrypt(hiddenValue2, Key); hiddenValue = Key; } return hiddenValue2; }

		/// <summary>
		/// Sets value from encrypted representation. 
		/// Use it together with GetEncrypted() to retrieve your value between game sessions
		/// </summary>
		public void SetEncrypted(int encrypted)
		{
			// GetEncrypted hands out its form under the current key, so that key is recorded with it.
			hiddenValue2 = encrypted;
			hiddenValue = Key;
		}
		#endregion

		#region encryption code
		/// <summary>
		/// Shared by every ObscuredInt; each instance copies it into its own hiddenValue when
		/// built.
		/// </summary>
		private static int Key = 444444;

		/// <summary>
		/// Changes key for new value assignments (doesn't touches older ones). Don't use it, if you don't know what you are doing
		/// </summary>
		/// <param name="newKey">new key</param>
		public static void SetNewCryptoKey(int newKey)
		{
			Key = newKey;
		}

		/// <summary>
		/// Encrypts/decrypts passed value using internal key. 
		/// Encrypted value could be Obscured.SetEncrypted(), decrypted is regular int.
		/// </summary>
		/// <param name="value">value to encrypt/decrypt</param>
		/// <returns>encrypted/decrypted value using internal key</returns>
		public static int EncryptDecrypt(int value) 
		{ 
			// Passing zero as the key makes the two-argument overload use the static Key.
			return EncryptDecrypt(value, 0);
		}

		/// <summary>
		/// Encrypts/decrypts passed value using specific key. 
		/// Encrypted value could be Obscured.SetEncrypted(), decrypted is regular int.
		/// </summary>
		/// <param name="value">value to encrypt/decrypt</param>
		/// <param name="key">specific key</param>
		/// <returns>encrypted/decrypted value using specific key</returns>
		public static int EncryptDecrypt(int value, int key)
		{
			// XOR is its own inverse, so one routine both scrambles and unscrambles: 5 ^ 3 = 6 and
			// 6 ^ 3 = 5.
			if (key == 0)
				// using internal static key by default
				return value ^ Key;
			else
				// using custom user key
				return value ^ key;
		}
		#endregion

		#region operators, overrides, inits
		/// <summary>
		/// The caller passes an already scrambled value, and recording Key here lets reads decode
		/// it even after the key changes.
		/// </summary>
		private ObscuredInt(int value) { hiddenValue = Key; hiddenValue2 = value; }

		// needed to perform inside checks without open access to the field
		private int InternalEncryptDecrypt()
		{
			int cryptoKey = Key;
			// The static key changed after this value was scrambled, so decode with the key
			// recorded at that time.
			if (hiddenValue != Key)
				cryptoKey = hiddenValue;
			return hiddenValue2 ^ cryptoKey;
		}

		/// <summary>
		/// Determines whether the specified Object is equal to the current Obscured.Int.
		/// Note: you'll get false if compare object type is different, like short, long, float, etc.
		/// </summary>
		public override bool Equals(System.Object obj)
		{
			if (!(obj is ObscuredInt))
				return false;

			// Unboxing gives a copy of the other struct so it can be decoded.
			ObscuredInt casted = (ObscuredInt)obj;
			// Compares the decoded values, as each may be scrambled under a different key.
			return InternalEncryptDecrypt() == casted.InternalEncryptDecrypt();
		}
		/// <summary>
		/// Determines whether the specified Obscured.Int is equal to the current Obscured.Int.
		/// </summary>
		public bool Equals(ObscuredInt other)
		{
			return InternalEncryptDecrypt() == other.InternalEncryptDecrypt();
		}
		/// <summary>
		/// Returns a hash code for the current Obscured.Int.
		/// </summary>
		public override int GetHashCode() { return InternalEncryptDecrypt().GetHashCode(); }
		/// <summary>
		/// Returns a String that represents the current Obscured.Int.
		/// </summary>
		public override string ToString() { return InternalEncryptDecrypt().ToString(); }
		/// <summary>
		/// Returns a String that represents the current Obscured.Int.
		/// </summary>
		public string ToString(string format) { return InternalEncryptDecrypt().ToString(format); }
		/// <summary>
		/// Returns a String that represents the current Obscured.Int.
		/// </summary>
		public string ToString(IFormatProvider provider) { return InternalEncryptDecrypt().ToString(provider); }
		/// <summary>
		/// Returns a String that represents the current Obscured.Int.
		/// </summary>
		public string ToString(string format, IFormatProvider provider) { return InternalEncryptDecrypt().ToString(format, provider); }

		/// <summary>
		/// Converts int value to Obscured.Int
		/// </summary>
		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(EncryptDecrypt(value)); }
		/// <summary>
		/// Converts Obscured.Int to int value
		/// </summary>
		public static implicit operator int(ObscuredInt value) { return value.InternalEncryptDecrypt(); }

		public static ObscuredInt operator++(ObscuredInt Inp)
		{
			// Decodes, adds one and scrambles the result again; in the default unchecked context
			// int.MaxValue wraps to int.MinValue.
			Inp.hiddenValue2 = EncryptDecrypt(Inp.InternalEncryptDecrypt() + 1);
			Inp.hiddenValue = Key;
			// Inp is a copy of the operand, so the updated copy is what the caller receives.
			return Inp;
		}

		public static ObscuredInt operator--(ObscuredInt Inp)
		{
			// Same as ++ but subtracting one; int.MinValue wraps to int.MaxValue in the default
			// unchecked context.
			Inp.hiddenValue2 = EncryptDecrypt(Inp.InternalEncryptDecrypt() - 1);
			Inp.hiddenValue = Key;
			return Inp;
		}
		#endregion
	}
}
