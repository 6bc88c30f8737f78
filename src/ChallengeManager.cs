/*
 * Keeps static game-wide statistics and a fixed list of 27 challenges, and stores both in
 * PlayerPrefs. Gameplay code reports events through public methods such as PickupCoins,
 * AddJumpThisGame or UpdateMetersTravelled. Each updates its counters and, when a threshold is
 * met, calls CompleteChallenge, which marks the challenge, counts it toward the player level and
 * lets CheckLevel level the player up. ResetThisRunStats clears per-run counters, and
 * PlayerCrashed folds them into lifetime records and then saves. LoadChallengeData must run before
 * anything touches the challenge array, because the array's slots start null and only that method
 * fills them.
 */
using UnityEngine;

public class ChallengeManager
{
	/// <summary>
	/// Writes every lifetime stat, plus a 0/1 flag for each challenge, under the same keys that
	/// LoadChallengeData reads back. It dereferences every array slot, so it needs the Challenge
	/// objects that LoadChallengeData creates.
	/// </summary>
	static public void SaveChallengeData()
	{
		PlayerPrefs.SetInt( "stats_coins_collected", m_iTotalCollectedCoins ) ;
		PlayerPrefs.SetInt( "most_coins_single_run", m_iMostCoinsCollectedSingleRun ) ;
		PlayerPrefs.SetInt( "stats_upgrades_purchased", m_iNumUpgradesPurchased ) ;

		PlayerPrefs.SetInt( "player_level", m_iCurrentPlayerLevel ) ;
		PlayerPrefs.SetInt( "challenges_complete", m_iNumChallengesComplete ) ;
		PlayerPrefs.SetFloat( "meters_travelled", m_fNumMetersTravelled ) ;

		PlayerPrefs.SetFloat( "longest_distance", m_fLongestDistanceTravelled ) ;
		PlayerPrefs.SetFloat( "time_spent", m_fTotalTimeSpent ) ;
		PlayerPrefs.SetFloat( "longest_time_single_run", m_fLongestTimeSingleRun ) ;
		PlayerPrefs.SetInt( "num_runs", m_iTotalNumRuns ) ;

		PlayerPrefs.SetInt( "player_high_score", m_iPlayerHighScore ) ;
		PlayerPrefs.SetInt( "magnets_collected", m_iNumMagnetsCollected ) ;

		PlayerPrefs.SetInt("zombies_killed", m_iTotalZombiesKilled);
		PlayerPrefs.SetInt("zombie_high_wave", m_iHighestZombieWavePassed);


		// The key for challenge i is tier1_challenge_ followed by i, e.g. tier1_challenge_12; a
		// completed challenge stores 1, otherwise 0.
		for( int i = 0 ; i < m_iNumChallengesPerTier ; i++ )
		{
			PlayerPrefs.SetInt( "tier1_challenge_" + i, m_lTier1Challenges[i].IsChallengeComplete() ? 1 : 0 ) ;
		}
	}

