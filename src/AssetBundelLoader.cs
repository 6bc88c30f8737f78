using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.IO;
using System;

/// <summary>
/// Shows a loading screen with a progress meter while a platform-specific asset bundle downloads,
/// then loads the first scene the bundle contains.
/// </summary>
public class AssetBundelLoader : MonoBehaviour
{
    //Need to increment this when web file updates - solves caching issue
    private int version;
    private WWW m_pDownload = null;

    private UnityWebRequest m_pWebRequest = null;

    public Texture m_tLoadingScreenBG = null;
    public Texture m_tLoadingMeter = null;
    public Texture m_tLoadingMeterFill = null;

    private string BundleURLiOS_v1_5 = "http://games.example/games/minecart_rush/iOS/endless_level_ab_ios_v1_6.unity3d";
    private string BundleURLAndroid = "https://packages.example/minecartrush/endless_level_ab.unity3d";
    private string BundleURLWP8 = "http://www.studio.example/games/minecart_rush/WP8/endless_level_ab_wp.unity3d";

    void Start()
    {
        StartCoroutine(GetAssetBundle());
    }

    IEnumerator GetAssetBundle()
    {
        // Any platform other than iPhone and Android keeps the iOS bundle.
        string BundleURL = BundleURLiOS_v1_5;

        // Select the bundle that the device will downloads according to its OS
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            BundleURL = BundleURLiOS_v1_5;
        else if (Application.platform == RuntimePlatform.Android)
            BundleURL = BundleURLAndroid;

        // Download and load asset bundle
        m_pWebRequest = UnityWebRequestAssetBundle.GetAssetBundle(BundleURL, 2, 0);
        // The request is cached under version 2 with CRC 0, which skips the checksum. Raise the
        // version to force a fresh download.
        yield return m_pWebRequest.SendWebRequest();

        // Asset bundle downloading/caching error handling
        if (m_pWebRequest.isNetworkError || m_pWebRequest.isHttpError)
        {
            Debug.Log(m_pWebRequest.error);

            // Try again after a while, so the player is not left on the loading screen
            yield return new WaitForSeconds(5.0f);
            // Each retry starts a new coroutine that replaces m_pWebRequest, so the meter restarts
            // from zero. Retries never stop.
            StartCoroutine(GetAssetBundle());
        }
        else
        {
           // Get downloaded asset bundle

            // Load level
            SceneManager.LoadScene(Path.GetFileNameWithoutExtension(DownloadHandlerAssetBundle.GetContent(m_pWebRequest).GetAllScenePaths()[0]));
        }
    }

    /// <summary>
    /// Older path keyed on the version field. It throws on error instead of retrying, and it loads
    /// the scene by the fixed name endless_level.
    /// </summary>
    IEnumerator DownloadAndCache()
    {
        // Wait for the Caching system to be ready
        while (!Caching.ready)
            yield return null;
        string BundleURL = "";

        // Select the bundle that the device will downloads according to its OS
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            BundleURL = BundleURLiOS_v1_5;
        else if (Application.platform == RuntimePlatform.Android)
            BundleURL = BundleURLAndroid;

        // Download and caches the asset bundle  
        using (m_pDownload = WWW.LoadFromCacheOrDownload(BundleURL, version))
        {
            // Wait for the download to complete
            yield return m_pDownload;

            // Asset bundle downloading/caching error handling
            if (m_pDownload.error != null)
                throw new Exception("WWW download had an error:" + m_pDownload.error);

            // Get downloaded asset bundle
            AssetBundle m_pBundle = m_pDownload.assetBundle;

            // Load asset bundle
            Application.LoadLevel("endless_level");

            // Release the variable used
            m_pDownload = null;
        } // memory is freed from the web stream (www.Dispose() gets called implicitly)
    }

    /// <summary>
    /// The meter is 60% of screen width and centred. Its fill scales with progress: on a 1920-wide
    /// screen it is 1152 px, starts at x 384, and fills 288 px at 0.25.
    /// </summary>
    void OnGUI()
    {
        //Display the progress of the bundle download
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_tLoadingScreenBG);

        // Logs on every GUI event until Start's coroutine creates the first request.
        if (m_pWebRequest != null)
        {
            Vector2 size = new Vector2(Screen.width * 0.6f, Screen.height * 0.075f);
            GUI.DrawTexture(new Rect(Screen.width / 2f - size.x / 2, Screen.height * 0.8f, size.x, size.y * 0.5f), m_tLoadingMeter);
            GUI.DrawTexture(new Rect(Screen.width / 2f - size.x / 2, Screen.height * 0.8f, size.x * m_pWebRequest.downloadProgress, size.y * 0.5f), m_tLoadingMeterFill);
        }
        else
            Debug.Log("Web Request is null");
    }
}
