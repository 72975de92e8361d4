/*
 * Stores string preferences in Unity PlayerPrefs under the uppercase hex MD5 of the caller's key,
 * with each value passed through DESEncryption using a caller-supplied password. SetString,
 * GetString and HasKey all hash the key the same way, so they agree on the storage slot for a
 * given key. The two-argument GetString returns an empty string when the hashed key is absent; the
 * three-argument overload returns the given default instead.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// PlayerPrefs savefile Obfuscation & Encryption Component
/// </summary>
public static class SecurePlayerPrefs
{
	public static void SetString(string key, string value, string password)
	{
		DESEncryption enc = new DESEncryption();

		string encryptedKey = GenerateMD5(key);
		string encryptedValue = enc.Encrypt(value, password);
          PlayerPrefs.SetString(encryptedKey, encryptedValue);
	}

	public static string GetString(string key, string password)
	{
		string encryptedKey = GenerateMD5(key);
          if (PlayerPrefs.HasKey(encryptedKey))
		{
			DESEncryption enc = new DESEncryption();
               string encryptedValue = PlayerPrefs.GetString(encryptedKey);

               string decryptedText = string.Empty;
               enc.TryDecrypt(encryptedValue, password, out decryptedText);
               return decryptedText;
          }
		else
          {
               return string.Empty;
          }
     }

     /// <summary>
     /// HasKey is checked first so that a missing entry yields defaultValue rather than the empty
     /// string the two-argument overload would give.
     /// </summary>
     public static string GetString(string key, string defaultValue, string password)
     {
          if (HasKey(key))
          {
               return GetString(key, password);
          }
          else
          {
               return defaultValue;
          }
     }

     public static bool HasKey(string key)
     {
          string encryptedKey = GenerateMD5(key);
          bool hasKey = PlayerPrefs.HasKey(encryptedKey);

          return hasKey;
     }

     /// <summary>
     /// Hashes the UTF-8 bytes of the text, then writes each of the 16 digest bytes as two
     /// uppercase hex characters ("X2", e.g. byte 10 becomes "0A"), giving a 32-character key.
     /// </summary>
     private static string GenerateMD5(string text)
     {
          MD5 md5 = MD5.Create();
          byte[] inputBytes = Encoding.UTF8.GetBytes(text);
          byte[] hash = md5.ComputeHash(inputBytes);

          // convert byte array to hex string
          StringBuilder sb = new StringBuilder();
          for (int i = 0; i < hash.Length; i++)
          {
               sb.Append(hash[i].ToString("X2"));
          }

          return sb.ToString();
     }
}