	/// <summary>
	/// Rebuilds all 27 Challenge objects from their saved flags, gives them fixed texts by index
	/// and reloads every stat with 0 as the default. It then derives how many challenges are left
	/// to the next level and rechecks powerup upgrades.
	/// </summary>
	static public void LoadChallengeData()
	{
		// Get the challenges all loaded
		// Get the text for all the challenges
		for( int i = 0 ; i < m_iNumChallengesPerTier ; i++ )
		{
			// New objects replace any existing ones, so calling this again drops unsaved
			// completion flags in favour of what PlayerPrefs holds.
			m_lTier1Challenges[i] = new Challenge() ;

			// Any nonzero stored value counts as completed; a missing key defaults to 0, so a new
			// player starts with none complete.
			bool bLoadVal = PlayerPrefs.GetInt( "tier1_challenge_" + i, 0 ) == 0 ? false : true ;
			m_lTier1Challenges[i].SetChallengeCompleted( bLoadVal ) ;

		}

		// Tier 1 Challenges

		m_lTier1Challenges[0].SetChallengeText( "Collect 200 Coins" ) ;
		// The array index doubles as the challenge ID, and the event methods below complete
		// challenges by these numbers. Reordering the texts here changes which event completes
		// which text.
		m_lTier1Challenges[1].SetChallengeText( "Jump 25 Times" ) ;
		m_lTier1Challenges[2].SetChallengeText( "Use Turbo" ) ;
		m_lTier1Challenges[3].SetChallengeText( "Reach 250 Meters" ) ;
		m_lTier1Challenges[4].SetChallengeText( "Tilt 15 seconds" ) ;
		m_lTier1Challenges[5].SetChallengeText( "Buy New Color" ) ;
		m_lTier1Challenges[6].SetChallengeText( "Collect 3 Magnets" ) ;
		m_lTier1Challenges[7].SetChallengeText( "Collect 500 Coins" ) ;
		m_lTier1Challenges[8].SetChallengeText( "100 Coins Single Run" ) ;
		m_lTier1Challenges[9].SetChallengeText( "Use a Revive" ) ;
		m_lTier1Challenges[10].SetChallengeText( "Tilt 30 seconds" ) ;

		m_lTier1Challenges[11].SetChallengeText( "25 Broken Tracks" ) ;
		m_lTier1Challenges[12].SetChallengeText( "200 Coins Single Run" ) ;
		m_lTier1Challenges[13].SetChallengeText( "Collect 1000 Coins" ) ;
		m_lTier1Challenges[14].SetChallengeText( "Upgrade Turbo Once" ) ;
		m_lTier1Challenges[15].SetChallengeText( "Beat a Best Distance" ) ;
		m_lTier1Challenges[16].SetChallengeText( "Collect 4 Powerups" ) ;
		m_lTier1Challenges[17].SetChallengeText( "Collect 1500 Coins" ) ;
		m_lTier1Challenges[18].SetChallengeText( "Hit 1000 Meters" ) ;
		m_lTier1Challenges[19].SetChallengeText( "Upgrade 2 Powerups" ) ;
		m_lTier1Challenges[20].SetChallengeText( "Collect 2500 Coins" ) ;

		m_lTier1Challenges[21].SetChallengeText( "Hit 2000 Meters" ) ;
		m_lTier1Challenges[22].SetChallengeText( "Upgrade 3 Powerups" ) ;
		m_lTier1Challenges[23].SetChallengeText( "1000 Coins Single Run" ) ;
		m_lTier1Challenges[24].SetChallengeText( "Hit 4000 Meters" ) ;
		m_lTier1Challenges[25].SetChallengeText( "Collect 5000 Coins" ) ;
		m_lTier1Challenges[26].SetChallengeText( "Purchase New Character" ) ;


		// RenderChallengeGUI passes this as the tier to IsChallengeCompleted.
		m_iCurrentTierIndex = 0 ;

		m_iTotalCollectedCoins = PlayerPrefs.GetInt( "stats_coins_collected", 0 ) ;
		m_iMostCoinsCollectedSingleRun = PlayerPrefs.GetInt( "most_coins_single_run", 0 ) ;
		m_iNumUpgradesPurchased = PlayerPrefs.GetInt( "stats_upgrades_purchased", 0 ) ;

		// The saved level indexes m_arrLevelGoals; e.g. level 1 with 4 challenges done leaves 6 -
		// 4 = 2 to go.
		m_iCurrentPlayerLevel = PlayerPrefs.GetInt( "player_level", 0 ) ;
		m_iNumChallengesComplete = PlayerPrefs.GetInt( "challenges_complete", 0 ) ;
		m_fNumMetersTravelled = PlayerPrefs.GetFloat( "meters_travelled", 0 ) ;

		m_fLongestDistanceTravelled = PlayerPrefs.GetFloat( "longest_distance", 0 ) ;
		m_fTotalTimeSpent = PlayerPrefs.GetFloat( "time_spent", 0 ) ;
		m_fLongestTimeSingleRun = PlayerPrefs.GetFloat( "longest_time_single_run", 0 ) ;
		m_iTotalNumRuns = PlayerPrefs.GetInt( "num_runs", 0 ) ;

		m_iPlayerHighScore = PlayerPrefs.GetInt( "player_high_score", 0 ) ;
		m_iNumMagnetsCollected = PlayerPrefs.GetInt( "magnets_collected", 0 ) ;

		m_iTotalZombiesKilled = PlayerPrefs.GetInt( "zombies_killed", 0 ) ;
		m_iHighestZombieWavePassed = PlayerPrefs.GetInt( "zombie_high_wave", 0 ) ;


		// Number of challenges to next level
		m_iNumChallengesTillNextLevel = m_arrLevelGoals[m_iCurrentPlayerLevel] - m_iNumChallengesComplete ;

		// Runs after the challenges exist, so powerups already upgraded can complete the upgrade
		// challenges; this also adjusts the level counters derived just above.
		CheckUpgradedPowerups() ;
	}

