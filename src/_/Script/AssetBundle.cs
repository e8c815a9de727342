using System.Collections;

using UnityEngine;

public class AssetBundleLoader
{
	public static IEnumerator LoadAssetBundle(string bundleName, int version, AssetBundleDelegate onFinish)
	{

		string url = string.Format("http://203.0.113.10:8086/LeagueOfMagic/dl/tw/android/{1}",
		                           Application.dataPath, bundleName);

		while(!Caching.ready)
		{
			yield return null;
		}

		AssetBundle bundle = null;
		string error = null;

		using(WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			yield return www;

			error = string.Format("message={0},bundle_name={1}", www.error, bundleName);
			bundle = www.assetBundle;
		}

		onFinish(bundle, error);
	}
}
