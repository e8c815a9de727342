/*
 * A coroutine waits until the cache system is ready, then fetches a bundle from the cache or by
 * download at the given version. The URL is the asset root, the bundle folder and the name. It
 * then passes the bundle and an error message to the callback; the message stays null on success.
 */
using System.Collections;

using UnityEngine;

public class AssetBundleLoader
{
	public static IEnumerator LoadAssetBundle(string bundleName, int version, AssetBundleDelegate onFinish)
	{

		string url = string.Format("{0}" + Settings.ASSET_BUNDLE_DIR + "/{1}",
		                           GetAssetRoot(), bundleName);

		while(!Caching.ready)
		{
			yield return null;
		}

		AssetBundle bundle = null;
		string error = null;

		using(WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			yield return www;

			if(!string.IsNullOrEmpty(www.error))
				error = string.Format("message={0},bundle_name={1}", www.error, bundleName);
			bundle = www.assetBundle;
		}

		onFinish(bundle, error);
	}

	// 資源位址：環境變數 LOM_ASSETS 有設定時使用它，否則為 Settings.ASSET_BUNDLE_WWW
	public static string GetAssetRoot()
	{
		string root = System.Environment.GetEnvironmentVariable("LOM_ASSETS");
		return string.IsNullOrEmpty(root) ? Settings.ASSET_BUNDLE_WWW : root;
	}
}