	/// <summary>
	/// Must be called inside an OnGUI pass. Draws three challenge rows from the current group of
	/// three and, by default, a level progress bar with a label. Logs and returns early if no
	/// GameObject named UI with a GameUI component exists.
	/// </summary>
	static public void RenderChallengeGUI( bool p_bRenderLevel = true )
	{
		GameObject pUIObject = GameObject.Find( "UI" ) ;
		GameUI pGameUI = pUIObject != null ? pUIObject.GetComponent<GameUI>() : null ;
		if( pGameUI == null )
		{
			Debug.Log( "No UI Object Found" ) ;
			return ;
		}

		// Figure out the current tier of challenges to show
		// We want to show the tier that the player is currently working on,
		// or the next tier if they've completed it all

		Challenge[] pChallengeList = m_lTier1Challenges ;
		Challenge[] pChallengeListLoop = m_lTier1Challenges ;

		// Walks completed challenges from index 0 in groups of three. Each time the last challenge
		// of a group (2, 5, 8 and so on) is complete and another follows, the start moves to the
		// next group. E.g. with 0 to 4 complete, i=2 sets the start to 3, then i=5 is incomplete
		// and stops the walk, so rows 3, 4 and 5 show.
		int iCurrentTierIndex = 2 ;
		int iChallengeStartIndex = 0 ;
		for( int i = 0 ; i < pChallengeListLoop.Length ; i++ )
		{
			if( pChallengeListLoop[i].IsChallengeComplete() == false )
			{
				break ;
			}

			// The i + 1 test keeps the start from moving past the last group when all 27 are
			// complete, so rows 24 to 26 stay shown.
			if( i == iCurrentTierIndex && i +1 < pChallengeListLoop.Length )
			{
				iChallengeStartIndex = iCurrentTierIndex +1 ;
				iCurrentTierIndex +=3 ;
			}
		}

		// Each row is 95% of screen width, centred, and 15% of screen height tall. The first row
		// sits at 20% of the height and later rows stack one row height apart.
		Vector2 vStartBGSize = new Vector2( Screen.width * 0.95f, Screen.height * 0.15f ) ;
		Vector2 m_vTopBG_Position = new Vector2( (Screen.width - vStartBGSize.x) /2, Screen.height * 0.2f ) ;

		float fRectDist = Screen.height * 0.15f ;
		for( int i = 0 ; i < 3 ; i++ )
		{
			// Keeps the row index inside the array; since 27 splits into groups of three starting
			// at multiples of 3, every shown group has all three rows.
			if(( iChallengeStartIndex + i ) < pChallengeList.Length )
			{
				// Completion is looked up by tier index and absolute ID, while the row text comes
				// straight from the first-tier array.
				if( ChallengeManager.IsChallengeCompleted( m_iCurrentTierIndex, iChallengeStartIndex + i )  )
				{
					GUI.DrawTexture( new Rect( m_vTopBG_Position.x, m_vTopBG_Position.y + (fRectDist*i), vStartBGSize.x, vStartBGSize.y), pGameUI.m_tChallengeComplete ) ;
				}
				else
				{
					GUI.DrawTexture( new Rect( m_vTopBG_Position.x, m_vTopBG_Position.y + (fRectDist*i), vStartBGSize.x, vStartBGSize.y), pGameUI.m_tChallengeIncomplete ) ;
				}
				GUI.Label( new Rect( m_vTopBG_Position.x, m_vTopBG_Position.y + (fRectDist*i), vStartBGSize.x, vStartBGSize.y), pChallengeList[iChallengeStartIndex + i].GetChallengeText(), pGameUI.m_sChallengesFont );
			}
		}

		if( p_bRenderLevel )
		{
			// Mini Progress Bar
			// Fill the bar up as we complete the challenges.  

			GUI.DrawTexture( new Rect( m_vTopBG_Position.x, m_vTopBG_Position.y + (fRectDist*3.5f), vStartBGSize.x, vStartBGSize.y * 0.4f ), pGameUI.m_tChallengeLevelBar ) ;
			Vector2 vMiniBarSize = new Vector2( vStartBGSize.x * 0.95f, vStartBGSize.y * 0.4f ) ;
			// The filled fraction is the level goal minus the challenges still needed, divided by
			// that goal; e.g. level 0 with goal 3 and one remaining fills 2/3 of the width.
			float fCurrentLevelMaxNumGoals = m_arrLevelGoals[m_iCurrentPlayerLevel] - m_iNumChallengesTillNextLevel ;
			float fCurrentMiniBarMax = m_arrLevelGoals[m_iCurrentPlayerLevel] ;

			float fRatio = fCurrentLevelMaxNumGoals / fCurrentMiniBarMax ;

			// At the level displayed as 9 the bar is drawn full, whatever the counts are.
			if( m_iCurrentPlayerLevel+1 == 9 )
				fRatio = 1.0f ;

			vMiniBarSize.x = vStartBGSize.x * fRatio ;
			GUI.DrawTexture( new Rect( m_vTopBG_Position.x, m_vTopBG_Position.y + (fRectDist*3.5f), vMiniBarSize.x, vMiniBarSize.y ), pGameUI.m_tChallengeLevelFill ) ;

			// The stored level is zero-based, so level 0 is displayed as Level 1.
			GUI.Label( new Rect( m_vTopBG_Position.x, m_vTopBG_Position.y + (fRectDist*3.75f), vStartBGSize.x, vStartBGSize.y), "Level " + (m_iCurrentPlayerLevel+1), pGameUI.m_sHudFont );
		}
	}

