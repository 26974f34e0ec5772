// Stand-in for the ZDatabase plugin's ZDatabase: a key-value store kept in a file under
// Application.persistentDataPath, so values survive a restart. Write* stores the value as text;
// WriteEnc* stores it AES-encrypted (key derived from an app-local secret) and ReadEnc* decrypts it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

public class ZDatabase : ZMonoSingleton<ZDatabase>
{
	const string FileName = "ZDatabase.dat";
	const string Secret = "ZDatabase stand-in: app-local secret";

	string path_;
	Dictionary<string, string> fields_;

	// The store is opened on first use: the path is read from persistentDataPath then, and every
	// record of the file is loaded (a later record of the same field wins).
	Dictionary<string, string> Fields
	{
		get
		{
			if (fields_ == null)
			{
				path_ = Path.Combine(Application.persistentDataPath, FileName);
				fields_ = new Dictionary<string, string>();
				if (File.Exists(path_))
				{
					foreach (string line in File.ReadAllLines(path_))
					{
						if (line.Length == 0) continue;
						string[] record = JsonSerializer.Deserialize<string[]>(line);
						fields_[record[0]] = record[1];
					}
				}
			}
			return fields_;
		}
	}

	// Each write appends one record (a JSON array [field, value]) to the file.
	void Put(string field, string value)
	{
		Fields[field] = value;
		File.AppendAllText(path_, JsonSerializer.Serialize(new[] { field, value }) + "\n");
	}

	string Get(string field)
	{
		string value;
		return Fields.TryGetValue(field, out value) ? value : null;
	}

	public void Write(string field, string value) { Put(field, value); }
	public void Write(string field, int value) { Put(field, value.ToString(CultureInfo.InvariantCulture)); }
	public void Write(string field, float value) { Put(field, value.ToString("R", CultureInfo.InvariantCulture)); }
	public void Write(string field, Vector3 value) { Put(field, FromVector3(value)); }

	public void WriteEnc(string field, string value) { Put(field, Encrypt(value)); }
	public void WriteEnc(string field, int value) { Put(field, Encrypt(value.ToString(CultureInfo.InvariantCulture))); }
	public void WriteEnc(string field, float value) { Put(field, Encrypt(value.ToString("R", CultureInfo.InvariantCulture))); }
	public void WriteEnc(string field, bool value) { Put(field, Encrypt(value.ToString())); }
	public void WriteEnc(string field, Vector3 value) { Put(field, Encrypt(FromVector3(value))); }

	// A field never written reads as the empty string (or the given default).
	public string ReadString(string field) { return Get(field) ?? string.Empty; }
	public int ReadInt(string field, int defaultValue) { return ToInt(Get(field), defaultValue); }
	public float ReadFloat(string field, float defaultValue) { return ToFloat(Get(field), defaultValue); }
	public Vector3 ReadVector3(string field) { return ToVector3(Get(field)); }

	public string ReadEncString(string field) { return Decrypt(Get(field)) ?? string.Empty; }
	public int ReadEncInt(string field, int defaultValue) { return ToInt(Decrypt(Get(field)), defaultValue); }
	public float ReadEncFloat(string field, float defaultValue) { return ToFloat(Decrypt(Get(field)), defaultValue); }
	public Vector3 ReadEncVector3(string field) { return ToVector3(Decrypt(Get(field))); }

	public bool ReadEncBool(string field, bool defaultValue)
	{
		bool value;
		return bool.TryParse(Decrypt(Get(field)), out value) ? value : defaultValue;
	}

	public void RemoveAllFields()
	{
		Fields.Clear();
		File.WriteAllText(path_, string.Empty);
	}

	static int ToInt(string text, int defaultValue)
	{
		int value;
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	static float ToFloat(string text, float defaultValue)
	{
		float value;
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	static string FromVector3(Vector3 v)
	{
		return string.Join(",", v.x.ToString("R", CultureInfo.InvariantCulture), v.y.ToString("R", CultureInfo.InvariantCulture), v.z.ToString("R", CultureInfo.InvariantCulture));
	}

	static Vector3 ToVector3(string text)
	{
		if (text == null) return new Vector3(0f, 0f, 0f);
		string[] parts = text.Split(',');
		return new Vector3(ToFloat(parts[0], 0f), ToFloat(parts[1], 0f), ToFloat(parts[2], 0f));
	}

	static byte[] Key()
	{
		return SHA256.HashData(Encoding.UTF8.GetBytes(Secret));
	}

	// Base64 of a fresh 16-byte IV followed by the AES-CBC ciphertext of the UTF-8 text.
	static string Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key();
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text ?? string.Empty), aes.IV);
			byte[] all = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(all, 0);
			cipher.CopyTo(all, aes.IV.Length);
			return Convert.ToBase64String(all);
		}
	}

	static string Decrypt(string stored)
	{
		if (stored == null) return null;
		byte[] all = Convert.FromBase64String(stored);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key();
			byte[] iv = new byte[16];
			Array.Copy(all, iv, 16);
			byte[] cipher = new byte[all.Length - 16];
			Array.Copy(all, 16, cipher, 0, cipher.Length);
			return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv));
		}
	}
}
