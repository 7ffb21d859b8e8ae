/*
 * MD5 digests as lowercase hex text, of bytes, of a string's UTF-8 bytes or of a stream read from
 * its current position to its end.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CodeStage.AntiCheat.Crypto
{
	public static class MD5Tools
	{
		public static string GetMD5(byte[] bytes)
		{
			return Convert.ToHexStringLower(MD5.HashData(bytes));
		}

		public static string GetMD5(string text)
		{
			return GetMD5(Encoding.UTF8.GetBytes(text));
		}

		public static string GetMD5(Stream stream)
		{
			return Convert.ToHexStringLower(MD5.HashData(stream));
		}
	}
}