	/// <summary>
	/// Ends a run: counts it, folds this run's distance, coins, time and score into the lifetime
	/// records, and reports scores to leaderboards. It also records p_iWave if it beats the highest
	/// zombie wave, then saves. It reads the per-run counters, so it must run before
	/// ResetThisRunStats clears them.
	/// </summary>
	static public void PlayerCrashed( int p_iWave )
	{
		m_iTotalNumRuns ++ ;

		// Record stats
		if( m_fNumMetersTravelledThisGame > m_fLongestDistanceTravelled )
		{
			m_fLongestDistanceTravelled = m_fNumMetersTravelledThisGame ;

			// Only a new best distance is reported, followed by a request to the plugin to
			// retrieve score data.
			SS_PluginManager.Instance().ReportHighScore( (int)m_fLongestDistanceTravelled, "YOUR_DISTANCE_LEADERBOARD_ID" ) ;
			SS_PluginManager.Instance().RetrieveGameCenterScoreData( true ) ;
		}

		if( m_iNumCoinsThisGame > m_iMostCoinsCollectedSingleRun )
		{
			m_iMostCoinsCollectedSingleRun = m_iNumCoinsThisGame ;
		}

		if( m_fTimeSpentThisRun > m_fLongestTimeSingleRun )
		{
			m_fLongestTimeSingleRun = m_fTimeSpentThisRun ;
		}

		// Get total player run score
		if( m_iPlayerRunScore > m_iPlayerHighScore )
		{
			// Stays true until ResetThisRunStats, so IsNewHighScore can report it after the run
			// ends.
			m_bHighScoreAchieved = true ;

			m_iPlayerHighScore = m_iPlayerRunScore ;

			SS_PluginManager.Instance().ReportHighScore( m_iPlayerHighScore, "YOUR_SCORE_LEADERBOARD_ID" ) ;
		}

		// Run finished without using any revives
		if( m_iRevivesUsedThisRun == 0 )
		{
			// The run score goes to this board only when no revive was used this run.
			SS_PluginManager.Instance().ReportHighScore( m_iPlayerRunScore, "YOUR_NO_DEATH_LEADERBOARD_ID" ) ;
		}

		// Coins this run are reported on every crash, not only when they set a record.
		SS_PluginManager.Instance().ReportHighScore( m_iNumCoinsThisGame, "YOUR_COIN_LEADERBOARD_ID" ) ;

		if( p_iWave > m_iHighestZombieWavePassed )
		{
			m_iHighestZombieWavePassed = p_iWave ;
			SS_PluginManager.Instance().ReportHighScore( m_iHighestZombieWavePassed, "YOUR_ZOMBIE_WAVE_LEADERBOARD_ID" ) ;
		}

		// Saving last means the updated records and run count are stored together.
		SaveChallengeData() ;
	}

	static public int GetTotalNumRuns()
	{
		return m_iTotalNumRuns ;
	}

	/// <summary>
	/// Marks one challenge complete and updates the level counters; IDs outside 0 to 26 are
	/// ignored. Only the first-tier array is written, whatever p_iTier is. This method does not
	/// check whether the challenge is already done, so every caller checks IsChallengeCompleted
	/// first; otherwise one challenge would be counted twice.
	/// </summary>
	static private void CompleteChallenge( int p_iTier, int p_iID )
	{
		if( ( p_iID < 0 ) || ( p_iID > (m_iNumChallengesPerTier-1) ) ) // ID within range of 27 challenges for the tier
		{
			return ;
		}

		// Public fields hold a five-second timer and the ID of the challenge just completed.
		m_fAchievementTimer = 5.0f ;
		m_iAchievementID = p_iID ;

		m_lTier1Challenges[p_iID].SetChallengeCompleted( true ) ;
		m_iNumChallengesComplete++ ;
		m_iNumChallengesTillNextLevel -- ;

		// The sound plays only if a GameObject named cart_controller with a CartControllor
		// component exists; without it the completion still counts.
		GameObject pCartObject = GameObject.Find("cart_controller") ;
		CartControllor pCartControllor = pCartObject != null ? pCartObject.GetComponent<CartControllor>() : null ;
		if( pCartControllor != null )
			pCartControllor.PlayAchievementSFX() ;


		CheckLevel() ;
	}

	/// <summary>
	/// Levels up when the remaining count reaches zero, then sets the new remaining count to the
	/// gap between consecutive cumulative goals. E.g. going from level 0 to level 1 gives 6 - 3 = 3
	/// challenges to go.
	/// </summary>
	static private void CheckLevel()
	{
		// When I complete the level goal, increase levels, decrease number of challenges till next level, and bump up the goal to the new amount
		if( m_iNumChallengesTillNextLevel == 0 )
		{
			m_iCurrentPlayerLevel ++ ;
			LeveledUp() ;

			// Normalize -- subtract the total of the previous level from the current level
			m_iNumChallengesTillNextLevel = ( m_arrLevelGoals[m_iCurrentPlayerLevel] - m_arrLevelGoals[m_iCurrentPlayerLevel-1] ) ;
		}
	}

