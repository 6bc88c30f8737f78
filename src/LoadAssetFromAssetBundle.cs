using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads an asset bundle and keeps one of its assets in Obj.
/// </summary>
class LoadAssetFromAssetBundle : MonoBehaviour
{
	public Object Obj;
	
	/// <summary>
	/// Requests the bundle at url and version and, once it is downloaded, sets Obj to its asset
	/// named asset as T. On an error it logs it and Obj stays null. Run it with StartCoroutine.
	/// </summary>
	public IEnumerator DownloadAssetBundle<T>(string asset, string url, int version) where T : Object
	{
		Obj = null;
		
		UnityWebRequest pWebRequest = UnityWebRequestAssetBundle.GetAssetBundle(url, (uint)version, 0);
		yield return pWebRequest.SendWebRequest();

		if (pWebRequest.isNetworkError || pWebRequest.isHttpError)
		{
			Debug.Log(pWebRequest.error);
		}
		else
		{
			Obj = DownloadHandlerAssetBundle.GetContent(pWebRequest).LoadAsset<T>(asset);
		}
	}
}
