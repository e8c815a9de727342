/*
 * Keeps the tip table as a list read from JSON, either from a file on disk (optionally decrypted
 * first) or from the packaged Resources asset, and hands out random entries. Every load clears the
 * list first, so the previous contents are dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

/// <summary>\n DataBase of Tips\n </summary>
public static class DB_Tips
{
	#region Fields
	private static List<TipField> s_tipList = new List<TipField>();

	// Tip picker
	private static System.Random s_rng = new System.Random();
	#endregion

	#region Properties
	public static List<TipField> TipList { get { return s_tipList; } }
	#endregion

	#region Methods
	/// <summary>
	/// Returns the text it read (after decryption when decode is set), or an empty string when the
	/// file does not exist. The version manager checks for that empty string to fall back to the
	/// Resources load.
	/// </summary>
	public static string InitializeDB(string path, bool decode=false)
	{
		if (File.Exists(path))
		{
			FileStream fileStream = new FileStream(path, FileMode.Open);
			
			if (fileStream != null)
			{
				UninitializeDB();

				StreamReader readerText = new StreamReader(fileStream);
				string dataStr = readerText.ReadToEnd();
				if (decode)
					dataStr = DataPackage.DeCryptData(dataStr);	// 解密
				s_tipList = JsonConvert.DeserializeObject<List<TipField>>(dataStr);
				
				readerText.Close();
				fileStream.Close();
				return dataStr;
			}
		}
		return string.Empty;
	}
	
	public static void InitializeDB()
	{
		UninitializeDB();

		TextAsset textAsset = Resources.Load("Data/TipsData") as TextAsset;
		string dataStr = (textAsset) ? textAsset.text : string.Empty;
		s_tipList = JsonConvert.DeserializeObject<List<TipField>>(dataStr);
	}
	
	public static void UninitializeDB()
	{
		s_tipList.Clear();
	}

	/// <summary>
	/// The value of Next() is never negative, so the modulo always gives an index in range. For
	/// example, 17 % 5 picks index 2. An empty list yields a new default TipField rather than null.
	/// </summary>
	public static TipField GetRandomField()
	{
		if (s_tipList.Count > 0)
		{
			return s_tipList[s_rng.Next() % s_tipList.Count];
		}
		else
		{
			return new TipField();
		}
	}
	#endregion
}