	/// <summary>
	/// Returns false for IDs outside 0 to 26 and for any tier other than 0, 1 or 2; tiers 1 and 2
	/// read their own arrays.
	/// </summary>
	static private bool IsChallengeCompleted( int p_iTier, int p_iID )
	{
		bool bCompleted = false ;

		if( ( p_iID >= 0 ) && ( p_iID <= (m_iNumChallengesPerTier-1) ) )
		{
			switch( p_iTier )
			{
			case 0 : 
				bCompleted = m_lTier1Challenges[p_iID].IsChallengeComplete() ;
				break ;
			case 1 :
				bCompleted = m_lTier2Challenges[p_iID].IsChallengeComplete() ;
				break ;
			case 2 : 
				bCompleted = m_lTier3Challenges[p_iID].IsChallengeComplete() ;
				break ;
			}
		}
		return bCompleted ;
	}

	/// <summary>
	/// Adds 750 coins and shows an alert through the UI object, then plays the level-up sound; each
	/// part is skipped if its object or component is missing.
	/// </summary>
	static private void LeveledUp()
	{
		// Reward the player with coins
		GameObject pUIObject = GameObject.Find("UI") ;
		GameUI pUI = pUIObject != null ? pUIObject.GetComponent<GameUI>() : null ;
		if( pUI != null )
		{
		
			pUI.IncreaseCoinCount( 750 ) ;
			pUI.DisplayAlertMessage( "Leveled Up!" ) ;
		}

		GameObject pCartObject = GameObject.Find("cart_controller") ;
		CartControllor pCartControllor = pCartObject != null ? pCartObject.GetComponent<CartControllor>() : null ;
		if( pCartControllor != null )
			pCartControllor.PlayLevelUpSFX() ;
	}

	static public int GetPlayerRunScore()
	{
		return m_iPlayerRunScore ;
	}

	static public int GetPlayerHighScore()
	{
		return m_iPlayerHighScore ;
	}

	// Some challenges reset stats each game, so we need to reset some stats
	static public void ResetThisRunStats()
	{
		// Lifetime totals are left alone. The revive gem cost goes back to 1 and the high-score
		// flag to false, so call this only after PlayerCrashed has read the run values.
		m_iNumCoinsThisGame = 0 ;
		m_iNumJumpsThisGame = 0 ;
		m_fNumMetersTravelledThisGame = 0 ;
		m_fDurationTiltedThisGame = 0 ;
		m_iNumBrokenTracksPassedThisGame = 0 ;

		m_iNumPowerupsCollectedThisGame = 0 ;

		m_fTimeSpentThisRun = 0 ;

		m_iPlayerRunScore = 0 ;
		m_iRevivesUsedThisRun = 0 ;
		m_iReviveGemCost = 1 ;
		m_bHighScoreAchieved = false ;

		m_iZombiePointsThisRun = 0 ;
		m_iTotalZombiesKilledThisRun = 0 ;
	}

	/// <summary>
	/// Each kill adds one to the lifetime and run kill counts and adds its points to the run's
	/// zombie points, which UpdateMetersTravelled counts in the run score.
	/// </summary>
	static public void AddZombieKill( int p_iZombiePoints )
	{
		m_iTotalZombiesKilled ++ ;
		m_iTotalZombiesKilledThisRun ++ ; 
		m_iZombiePointsThisRun += p_iZombiePoints ;
	}

	static public int GetZombiesKilledThisRun()
	{
		return m_iTotalZombiesKilledThisRun ;
	}

	static public int GetTotalZombieKills()
	{
		return m_iTotalZombiesKilled ;
	}

	/// <summary>
	/// Adds to both the lifetime and run coin totals, then checks two chains of coin challenges.
	/// Each else-if chain completes at most one challenge per call. E.g. a lifetime total jumping
	/// from 0 to 600 completes Collect 200 Coins now and Collect 500 Coins on the next pickup.
	/// </summary>
	static public void PickupCoins( int p_iCoinsToAdd )
	{
		m_iTotalCollectedCoins += p_iCoinsToAdd ;
		m_iNumCoinsThisGame += p_iCoinsToAdd ;

		// Challenge complete for number of coins collected
		if( (m_iTotalCollectedCoins >= 200) && (IsChallengeCompleted( 0, 0 ) == false) )
		{
			CompleteChallenge( 0, 0 ) ;
		}
		else if( (m_iTotalCollectedCoins >= 500) && (IsChallengeCompleted( 0, 7 ) == false) )
		{
			CompleteChallenge( 0, 7 ) ;
		}
		else if( (m_iTotalCollectedCoins >= 1000) && (IsChallengeCompleted( 0, 13 ) == false) )
		{
			CompleteChallenge( 0, 13 ) ;
		}
		else if( (m_iTotalCollectedCoins >= 1500) && (IsChallengeCompleted( 0, 17 ) == false) )
		{
			CompleteChallenge( 0, 17 ) ;
		}
		else if( (m_iTotalCollectedCoins >= 2500) && (IsChallengeCompleted( 0, 20 ) == false) )
		{
			CompleteChallenge( 0, 20 ) ;
		}
		else if( (m_iTotalCollectedCoins >= 5000) && (IsChallengeCompleted( 0, 25 ) == false) )
		{
			CompleteChallenge( 0, 25 ) ;
		}

		// The run chain checks the highest threshold first, so after 1000 run coins complete ID
		// 23, IDs 12 and 8 complete on later pickups if still open.
		if( (m_iNumCoinsThisGame >= 1000) && (IsChallengeCompleted( 0, 23 ) == false) )
		{
			CompleteChallenge( 0, 23 ) ;
		}
		else if( (m_iNumCoinsThisGame >= 200) && (IsChallengeCompleted( 0, 12 ) == false) )
		{
			CompleteChallenge( 0, 12 ) ;
		}
		else if( (m_iNumCoinsThisGame >= 100) && (IsChallengeCompleted( 0, 8 ) == false) )
		{
			CompleteChallenge( 0, 8 ) ;
		}
	}

