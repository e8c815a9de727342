/*
 * Decides which data and picture versions the client uses, and updates both from the server's
 * check-version reply. At startup CheckDataVersion compares the version numbers packaged in
 * Resources with the ones saved in the hot-update and images folders. InitializeDB then checks the
 * reply, rewrites pictures and encrypted data tables when the versions differ, and loads every
 * table. The file-backed tables come from the hot-update folder with the packaged copy as
 * fallback. The static flags and versions set by CheckDataVersion steer that choice, so
 * CheckDataVersion has to run first.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public static class DB_VersionManager
{
	#region New Enum
	/// <summary>
	/// The values are separate bits, so InitializeDB can OR several of them into one result, such
	/// as ErrorUpdPic | CanUpdate.
	/// </summary>
	public enum VersionCondition
	{
		Succeed = 0x0001,
		DataNull = 0x0002,
		MustUpdate = 0x0004,
		LackUpdData = 0x0008,
		ErrorUpdData = 0x0010,
		ServerRest = 0x0020,
		LackUpdPic = 0x0040,
		ErrorUpdPic = 0x0080,
		CanUpdate = 0x0100,
		ILLEGAL = 0x0200,

		/* <EXTEND> */
		BandleNull = 0x0400,
	}
	#endregion

	#region Properties
	public static bool s_hasUpdateVersion { get; private set; }
	public static bool s_hasUpdatePicture { get; private set; }
	public static int s_currentDataVersion { get; private set; }
	public static int s_currentPicVersion { get; private set; }
	public static int s_allowFeatures { get; private set; }

	// <EXTEND>
	private static Dictionary<string, int> s_bundleVersionMap = null;
	#endregion

	#region Method
	public static int GetBundleVersion(BundleType type) { return (s_bundleVersionMap != null && s_bundleVersionMap.ContainsKey(type.ToString())) ? s_bundleVersionMap[type.ToString()] : 0; }

	public static bool CheckAllowFeature(Settings.ServerFeatures feature) { return (s_allowFeatures & (int)feature) != 0; }

	public static void SetDefaultVersion(int dataVersion)
	{
		s_currentDataVersion = dataVersion;
	}

	/// <summary>
	/// If the on-disk file is missing or fails to read, decrypt or parse, updateVersion keeps its
	/// incoming value (-1 from the caller), which marks "no update". The packaged Resources asset
	/// is parsed without a catch, so it must contain an integer.
	/// </summary>
	private static void LoadVersionData(string path, string fileName, ref int clientVersion, ref int updateVersion, bool decode=true)
	{
		FileInfo dbVerfInfo = new FileInfo(path);
		if (dbVerfInfo.Exists)
		{
			// 更新版本文件存在时，直接读取
			try
			{
				using (StreamReader reader = new StreamReader(path))
				{
					string dataStr = reader.ReadToEnd();
					if (decode)
						dataStr = DataPackage.DeCryptData(dataStr); // 解密
					updateVersion = int.Parse(dataStr);
				}
			}
			catch
			{
				Debug.Log("Data corrupted (DB_VersionManager)");
			}
		}

		TextAsset textAsset = Resources.Load("Data/" + fileName) as TextAsset;
		string dataStr2 = (textAsset) ? textAsset.text : string.Empty;
		clientVersion = int.Parse(dataStr2);
	}

	/// <summary>
	/// 游戏启动时，检查数据版本
	/// </summary>
	public static void CheckDataVersion()
	{
		#region Version.txt
		string dbVerPath = MainGameRoot.GetHotUpdateDirectoryPath() + "/DataVersion.txt";
		string pictureVerPath = MainGameRoot.GetImagesDirectoryPath() + "/PicVersion.txt";
		int baseVersion = -1;
		int updateVersion = -1;

		//+<EXTEND>
		int basePicVer = -1;
		int updatePicVer = -1;

		LoadVersionData(dbVerPath, "DataVersion", ref baseVersion, ref updateVersion);
		LoadVersionData(pictureVerPath, "PicVersion", ref basePicVer, ref updatePicVer);
		//-<EXTEND>

		if (baseVersion >= updateVersion) // 选择较高版本的DataBase  // >=表示出包后未获得最新版本
		{
			s_currentDataVersion = baseVersion;
			s_hasUpdateVersion = false;
			
			if (updateVersion != -1)
			{
				// 清理旧的版本
				IOExtensions.DeleteDirectory(MainGameRoot.GetHotUpdateDirectoryPath(), true);
			}
		}
		else
		{
			s_currentDataVersion = updateVersion;
			s_hasUpdateVersion = true;
		}

		//+<EXTEND>
		if (basePicVer >= updatePicVer) // 选择较高版本图片  // >=表示出包后未获得最新版本
		{
			s_currentPicVersion = basePicVer;
			s_hasUpdatePicture = false;

			if (updatePicVer != -1)
			{
				// 清理旧的版本
				IOExtensions.DeleteDirectory(MainGameRoot.GetImagesDirectoryPath(), true);
			}
		}
		else
		{
			s_currentPicVersion = updatePicVer;
			s_hasUpdatePicture = true;
		}
		//-<EXTEND>
		#endregion Version.txt
	}

	/// <summary>
	/// The early returns happen in this order: missing reply, server rest, missing bundle map, then
	/// a missing or refused app version. Features are stored before the bundle check, so they are
	/// already set even when BandleNull is returned. Picture errors only replace the result, while
	/// a data-load failure is ORed in.
	/// </summary>
	public static VersionCondition InitializeDB(ReturnCheckVersion data)
	{
		VersionCondition condition = VersionCondition.Succeed;
		if (data == null)
		{
			return VersionCondition.DataNull;
		}

		//+<EXTEND>
		if (data.serverRest)
		{
			return VersionCondition.ServerRest;
		}

		#region Function Filtering
		s_allowFeatures = data.features;
		#endregion

		#region Bundle Version
		if (data.newBundleVersion == null) 
		{
			return VersionCondition.BandleNull;
		}
		else
		{
			s_bundleVersionMap = data.newBundleVersion;
		}
		#endregion

		#region APP Version Filtering
		VersionCondition tmpCondition = VersionCondition.Succeed;
		if (data.versionAllow != null)
		{
			tmpCondition = data.versionAllow.IsAvailable(10001);
			if (tmpCondition == VersionCondition.MustUpdate || tmpCondition == VersionCondition.ILLEGAL)
			{
				return tmpCondition;
			}
		}
		else
		{
			return VersionCondition.ILLEGAL;
		}
		#endregion

		#region Picture resource check
		// A version mismatch wipes the images folder and writes every picture from the reply.
		// PicVersion.txt is written only after the loop finishes, so a failed save leaves no
		// version file. An absent or empty list gives LackUpdPic.
		if (data.picVersion != s_currentPicVersion)
		{
			#region Delete picture dir
			string picturePath = MainGameRoot.GetImagesDirectoryPath();
			try
			{
				IOExtensions.DeleteDirectory(picturePath, true);
			}
			catch (System.Exception error)
			{
				Debug.Log("InitializeDB Picture delete corrupted (DB_VersionManager)" + error);
				condition = VersionCondition.ErrorUpdPic;
			}
			#endregion

			#region Picture Save to file system
			if (data.picList != null && data.picList.Count > 0)
			{
				try
				{
					foreach (PicturePack pp in data.picList)
					{
						string picFilePath = picturePath + "/" + pp.fullName;
						// An entry whose name resolves outside the images folder aborts the whole
						// loop through the catch below.
						if (!IsPathInsideDirectory(picturePath, picFilePath))
						{
							throw new IOException("Picture path outside images directory: " + pp.fullName);
						}
						IOExtensions.SaveImageData(picFilePath, pp.byteArray);
					}
					SaveUpdateFile(picturePath + "/PicVersion.txt", data.picVersion.ToString());
				}
				catch (System.Exception error)
				{
					Debug.Log("InitializeDB Picture save corrupted (DB_VersionManager)" + error);
					condition = VersionCondition.ErrorUpdPic;
				}
			}
			else
			{
				condition = VersionCondition.LackUpdPic;
			}
			#endregion
		}
		#endregion

		try
		{
			// When the versions match, the tables load from the hot-update folder only if
			// CheckDataVersion chose that copy.
			if (data.dataVersion == s_currentDataVersion)  // 版本未更新
			{
				if(s_hasUpdateVersion)  // 本地是更新版本
				{
					InitializeAllDBWithHotUpdate();
				}
				else
				{
					Macro.InitializeAllDB();
				}
			}
			else
			{
				// The folder is cleared before writing, so a table the reply leaves null has no
				// file afterwards. Its loader then falls back to the packaged asset, as DB_Tips
				// does when the file is missing.
				IOExtensions.DeleteDirectory(MainGameRoot.GetHotUpdateDirectoryPath(), true);
				s_currentDataVersion = data.dataVersion;
				s_hasUpdateVersion = true;

				// 更新本地数据
				string hotUpdatePath = MainGameRoot.GetHotUpdateDirectoryPath();
				SaveUpdateFile(hotUpdatePath + "/DataVersion.txt", s_currentDataVersion.ToString());
				SaveUpdateFile(hotUpdatePath + "/BagData.txt", data.dbBagData);
				SaveUpdateFile(hotUpdatePath + "/CardList.txt", data.dbCardList);
				SaveUpdateFile(hotUpdatePath + "/CharacterData.txt", data.dbCharacterData);
				SaveUpdateFile(hotUpdatePath + "/GoodsList.txt", data.dbGoodsList);
				SaveUpdateFile(hotUpdatePath + "/JewelryData.txt", data.dbJewelryData);
				SaveUpdateFile(hotUpdatePath + "/LevelData.txt", data.dbLevelData);
				SaveUpdateFile(hotUpdatePath + "/PassiveData.txt", data.dbPassiveData);


				//+<EXTEND>
				SaveUpdateFile(hotUpdatePath + "/ActivityData.txt", data.dbActivityData);
				SaveUpdateFile(hotUpdatePath + "/TipsData.txt", data.dbTipsData);
				SaveUpdateFile(hotUpdatePath + "/CurveData.txt", data.dbCurveData);
				//-<EXTEND>

				InitializeAllDBWithHotUpdate();
			}
		}
		catch
		{
			// Any exception while writing or loading falls back to the packaged tables, and
			// ErrorUpdData is added to the result.
			Macro.InitializeAllDB();
			condition |= VersionCondition.ErrorUpdData;
		}

		// CanUpdate is added as a flag so that it survives alongside any picture or data error.
		if (tmpCondition == VersionCondition.CanUpdate)
		{
			condition |= tmpCondition;
		}

		//-<EXTEND>
		return condition;
	}

	public static void UninitializeDB()
	{
		Macro.UninitializeAllDB();
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// The base path is normalised to end in exactly one separator, so a sibling folder such as
	/// images2 cannot match images. Example: an entry of "../x.png" resolves one level up and fails
	/// the ordinal prefix test.
	/// </summary>
	private static bool IsPathInsideDirectory(string baseDir, string path)
	{
		string fullBase = Path.GetFullPath(baseDir + "/").TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(path);
		return fullPath.StartsWith(fullBase, System.StringComparison.Ordinal);
	}

	/// <summary>
	/// Null data writes nothing. This is how a table missing from the server reply ends up with no
	/// file.
	/// </summary>
	private static void SaveUpdateFile(string path, string data, bool encrypt = true)
	{
		if (data != null)
		{
			if (encrypt)
				data = DataPackage.EncryptData(data);		// 加密

			IOExtensions.SaveStringData(path, data);
		}
	}

	/// <summary>
	/// The Effect, EffectData and Explanation tables always load from Resources. Each other table
	/// first tries its hot-update file and reloads from Resources when that call returns an empty
	/// string.
	/// </summary>
	private static void InitializeAllDBWithHotUpdate(bool decode=true)
	{
		string path = MainGameRoot.GetHotUpdateDirectoryPath();
		DB_Effect.InitializeDB();
		DB_EffectData.InitializeDB();
		DB_Explanation.InitializeDB();
		if (DB_Bag.InitializeDB(path + "/BagData.txt", decode).Equals(string.Empty))
			DB_Bag.InitializeDB();

		if (DB_Card.InitializeDB(path + "/CardList.txt", decode) == string.Empty)
			DB_Card.InitializeDB();
		if (DB_Character.InitializeDB(path + "/CharacterData.txt", decode, Settings.GameDests.Taiwan) == string.Empty)
			DB_Character.InitializeDB(Settings.GameDests.Taiwan);

		//+<EXTEND>
		if (DB_Curve.InitializeDB(path + "/CurveData.txt", decode) == string.Empty)
			DB_Curve.InitializeDB();
		//-<EXTEND>
		if (DB_Goods.InitializeDB(path + "/GoodsList.txt", decode) == string.Empty)
			DB_Goods.InitializeDB();
		if (DB_Jewelry.InitializeDB(path + "/JewelryData.txt", decode) == string.Empty)
			DB_Jewelry.InitializeDB();
		if (DB_Level.InitializeDB(path + "/LevelData.txt", decode) == string.Empty)
			DB_Level.InitializeDB();
		if (DB_Passive.InitializeDB(path + "/PassiveData.txt", decode) == string.Empty)
			DB_Passive.InitializeDB();

		//+<EXTEND>
		if (DB_Activity.InitializeDB(path + "/ActivityData.txt", decode) == string.Empty)
			DB_Activity.InitializeDB();
		if (DB_Tips.InitializeDB(path + "/TipsData.txt", decode) == string.Empty)
			DB_Tips.InitializeDB();
	}
	//-<EXTEND>
	#endregion
}
