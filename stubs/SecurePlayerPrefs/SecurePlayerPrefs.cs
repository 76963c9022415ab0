// Replacement for SecurePlayerPrefs: strings kept in PlayerPrefs, encrypted with AES-GCM under a PBKDF2 key from the password.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SecurePlayerPrefs
{
	private const int SaltSize = 16;
	private const int NonceSize = 12;
	private const int TagSize = 16;
	private const int Iterations = 10000;

	/// <summary>
	/// Stored as base64 of salt | nonce | tag | ciphertext; a fresh salt and nonce each time.
	/// </summary>
	public static void SetString(string key, string value, string password)
	{
		byte[] plain = Encoding.UTF8.GetBytes(value);
		byte[] data = new byte[SaltSize + NonceSize + TagSize + plain.Length];
		RandomNumberGenerator.Fill(data.AsSpan(0, SaltSize + NonceSize));
		using (AesGcm aes = new AesGcm(DeriveKey(password, data), TagSize))
		{
			aes.Encrypt(data.AsSpan(SaltSize, NonceSize), plain, data.AsSpan(SaltSize + NonceSize + TagSize), data.AsSpan(SaltSize + NonceSize, TagSize));
		}
		PlayerPrefs.SetString(key, Convert.ToBase64String(data));
	}

	/// <summary>
	/// The stored string, or "" when the key is missing or the value does not decrypt with this password.
	/// </summary>
	public static string GetString(string key, string password)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return string.Empty;
		}
		try
		{
			byte[] data = Convert.FromBase64String(PlayerPrefs.GetString(key));
			if (data.Length < SaltSize + NonceSize + TagSize)
			{
				return string.Empty;
			}
			byte[] plain = new byte[data.Length - SaltSize - NonceSize - TagSize];
			using (AesGcm aes = new AesGcm(DeriveKey(password, data), TagSize))
			{
				aes.Decrypt(data.AsSpan(SaltSize, NonceSize), data.AsSpan(SaltSize + NonceSize + TagSize), data.AsSpan(SaltSize + NonceSize, TagSize), plain);
			}
			return Encoding.UTF8.GetString(plain);
		}
		catch (FormatException)
		{
			return string.Empty;
		}
		catch (CryptographicException)
		{
			return string.Empty;
		}
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	private static byte[] DeriveKey(string password, byte[] data)
	{
		return Rfc2898DeriveBytes.Pbkdf2(password, data.AsSpan(0, SaltSize), Iterations, HashAlgorithmName.SHA256, 32);
	}
}