	static public int GetCoinsCollectedThisRun()
	{
		return m_iNumCoinsThisGame ;
	}

	static public int GetTotalCoinsCollected()
	{
		return m_iTotalCollectedCoins ;
	}

	static public int GetMostCoinsSingleRun()
	{
		return m_iMostCoinsCollectedSingleRun ;
	}



	/// <summary>
	/// Jumps are counted per run, so all 25 must happen in one run; ResetThisRunStats restarts the
	/// count.
	/// </summary>
	static public void AddJumpThisGame()
	{
		m_iNumJumpsThisGame ++ ;

		// Complete Challenge: Jump 25 Times
		if( (m_iNumJumpsThisGame >= 25) && (IsChallengeCompleted( 0, 1 ) == false) )
		{
			CompleteChallenge( 0, 1 ) ;
		}
	}



	/// <summary>
	/// Completes challenge 2 the first time turbo is used; later calls change nothing.
	/// </summary>
	static public void UseTurbo()
	{
		// Challenge complete for using turbo
		if( IsChallengeCompleted( 0, 2 ) == false ) // Use Turbo
		{
			CompleteChallenge( 0, 2 ) ;
		}
	}



	/// <summary>
	/// Adds p_fDistance to run and lifetime meters and completes at most one distance challenge per
	/// call. It then recomputes the run score from the current run totals.
	/// </summary>
	static public void UpdateMetersTravelled( float p_fDistance )
	{
		m_fNumMetersTravelledThisGame += p_fDistance ;
		m_fNumMetersTravelled += p_fDistance ;

		// The lowest threshold is checked first, so a run already past 1000 m completes 250 m now
		// and 1000 m on a later call.
		if( (m_fNumMetersTravelledThisGame >= 250.0f) && (IsChallengeCompleted( 0, 3 ) == false) )
		{
			CompleteChallenge( 0, 3 ) ;
		}
		else if( (m_fNumMetersTravelledThisGame >= 1000.0f) && (IsChallengeCompleted( 0, 18 ) == false) )
		{
			CompleteChallenge( 0, 18 ) ;
		}
		else if( (m_fNumMetersTravelledThisGame >= 2000.0f) && (IsChallengeCompleted( 0, 21 ) == false) )
		{
			CompleteChallenge( 0, 21 ) ;
		}
		else if( (m_fNumMetersTravelledThisGame >= 4000.0f) && (IsChallengeCompleted( 0, 24 ) == false) )
		{
			CompleteChallenge( 0, 24 ) ;
		}

		// Score Base is 10
		int iScoreBase = 10 ;
		// 10 points per whole meter, plus 10 per coin, plus zombie points, minus 100 per revive.
		// E.g. 300.7 m, 20 coins, 50 zombie points and one revive give 3000 + 200 + 50 - 100 =
		// 3150. The score is only recomputed here, so coins or kills after the last distance
		// update count from the next call.
		m_iPlayerRunScore = ( (int)m_fNumMetersTravelledThisGame * iScoreBase ) + ( m_iNumCoinsThisGame * iScoreBase ) + m_iZombiePointsThisRun - ( m_iRevivesUsedThisRun * (iScoreBase * 10) ) ;
		// A negative total, possible after revives early in a run, is clamped to 0.
		if( m_iPlayerRunScore < 0 )
		{
			m_iPlayerRunScore = 0 ;
		}
	}

	/// <summary>
	/// The int cast truncates toward zero, e.g. 249.9 meters returns 249.
	/// </summary>
	static public int GetMetersTravelledThisRun()
	{
		return (int)m_fNumMetersTravelledThisGame ;
	}

	static public int GetMetersTravelled()
	{
		return (int)m_fNumMetersTravelled ;
	}

	static public int GetLongestDistance()
	{
		return (int)m_fLongestDistanceTravelled ;
	}


	/// <summary>
	/// Adds p_fTime to both lifetime and run time; PlayerCrashed compares the run value with the
	/// longest run.
	/// </summary>
	static public void UpdateTimeSpent( float p_fTime )
	{
		m_fTotalTimeSpent += p_fTime ;

		m_fTimeSpentThisRun += p_fTime ;
	}

	static public float GetOverallTimeSpent()
	{
		return m_fTotalTimeSpent ;
	}

	static public float GetTimeSpentThisRun()
	{
		return m_fTimeSpentThisRun ;
	}

