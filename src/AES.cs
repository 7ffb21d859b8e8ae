/*
 * Encrypts and decrypts text with AES-256 in CBC mode with PKCS7 padding, for the player save.
 * The key is the SHA-256 of the key text and the IV the first 16 bytes of the SHA-256 of the iv
 * text, both taken as UTF-8, so any two texts serve. Encrypt gives Base64, so the result can be
 * kept as text (PlayerPrefs, a TextAsset); Decrypt takes that Base64 back to the original text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class AES
{
	byte[] key;
	byte[] iv;

	public AES(string key, string iv)
	{
		this.key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
		this.iv = new byte[16];
		Array.Copy(SHA256.HashData(Encoding.UTF8.GetBytes(iv)), this.iv, 16);
	}

	public string Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv, PaddingMode.PKCS7));
		}
	}

	// Whitespace around or inside the Base64 (a line break at the end of a file) is ignored.
	public string Decrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), iv, PaddingMode.PKCS7));
		}
	}
}
