using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// DES in CBC mode, with the key and IV taken from the MD5 of the password. Ciphertext is Base64.
/// </summary>
public class DESEncryption
{
	public string Encrypt(string text, string password)
	{
		byte[] plain = Encoding.UTF8.GetBytes(text);
		using (DES des = Create(password))
		{
			return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	/// <summary>
	/// Returns false, with an empty text, when the cipher is not Base64 or does not decrypt under
	/// this password.
	/// </summary>
	public bool TryDecrypt(string cipher, string password, out string text)
	{
		text = string.Empty;
		try
		{
			byte[] data = Convert.FromBase64String(cipher);
			using (DES des = Create(password))
			{
				text = Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
			}
			return true;
		}
		catch (FormatException)
		{
			return false;
		}
		catch (CryptographicException)
		{
			return false;
		}
	}

	protected DES Create(string password)
	{
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password));
		DES des = DES.Create();
		des.Key = new ArraySegment<byte>(hash, 0, 8).ToArray();
		des.IV = new ArraySegment<byte>(hash, 8, 8).ToArray();
		return des;
	}
}