	static public float GetLongestTimeSingleRun()
	{
		return m_fLongestTimeSingleRun ;
	}

	/// <summary>
	/// Each call adds this frame's Time.deltaTime, so calling it once per tilted frame measures
	/// seconds tilted until ResetTiltTime clears it. The 15-second check comes first, so 30 seconds
	/// completes on a frame after 15 has.
	/// </summary>
	static public void UpdateTiltTime()
	{
		m_fDurationTiltedThisGame += Time.deltaTime ;

		if( (m_fDurationTiltedThisGame >= 15.0f) && (IsChallengeCompleted( 0, 4 ) == false) )
		{
			CompleteChallenge( 0, 4 ) ;
		}
		else if( (m_fDurationTiltedThisGame >= 30.0f) && (IsChallengeCompleted( 0, 10 ) == false) )
		{
			CompleteChallenge( 0, 10 ) ;
		}
	}

	static public void ResetTiltTime()
	{
		m_fDurationTiltedThisGame = 0 ;
	}


	// Buy New Color

	static public void PurchasedColor()
	{
		// Challenge complete for buying new color
		if( IsChallengeCompleted( 0, 5 ) == false )
		{
			// Once completed, later color purchases skip both the completion and the save.
			CompleteChallenge( 0, 5 ) ;

			// Saves at once instead of waiting for PlayerCrashed.
			SaveChallengeData() ;
		}
	}

	/// <summary>
	/// Magnets are counted over the player's lifetime and saved, so three across any number of runs
	/// complete challenge 6.
	/// </summary>
	static public void AddMagnetCollected()
	{
		m_iNumMagnetsCollected ++ ;

		if( (m_iNumMagnetsCollected >= 3) && (IsChallengeCompleted( 0, 6 ) == false) )
		{
			CompleteChallenge( 0, 6 ) ;
		}
	}

	/// <summary>
	/// Each revive doubles the gem cost for the rest of the run (1, 2, 4, 8...) until
	/// ResetThisRunStats restores 1. Each revive also costs 100 run-score points in
	/// UpdateMetersTravelled.
	/// </summary>
	static public void UseSecondLife()
	{
		m_iRevivesUsedThisRun ++ ;

		m_iReviveGemCost *= 2 ;

		if( IsChallengeCompleted( 0, 9 ) == false )
		{
			CompleteChallenge( 0, 9 ) ;
		}
	}

	/// <summary>
	/// Broken tracks are counted per run, so all 25 must be passed in a single run.
	/// </summary>
	static public void PassedBrokenTrack()
	{
		m_iNumBrokenTracksPassedThisGame ++ ;

		if( (m_iNumBrokenTracksPassedThisGame >= 25) && (IsChallengeCompleted( 0, 11 ) == false) )
		{
			CompleteChallenge( 0, 11 ) ;
		}
	}

	static public void UpgradedTurbo()
	{
		if( IsChallengeCompleted( 0, 14 ) == false )
		{
			CompleteChallenge( 0, 14 ) ;
		}
	}

	/// <summary>
	/// Completes challenge 15, whose text is Beat a Best Distance.
	/// </summary>
	static public void BeatFriendsScore()
	{
		if( IsChallengeCompleted( 0, 15 ) == false )
		{
			CompleteChallenge( 0, 15 ) ;
		}
	}

	/// <summary>
	/// Powerups are counted per run; the fourth one in a single run completes challenge 16.
	/// </summary>
	static public void AddPowerupCollectedThisGame()
	{
		m_iNumPowerupsCollectedThisGame ++ ;

		if( (m_iNumPowerupsCollectedThisGame >= 4) && (IsChallengeCompleted( 0, 16 ) == false) )
		{
			CompleteChallenge( 0, 16 ) ;
		}
	}

	/// <summary>
	/// Counts the purchase, then rescans powerup levels, because the upgrade challenges depend on
	/// how many powerups are upgraded, not on the purchase count.
	/// </summary>
	static public void UpgradedPowerup()
	{
		m_iNumUpgradesPurchased ++ ;


		CheckUpgradedPowerups() ;

	}

	/// <summary>
	/// Counts powerups whose level is above 0 in SS_PowerupManager; two or more complete challenge
	/// 19, three or more challenge 22. The two ifs are independent, so one scan that finds three
	/// can complete both.
	/// </summary>
	static private void CheckUpgradedPowerups()
	{
		// Go through powerups, see what their current level is, see if they are the max level
		int iNumPowerupsWithUpgrades = 0 ;
		int iNumPowerupsMaxedOut = 0 ;

		for( int i = 0 ; i < SS_PowerupManager.Instance().GetNumberOfPowerups() ; i++ )
		{
			if( SS_PowerupManager.Instance().GetPowerup(i).GetLevel() > 0 )
				iNumPowerupsWithUpgrades ++ ;

			if( SS_PowerupManager.Instance().GetPowerup(i).GetLevel() == SS_PowerupManager.Instance().GetPowerup(i).GetMaxLevel() )
				iNumPowerupsMaxedOut ++ ;
		}

		if( (iNumPowerupsWithUpgrades >= 2) && (IsChallengeCompleted( 0, 19 ) == false) )
		{
			CompleteChallenge( 0, 19 ) ;
		}

		if( (iNumPowerupsWithUpgrades >= 3) && (IsChallengeCompleted( 0, 22 ) == false) )
		{
			CompleteChallenge( 0, 22 ) ;

			// Saves at once after Upgrade 3 Powerups completes.
			SaveChallengeData() ;
		}
	}

