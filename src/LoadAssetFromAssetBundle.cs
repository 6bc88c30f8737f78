using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The download always yields no coroutine and leaves Obj null.
/// </summary>
class LoadAssetFromAssetBundle : MonoBehaviour
{
	public Object Obj;
	
	/// <summary>
	/// Returns null, so it cannot be passed to StartCoroutine as a running enumerator.
	/// </summary>
	public IEnumerator DownloadAssetBundle<T>(string asset, string url, int version) where T : Object
	{
		Obj = null;
		
		return null;
	}
}
