/*
 * Protects a long the same way: the number is stored XORed with a static 64-bit key, next to the
 * key used for that XOR. Conversions, formatting and hashing all decode through
 * InternalEncryptDecrypt, and assignment from a long scrambles with the current key and records
 * it. When saving, GetEncrypted first re-scrambles a value made under an older key with the
 * current one, so the exported form always matches the current Key. SetEncrypted feeds a saved
 * form back in.
 */
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
    /// Internal representation of long type protected from memory cheating.
	/// Use it as regualar long.
    /// </summary>
    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        #region encrypted representation
        /// <summary>
        /// Key recorded at scramble time; a mismatch with the static Key means SetNewCryptoKey ran
        /// since then.
        /// </summary>
        private long hiddenValue;
        /// <summary>
        /// Scrambled value; with key 10, a stored 12 decodes to 6 (12 ^ 10).
        /// </summary>
        private long hiddenValue2;
        /// <summary>
        /// Returns encrypted representation of long value. 
        /// Use it together with SetEncrypted() to store your value between game sessions
        /// </summary>
		public long GetEncrypted() { if (hiddenValue != Key) { hiddenValue2 = InternalEncryptDecrypt(); hiddenValue2 = EncryptDecrypt(hiddenValue2, Key); hiddenValue = Key; } return hiddenValue2; }

        /// <summary>
        /// Sets value from encrypted representation. 
        /// Use it together with GetEncrypted() to retrieve your value between game sessions
        /// </summary>
        public void SetEncrypted(long encrypted)
        {
            // GetEncrypted hands out its form under the current key, so that key is recorded with it.
            hiddenValue2 = encrypted;
            hiddenValue = Key;
        }
        #endregion

        #region encryption code
		/// <summary>
		/// Static, so one key is shared by all ObscuredLong values, separate from the key
		/// ObscuredInt uses.
		/// </summary>
		private static long Key = 444444;

		/// <summary>
		/// Changes key for new value assignments (doesn't touches older ones). Don't use it, if you don't know what you are doing
		/// </summary>
		/// <param name="newKey">new key</param>
		public static void SetNewCryptoKey(long newKey)
		{
			// Existing values keep decoding with the key stored in their hiddenValue; only new
			// assignments and GetEncrypted use the new one.
			Key = newKey;
		}

		/// <summary>
		/// Encrypts/decrypts passed value using internal key. 
		/// Encrypted value could be Obscured.SetEncrypted(), decrypted is regular long.
		/// </summary>
		/// <param name="value">value to encrypt/decrypt</param>
		/// <returns>encrypted/decrypted value using internal key</returns>
		public static long EncryptDecrypt(long value)
		{
			// The 0L argument routes to the static Key branch of the overload below.
			return EncryptDecrypt(value, 0L);
		}

		/// <summary>
		/// Encrypts/decrypts passed value using specific key. 
		/// Encrypted value could be Obscured.SetEncrypted(), decrypted is regular long.
		/// </summary>
		/// <param name="value">value to encrypt/decrypt</param>
		/// <param name="key">specific key</param>
		/// <returns>encrypted/decrypted value using specific key</returns>
		public static long EncryptDecrypt(long value, long key)
		{
			// A key of zero means no custom key was given, so the static Key is used; applying XOR
			// twice with the same key returns the input.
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
        /// Receives an already scrambled value and remembers the current Key beside it.
        /// </summary>
        private ObscuredLong(long value) { hiddenValue = Key; hiddenValue2 = value; }

        // needed to perform inside checks without open access to the field
		private long InternalEncryptDecrypt()
		{
            long cryptoKey = Key;
            // If the static key has moved on, decode with the key recorded at scramble time: a
            // stored 12 with recorded key 10 still gives 6 after Key becomes 7.
            if (hiddenValue != Key)
                cryptoKey = hiddenValue;
            return hiddenValue2 ^ cryptoKey;
		}

        /// <summary>
        /// Determines whether the specified Object is equal to the current Obscured.long.
        /// Note: you'll get false if compare object type is different, like int, long, float, etc.
        /// </summary>
		public override bool Equals(System.Object obj)
        {
			if (!(obj is ObscuredLong))
                return false;

			// Unboxing yields a copy that can be decoded.
			ObscuredLong casted = (ObscuredLong)obj;
            // Compares the decoded values, as each may be scrambled under a different key.
            return InternalEncryptDecrypt() == casted.InternalEncryptDecrypt();
        }
        /// <summary>
        /// Determines whether the specified Obscured.long is equal to the current Obscured.long.
        /// </summary>
		public bool Equals(ObscuredLong other)
        {
            // Same comparison as Equals(object), without the type check and unboxing.
            return InternalEncryptDecrypt() == other.InternalEncryptDecrypt();
        }
        /// <summary>
        /// Returns a hash code for the current Obscured.long.
        /// </summary>
        public override int GetHashCode() { return InternalEncryptDecrypt().GetHashCode(); }
        /// <summary>
        /// Returns a String that represents the current Obscured.long.
        /// </summary>
        public override string ToString() { return InternalEncryptDecrypt().ToString(); }
        /// <summary>
        /// Returns a String that represents the current Obscured.long.
        /// </summary>
        public string ToString(string format) { return InternalEncryptDecrypt().ToString(format); }
        /// <summary>
        /// Returns a String that represents the current Obscured.long.
        /// </summary>
        public string ToString(IFormatProvider provider) { return InternalEncryptDecrypt().ToString(provider); }
        /// <summary>
        /// Returns a String that represents the current Obscured.long.
        /// </summary>
        public string ToString(string format, IFormatProvider provider) { return InternalEncryptDecrypt().ToString(format, provider); }
        
        /// <summary>
        /// Converts long value to Obscured.long
        /// </summary>
        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(EncryptDecrypt(value)); }
        /// <summary>
        /// Converts Obscured.long to long value
        /// </summary>
        public static implicit operator long(ObscuredLong value) { return value. InternalEncryptDecrypt(); }

		public static ObscuredLong operator ++(ObscuredLong Inp)
        {
            // Decodes, adds 1L and scrambles the sum again; long.MaxValue wraps to long.MinValue
            // in the default unchecked context.
            Inp.hiddenValue2 = EncryptDecrypt(Inp.InternalEncryptDecrypt() + 1L);
            Inp.hiddenValue = Key;
            // The struct arrives by value, so the changed copy is returned rather than the
            // caller's variable being edited in place.
            return Inp;
        }

		public static ObscuredLong operator --(ObscuredLong Inp)
        {
            // Mirror of ++: it decodes, subtracts 1L and scrambles again; long.MinValue wraps to
            // long.MaxValue.
            Inp.hiddenValue2 = EncryptDecrypt(Inp.InternalEncryptDecrypt() - 1L);
            Inp.hiddenValue = Key;
            return Inp;
        }
        #endregion
    }
}
