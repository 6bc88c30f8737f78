/*
 * Gives one shared access point to platform services. Only ReportHighScore has an effect: it
 * submits the score through Unity's Social API and logs whether it went through. The other methods
 * do nothing. Those that return a value return false or an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

public class SS_PluginManager
{
	private static SS_PluginManager m_pInstance = null;
	
	private SS_PluginManager()
	{
	}
	
	/// <summary>
	/// Creates the single instance on the first call and returns that same instance after that. The
	/// private constructor stops other code from making more.
	/// </summary>
	public static SS_PluginManager Instance()
	{
		if(m_pInstance == null)
		{
			m_pInstance = new SS_PluginManager();
		}
		return m_pInstance;
	}

	public void ShowFullScreenRevMob()
	{
	}

	public void ShowUpsightMoreGames()
	{
	}

	public void InitChartboost()
	{
	}

	public bool ShowChartboostInterstitial(string p_strSuccessAction = "default")
	{
		return false;
	}

	public bool ShowChartboostVideo(string p_strSuccessAction = "default")
	{
		return false;
	}

	public void IAB_GetAllProducts()
	{
	}

	public void PurchaseConsumableProduct(int p_iID)
	{
	}

	public string GetGameCenterAlias()
	{
		return "";
	}

	public void RetrieveGameCenterScoreData(bool p_bFriends)
	{
	}

	public void ShowLeaderboard(string p_strLeaderboardID)
	{
	}

	/// <summary>
	/// Social.ReportScore calls this with true or false once the submission finishes.
	/// </summary>
	private static void UnitySocial_HighScoreCheck(bool result)
	{
		if (result)
			Debug.Log ("score submission successful");
		else
			Debug.Log ("score submission failed");
	}

	public void ReportHighScore(int p_iScore, string p_strLeaderboardID)
	{
		// ReportScore needs a long, so the int score is widened. The leaderboard id is passed on
		// unchanged.
		UnityEngine.Social.ReportScore((long)p_iScore, p_strLeaderboardID, UnitySocial_HighScoreCheck);
	}

	public void PostToFacebook(string p_strLink, string p_strName, string p_strMessage)
	{
	}

	public void PostToFacebookFriend()
	{
	}

	public void PostToTwitter(string p_strMessage)
	{
	}

	public void AskForReview()
	{
	}

	public void OpenEmailSupport()
	{
	}

	public void ShowEtceteraAlertMessage(string p_strTitle, string p_strMessage)
	{
	}

	#region MonoBehaviour
	
	public void OnEnable()
	{
	}
	
	public void OnDisable()
	{
	}
	#endregion

	public void ReportFlurryEventWithParams(string p_strEvent, Dictionary<string, string> p_Params)
	{
	}

}