	static public int GetRevivesUsedThisRun()
	{
		return m_iRevivesUsedThisRun ;
	}

	static public int GetReviveGemCost()
	{
		return m_iReviveGemCost ;
	}

	static public bool IsNewHighScore()
	{
		return m_bHighScoreAchieved ;
	}

	/// <summary>
	/// Completes the last challenge, ID 26.
	/// </summary>
	static public void NewCharacterPurchased()
	{
		if( IsChallengeCompleted( 0, 26 ) == false )
		{
			CompleteChallenge( 0, 26 ) ;
		}
	}

	// Measured across multiple runs
	static private int m_iTotalCollectedCoins = 0 ;
	/// <summary>
	/// The per-run coin count feeds the run score and the single-run coin challenges, and
	/// ResetThisRunStats clears it.
	/// </summary>
	static private int m_iNumCoinsThisGame = 0 ;

	static private int m_iMostCoinsCollectedSingleRun = 0 ;

	static private int m_iNumJumpsThisGame = 0 ;
	static private float m_fNumMetersTravelledThisGame = 0 ;
	static private float m_fNumMetersTravelled = 0 ;
	static private float m_fLongestDistanceTravelled = 0 ;

	static private float m_fDurationTiltedThisGame = 0 ;
	static private int m_iNumMagnetsCollected = 0 ;
	static private int m_iNumBrokenTracksPassedThisGame = 0 ;

	static private int m_iNumPowerupsCollectedThisGame = 0 ;
	static private int m_iNumUpgradesPurchased = 0 ;

	static private float m_fTotalTimeSpent = 0 ;
	static private float m_fTimeSpentThisRun = 0 ;
	static private float m_fLongestTimeSingleRun = 0 ;

	static private int m_iTotalNumRuns = 0 ;

	// Skull revive costs will increase with each use per run, restore at next run.
	// Function will be ReviveCost = Value * 2^(# of revives used)
	static private int m_iRevivesUsedThisRun = 0 ;
	/// <summary>
	/// Doubled in UseSecondLife and reset to 1 by ResetThisRunStats.
	/// </summary>
	static private int m_iReviveGemCost = 1 ;

	static private bool m_bHighScoreAchieved = false ;
	static private int m_iPlayerHighScore = 0 ;
	static private int m_iPlayerRunScore = 0 ;

	/// <summary>
	/// Must stay declared above the arrays: static initializers run in text order, and the arrays
	/// get 27 slots only because this is already set.
	/// </summary>
	static private int m_iNumChallengesPerTier = 27 ;

	/// <summary>
	/// Slots start null; LoadChallengeData fills this first array.
	/// </summary>
	static public Challenge[] m_lTier1Challenges = new Challenge[m_iNumChallengesPerTier] ;
	static public Challenge[] m_lTier2Challenges = new Challenge[m_iNumChallengesPerTier] ;
	static public Challenge[] m_lTier3Challenges = new Challenge[m_iNumChallengesPerTier] ;

	// Player level.  
	static public int m_iCurrentPlayerLevel = 0 ;

	/// <summary>
	/// Total challenges ever completed; it is saved, and at load it gives the count still needed
	/// for the next level.
	/// </summary>
	static public int m_iNumChallengesComplete = 0 ;
	/// <summary>
	/// Challenges left before the next level; CompleteChallenge decrements it and CheckLevel
	/// refills it at zero.
	/// </summary>
	static public int m_iNumChallengesTillNextLevel = 0 ;

	// Simple way to tweat levels, work on feel
	static private int[] m_arrLevelGoals = { 3, 6, 9, 12, 15, 18, 21, 27, 50, 57  } ;

	static private int m_iTotalZombiesKilledThisRun = 0 ;
	static private int m_iTotalZombiesKilled = 0 ;
	static private int m_iHighestZombieWavePassed = 0 ;
	static private int m_iZombiePointsThisRun = 0 ;

	/// <summary>
	/// Set to 0 by LoadChallengeData.
	/// </summary>
	static private int m_iCurrentTierIndex = 0 ;


	/// <summary>
	/// CompleteChallenge sets this to 5 seconds and sets the ID below at the same time.
	/// </summary>
	static public float m_fAchievementTimer = 0.0f ;
	static public int m_iAchievementID = 0 ;

	static public string m_strGameCenterName = "" ;
	static public string m_strGameCenterFriend = "" ;
	static public int m_iGameCenterFriendDistance = 0 ;
	static private bool m_bGameCenterFriendDataRetrieved = false ;
}
