/*
 * Keeps a double scrambled: its 64-bit pattern is XORed with a static key and kept in
 * hiddenValue2, next to the key used for it in hiddenValue, so values made before SetNewCryptoKey
 * still read back right. It converts implicitly to and from double, so arithmetic works on the
 * plain value and the result is scrambled again on assignment; ++ and -- do the same. GetEncrypted
 * moves a value onto the current key before handing out its scrambled form.
 */
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Internal representation of double type protected from memory cheating.
	/// Use it as regular double.
	/// </summary>
	public struct ObscuredDouble
	{
		#region encrypted representation
		/// <summary>
		/// Key that was in force when hiddenValue2 was scrambled; 0 for a value never set, whose
		/// pattern 0 then reads as 0.0.
		/// </summary>
		private long hiddenValue;
		/// <summary>
		/// The double's bit pattern XORed with hiddenValue.
		/// </summary>
		private long hiddenValue2;

		/// <summary>
		/// Returns encrypted representation of double value, under the current key.
		/// </summary>
		public long GetEncrypted()
		{
			if (hiddenValue != Key)
			{
				hiddenValue2 = BitConverter.DoubleToInt64Bits(InternalDecrypt()) ^ Key;
				hiddenValue = Key;
			}
			return hiddenValue2;
		}
		#endregion

		#region encryption code
		/// <summary>
		/// Shared by every ObscuredDouble; separate from the keys of the other obscured types.
		/// </summary>
		private static long Key = 230887;

		/// <summary>
		/// Changes key for new value assignments (doesn't touch older ones).
		/// </summary>
		public static void SetNewCryptoKey(long newKey)
		{
			Key = newKey;
		}
		#endregion

		#region operators, overrides, inits
		private ObscuredDouble(double value) { hiddenValue = Key; hiddenValue2 = BitConverter.DoubleToInt64Bits(value) ^ Key; }

		private double InternalDecrypt()
		{
			return BitConverter.Int64BitsToDouble(hiddenValue2 ^ hiddenValue);
		}

		public override string ToString() { return InternalDecrypt().ToString(); }

		public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
		public static implicit operator double(ObscuredDouble value) { return value.InternalDecrypt(); }

		public static ObscuredDouble operator ++(ObscuredDouble input) { return input.InternalDecrypt() + 1; }
		public static ObscuredDouble operator --(ObscuredDouble input) { return input.InternalDecrypt() - 1; }
		#endregion
	}
}
