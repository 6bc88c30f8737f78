using UnityEngine;
using System.Collections.Generic;

public class GameUI : MonoBehaviour
{
	#region PUBLIC INSPECTOR VARS
	public Texture		m_tGenericBackground;
	string		m_strTwitterRepostMessage = "";
	public GUIStyle		m_sGenericButton;
	//Side Tab Menu
	public Texture	m_tMenuTabBG;
	public Texture	m_tCoinBox;
	public GUIStyle	m_sCoinBox;
	public Texture	m_tChallengesBtn;
	public Texture	m_tFbBtn;
	public Texture	m_tTwittrBtn;
	public GUIStyle m_sStoreBtn;
	public GUIStyle m_sChallengesBtn;
	public GUIStyle m_sLeaderboardBtn;
	public GUIStyle m_sCustomizeBtn;
	public GUIStyle m_sStatsBtn;
	public GUIStyle m_sFbBtn;
	public GUIStyle m_sTwittrBtn;
	public Texture	m_tCoinIcon;
	public GUIStyle m_sLightWoodButton;
	
	//Challenges
	public Texture	m_tChallengesTitleBG;
	public Texture	m_tChallengesTitleText;
	public Texture	m_tChallengeIncomplete;
	public Texture	m_tChallengeComplete;
	public Texture	m_tChallengeLevelBar;
	public Texture	m_tChallengeLevelFill;
	
	//Settings
	public GUIStyle m_sSettingsBtn;
	public GUIStyle m_sHomeBtn;
	public GUIStyle m_sRestartBtn;
	public GUIStyle m_sResumeBtn;
	public Texture	m_tSettingsBG;
	public Texture	m_tSettingsTitleText;
	public GUIStyle m_sSettingsSecondLifeBtn;
	public Texture	m_tReviveTimerFill;
	public Texture	m_tReviveTimerBG;
	
	//Stats Tab
	public Texture	m_tStatsBG;
	public Texture	m_tStatsTitleText;
	public GUIStyle	m_sStatsGameCenterBtn;
	public GUIStyle m_sStatsSingleBtn;
	public GUIStyle m_sStatsOverallBtn;
	public GUIStyle	m_sSettingsBackBtn;
	public GUIStyle	m_sSettingsBottomBtn;
	
	//Fonts
	public GUIStyle			m_sChallengesFont;
	public GUIStyle			m_sStatsFont;
	public GUIStyle			m_sHudFont;
	public GUIStyle			m_sOnScreenFont;
	public GUIStyle			m_sStoreFont;
	public GUIStyle			m_sStoreFontSmall;
	public GUIStyle			m_sRunCompleteFont;
	public GUIStyle			m_sMinSizeFont;
	public GUIStyle			m_sPowerupFontLarge;
	public GUIStyle			m_sTutorialFont;
	public GUIStyle			m_sAlertFont;
	
	//Stats Tab Vars
	enum VISIBLE_STATS{NONE, SINGLE, OVERALL};
	VISIBLE_STATS			m_eCurrStatsShowing = VISIBLE_STATS.NONE;
	
	//Customize Cart
	public Texture	m_tCustomizeBG;
	public Texture	m_tCustomizeTitleText;
	public Texture	m_tColorCartBox;
	public List<Texture>	ColorSwatchTextureList;
	int[]		m_arrCartColorsPurchased			= new int[9];
	public GUIStyle	m_sGetCoinsBtn;
	public GUIStyle	m_sBuyBtn;
	public Texture[]		m_arrCartRenders;
	public List<Texture>	m_lCartTextures;
	int		m_iCurrentCartTexture;
	int		m_iCurrentCartTexPreview;
	
	//Character Select
	public Texture m_tMaleSelectionIcon;
	public Texture m_tFemaleSelectionIcon;
	int m_iFemaleCharacterCost = 10000;
	
	//Store IAP
	public Texture	m_tStoreTitleText;
	public GUIStyle	m_sStorePowerupsBtn;
	public GUIStyle	m_sStoreCharactersBtn;
	public GUIStyle	m_sStoreCartsBtn;
	public Texture	m_pPowerupHUDBackground;
	public List<Texture> m_lPowerupIcons;
	public Texture	m_tPowerupsBuyBox;
	public Texture m_tPowerupMeter;
	public GUIStyle	m_sPowerupBuyBtn;
	public GUIStyle	m_sPowerupUpgradeBtn;
	Vector2 m_vPowerupListSize;
	Vector2 m_vPowerupsListPosVisible;
	Vector2 m_vPowerupsListPosCurrent;
	float m_fPowerupListVelocity=0;
	enum LIST_STATES {ANIM_IN=0,ANIM_OUT, VISIBLE,HIDDEN};
	LIST_STATES	m_eCurrentPowerupListState = LIST_STATES.HIDDEN;
	public Texture	m_tCoinStoreTitleText;
	public Texture	m_tCoinStoreBuyBox;
	public GUIStyle m_sCoinStoreBuyBox;
	string[] m_arrPurchaseNames = new string[]{"Coin Boost", "Coin Loot", "Coin Chest","Coin Bombshell"};
	string[] m_arrPurchaseAmounts = new string[]{"x125000", "x7500", "x50000","x125000"};
	string[] m_arrPurchaseCosts = new string[]{"0.99", "1.99", "4.99","9.99"};
	
	//Prompts
	public Texture	m_tAppRatingPopup;
	public GUIStyle m_sAppRatingConfirmBtn;
	public GUIStyle m_sAppRatingCancelBtn;
	bool		m_bAppReviewed = false;
	bool m_bShowAppRatingPopup = false;
	int m_iTotalTimesAppOpened = 0;
	public Texture	m_tClaimCoinsPopup;
	public GUIStyle	m_sClaimCoinsOkBtn;
	bool			m_bShowClaimCoinsPopup;
	
	//Run Complete
	public Texture	m_tChest;
	
	//Audio
	public AudioClip m_pZombieMoan;
	public AudioClip m_pTickSFX;
	public AudioClip m_pZombieThemeClip;
	
	//High Score
	float m_fHighScoreFlashTimer = 0;
	Color m_cHighScoreColor = Color.black;
	
	//Stats Anim vars
	float m_fStatsAnimTimer = 0;
	int 	m_iDistanceStat = 0;
	int		m_iCoinsStat = 0;
	int 	m_iKillsStat = 0;
	int 	m_iScoreStat = 0;
	int		m_iVideoCoins = 0;
	enum STATS_ANIM{eDISTANCE, eCOINS, eKILLS, eTOTAL_SCORE, eREWARD, PAUSE,eFINISHED, eMORE_COINS};
	float	m_fRewardAlpha = 0;
	Texture	m_tPowerupRewardTexture;
	int		m_iPowerupRewardCount = 1;
	private float m_fPauseTimer = 0;
	private STATS_ANIM m_eCurrentStatsState;
	private STATS_ANIM m_eNextState;
	public Texture m_tPauseTitleText;
	public Texture m_tTargetDistanceMeter;
	public Texture m_tTargetDistanceMeterFill;
	public Texture m_tTargetDistanceMeterBoarder;

	//Pause
	public GUIStyle m_sPauseBtn;

	//Transition
	Rect m_rMenuPanel;
	Vector2[] m_arrMenuBtnSizes;
	Vector2 m_vPanelPosition;
	
	//Input
	Vector2 m_vFirstTouchPosition = new Vector2(-1,-1);
	float m_fThreshold = 5;
	
	//References
	CartControllor		pCart;

	string m_strMenuState = "main_menu";
	private MENU_STATES m_eCurrentState;
	
	public enum MENU_STATES {TAB,CHALLENGES,SETTINGS,STATS,CUSTOMIZE,CHARACTER_SELECT,
		PAUSE, COUNTDOWN, STORE, POWERUPS, COIN_STORE, RUN_COMPLETE_PAGE_01, RUN_COMPLETE_PAGE_02, VIDEO,NONE};
	
	bool			m_bAlertTextFadingIn = true;
	float			m_fAlertTextAlpha = 1;
	string			m_strAlertText = "";
	float			m_fAlertTimerMax = 4;
	float			m_fAlertWidthMod = 1;
	
	//Zomibe UI
	public Texture m_tZombieMeterBG;
	public Texture m_tZombieMeterFill;
	bool		 m_bShowZombieMeter = false;
	bool		 m_bFadeZombieTheme = false;
	float m_fWaveTitleAlpha = 1; 
	float m_fZombieMeterAlpha = 0.5f;
	Color m_pZombieMeterColor = Color.white;
	float m_fMeterFlashTimer = 0;
	
	#endregion
	
	#region PRIVATE VARS
	//States
	bool	m_bPanelAnimatingOut	= false;
	bool	m_bPanelAnimatingIn		= false;
	float	m_fPanelAnimSpeed		= 200;
	
	MENU_STATES m_ePrevState=MENU_STATES.NONE;
	
	//User Alert
	bool	m_bDisplayAlert			= false;
	float	m_fAlertTextDurationTimer = 0;
	Vector2 m_vAlertPosition;
	
	//COUNTDOWN STATE
	float	m_fCountdownTimer		= 4;
	public	GUIStyle m_sCountdownStyle;
	
	//Challenge Notification
	Vector2	m_vChallengeWindowSize;
	Vector2 m_vChallengeWindowPosOut	= new Vector2(0,0);
	Vector2 m_vChallengeWindowPosCurrent;
	
	//Stats
	int		m_iFurthestDistance		= 0;
	int		m_iMostCoinsSingleRun	= 0;
	float	m_fTimeSpentSingleRun	= 0;
	int 	m_iCurrentCoinCount		= 0;
	int 	m_iTotalDistance		= 0;
	float	m_fTimeSpentOverall		= 0;
	int		m_iTotalPlaysOverall	= 0;
	int		m_iChallengesComplete	= 0;
	
	//Powerups
	int		m_iNumTurboPowerups=0;
	int		m_iTurboBoostDuration=0;
	
	int		m_iNumShieldPowerups=0;
	int		m_iShieldDuration=0;
	
	int		m_iNumCoinMagnets=0;
	int		m_iMagnetDuration=0;
	
	
	public int		m_iNumSecondLifes = 0;
	
	//New Powerup
	public Texture m_tHighlightIcon;
	float	m_fPowerHighlightDuration	= 0;
	float	m_fPowerHighlightTimer		= 0;
	bool	m_pPowerHightlightVisible	= false;
	int		m_iPowerToHighlight=0;
	int m_iPowerupRewardIndex = -1;
	//Settings
	private float	m_fGUIAlpha=1;
	
	//Sound
	bool	m_bMusicOn;
	bool	m_bSFXOn;
	
	//Winning
	bool	m_bMetersTargetBeatThisRun=false;
	public	AudioClip	m_pButtonPressSFX;
	public AudioClip m_pAchievementSFX;
	
	//Target Score
	int		m_fTargetMeters;
	string 	m_strTargetAlias;
	
	//HUD
	[HideInInspector]
	public bool	m_bNoGUI;
	bool	m_bTutorialBtnPressed;
	float	m_fUITopPosY;
	#endregion
	
	
	//---------- UNITY FUNCTIONS ------------
	#region UNITY FUNCTIONS
	
	void Awake()
	{
		SS_PluginManager.Instance();
	}
	void OnEnable()
	{
		SS_PluginManager.Instance().OnEnable();
	}
	void OnDisable()
	{
		SS_PluginManager.Instance().OnDisable();
	}
	
	void Start ()
	{
		SS_PowerupManager.Instance();
		LoadHighPriorityData();


		if(PlayerPrefs.GetInt("CurrentCoinCount_Bonus",0)==0)
		{
			m_iCurrentCoinCount += 200;
			PlayerPrefs.SetInt("CurrentCoinCount",m_iCurrentCoinCount);
			PlayerPrefs.SetInt("CurrentCoinCount_Bonus",1);
		}

		#region INIT TWEEN RECTS
		m_vPanelPosition		= new Vector2(Screen.width-Screen.width*0.6f,0);
		m_rMenuPanel			= new Rect(m_vPanelPosition.x,m_vPanelPosition.y,Screen.width*0.6f,Screen.height);
		#endregion	
		
		
		
		#region INIT BTN SIZES
		m_arrMenuBtnSizes = new Vector2[5];
		m_arrMenuBtnSizes[0] = new Vector2(m_rMenuPanel.width*0.65f , m_rMenuPanel.height * 0.1f);
		m_arrMenuBtnSizes[1] = new Vector2(m_rMenuPanel.width*0.75f , m_rMenuPanel.height * 0.12f);
		m_arrMenuBtnSizes[2] = new Vector2(m_rMenuPanel.width*0.8f , m_rMenuPanel.height * 0.13f);
		m_arrMenuBtnSizes[3] = new Vector2(m_rMenuPanel.width*0.75f , m_rMenuPanel.height * 0.15f);
		m_arrMenuBtnSizes[4] = new Vector2(m_rMenuPanel.width*0.7f , m_rMenuPanel.height * 0.115f);
		#endregion
		
		m_vFirstTouchPosition	= new Vector2(-1,-1);
		m_fThreshold			= 5;
		
		//Load color prefs
		GameObject cart = GameObject.Find("cart_skinned_mesh");
		m_iCurrentCartTexture	= PlayerPrefs.GetInt("cart_texture_index",0);
		m_iCurrentCartTexPreview = m_iCurrentCartTexture;
		cart.GetComponent<Renderer>().material.SetTexture("_MainTex",m_lCartTextures[m_iCurrentCartTexture]);
		
		GameObject cartGO = GameObject.Find("cart_controller");
		pCart		= cartGO.GetComponent<CartControllor>();
		m_fPanelAnimSpeed		= 200;
		//If we need to hide the menu to play a movie
		if(PlayerPrefs.GetString("show_menu","true")=="false")
		{
				m_bPanelAnimatingOut = false;
				pCart.TogglePause(true);
				SetState(MENU_STATES.NONE);
				
				GameObject introMgrGO = GameObject.Find("IntroManager");
				if(introMgrGO)
				{
					IntroManager im = introMgrGO.GetComponent<IntroManager>();
					im.StartIntro();
				}
				
				PlayerPrefs.SetString("show_menu","true");
				
		}else
		{
			//Default for our startup entry state
			if(PlayerPrefs.GetString("show_menu_atstore","false")=="true")
			{
				SetState(MENU_STATES.STORE);
				PlayerPrefs.SetString("show_menu_atstore","false");
			}else
			{
				SetState(MENU_STATES.TAB);	
			}
			
			m_bPanelAnimatingOut = false;
			pCart.TogglePause(true);
			if(PlayerPrefs.GetString("restarting_level","false")=="false")
			{
				m_iTotalTimesAppOpened = PlayerPrefs.GetInt("total_times_app_opened",0);
				m_iTotalTimesAppOpened++;
				PlayerPrefs.SetInt("total_times_app_opened",m_iTotalTimesAppOpened);
				
				m_bAppReviewed = PlayerPrefs.GetInt("app_reviewed",0)==0 ? false : true;
				//Coin Bonus
				if(PlayerPrefs.GetInt("day_of_year",-1) != System.DateTime.Today.DayOfYear && m_iTotalTimesAppOpened>1)
				{
					PlayerPrefs.SetInt("day_of_year",System.DateTime.Today.DayOfYear);
					m_bShowClaimCoinsPopup = true;
				}
			}else
			{
				PlayerPrefs.SetString("restarting_level","false");	
			}
		}

		
		
		m_fCountdownTimer		= 4;

	    m_eCurrStatsShowing		= VISIBLE_STATS.NONE;
		
		//Settings
		m_fGUIAlpha = 1;
		
		//Sound
		m_bMusicOn	= PlayerPrefs.GetInt("music_enabled",1)==1 ? true : false;
		m_bSFXOn	= PlayerPrefs.GetInt("sfx_enabled",1)==1 ? true : false;
		if(m_bMusicOn)
		{
			GetComponent<AudioSource>().enabled = true;	
		}else
		{
			GetComponent<AudioSource>().enabled = false;		
		}
		
		if(m_bSFXOn)
		{
			pCart.GetComponent<AudioSource>().enabled = true;	
		}else
		{
			pCart.GetComponent<AudioSource>().enabled = false;		
		}
		
		//Power Up Durations
		m_iTurboBoostDuration = PlayerPrefs.GetInt("turbo_boost_duration",3);
		m_iShieldDuration	  = PlayerPrefs.GetInt("shield_duration",7);
		m_iMagnetDuration	  = PlayerPrefs.GetInt("magnet_duration",7);
	
		
		//Powerups
		m_vPowerupListSize			= new Vector2(Screen.width*0.9f, Screen.height*0.25f);
		m_vPowerupsListPosVisible	= new Vector2((Screen.width - m_vPowerupListSize.x)/2, Screen.height*0.1f);
		m_vPowerupsListPosCurrent	= new Vector2((Screen.width - m_vPowerupListSize.x)/2,-Screen.height*2.5f);

		m_fPowerupListVelocity = 0;
		
		m_vChallengeWindowSize	= new Vector2(Screen.width*0.6f,Screen.height*0.1f);
		m_vChallengeWindowPosCurrent = new Vector2(m_vChallengeWindowPosOut.x,-m_vChallengeWindowSize.y);
		m_RunCompleteWindowPos = new Vector2(0,Screen.height);
		
		for(int i=0;i<m_arrCartColorsPurchased.Length;i++)
		{
			m_arrCartColorsPurchased[i] = PlayerPrefs.GetInt("color_purchase_"+i,0);
		}
		
		ChallengeManager.ResetThisRunStats();
		
		//MAX iPAD
		if(Screen.width>1024)
		{
			m_sHudFont.fontSize *= 2;
			m_sChallengesFont.fontSize *= 2;
			m_sOnScreenFont.fontSize *= 2;
			m_sStatsFont.fontSize *= 2;
			m_sStoreFont.fontSize *= 2;
			m_sStoreFontSmall.fontSize *= 2;
			m_sRunCompleteFont.fontSize *= 2;
			m_sMinSizeFont.fontSize *= 2;
			m_sPowerupFontLarge.fontSize *= 2;
			m_sTutorialFont.fontSize *= 2;
			m_sAlertFont.fontSize *= 2;
			m_sGenericButton.fontSize *= 2;
		}
	}
	
	void Update()
	{
		UpdateTabMenu();
		
		//If we are showing the power up list
		if(m_eCurrentState == MENU_STATES.POWERUPS)
		{
			UpdatePowerupMenu();
		}else if(m_eCurrentState == MENU_STATES.RUN_COMPLETE_PAGE_01)
		{
			if(!m_bShowAppRatingPopup)
			{
				bool bCheckForHighScore = true;
				switch(m_eCurrentStatsState)
				{
				case STATS_ANIM.eDISTANCE:
					if(bCheckForHighScore)
					{
						// Roll pilot-1 in to end result
						pCart.GetComponent<AudioSource>().PlayOneShot(m_pTickSFX,0.4f);
						m_iDistanceStat += 10;
						m_iDistanceStat = Mathf.Clamp(m_iDistanceStat,0,ChallengeManager.GetMetersTravelledThisRun());
						
						if(m_iDistanceStat>=ChallengeManager.GetMetersTravelledThisRun())
						{
							m_eCurrentStatsState = STATS_ANIM.PAUSE;
							if(ChallengeManager.GetZombiesKilledThisRun()>0)
							{
								m_eNextState = STATS_ANIM.eKILLS;
							}else
							{
								m_eNextState = STATS_ANIM.eTOTAL_SCORE;
							}
						}
					}
					break;
				case STATS_ANIM.eCOINS:
					if(bCheckForHighScore)
					{
						// Roll pilot-2 in to end result
						m_iCoinsStat += 10;
						m_iCoinsStat = Mathf.Clamp(m_iCoinsStat,0,ChallengeManager.GetCoinsCollectedThisRun());
						
						
						if(m_iCoinsStat>=ChallengeManager.GetCoinsCollectedThisRun())
						{
							pCart.PlayCoinPickupSFX();
							m_eCurrentStatsState = STATS_ANIM.PAUSE;
							if(ChallengeManager.GetZombiesKilledThisRun()>0)
							{
								m_eNextState = STATS_ANIM.eKILLS;
							}else
							{
								m_eNextState = STATS_ANIM.eTOTAL_SCORE;
							}
						}else
						{
							pCart.GetComponent<AudioSource>().PlayOneShot(m_pTickSFX,0.4f);
						}
						
					}
					break;
				case STATS_ANIM.eKILLS:
					if(bCheckForHighScore)
					{
						// Roll pilot-3 in to end result
						m_iKillsStat += 10;
						
						m_iKillsStat = Mathf.Clamp(m_iKillsStat,0,ChallengeManager.GetZombiesKilledThisRun());
						
						if(m_iKillsStat>=ChallengeManager.GetZombiesKilledThisRun())
						{
							pCart.GetComponent<AudioSource>().PlayOneShot(m_pZombieMoan);
							m_eNextState = STATS_ANIM.eTOTAL_SCORE;
							m_eCurrentStatsState = STATS_ANIM.PAUSE;
						}else
						{
							pCart.GetComponent<AudioSource>().PlayOneShot(m_pTickSFX,0.4f);
						}
					}
					break;
				case STATS_ANIM.eTOTAL_SCORE:
					if(bCheckForHighScore)
					{
						m_iScoreStat = ChallengeManager.GetPlayerRunScore();
						
						pCart.PlayAchievementSFX();
						m_eNextState = STATS_ANIM.eFINISHED;
						m_eCurrentStatsState = STATS_ANIM.PAUSE;
						m_fRewardAlpha = 0;
						m_iPowerupRewardCount = 1;
						
						if(ChallengeManager.IsNewHighScore())
						{
							//Give a random powerup for beating my score
							m_iPowerupRewardIndex = Random.Range(3,6);
							m_tPowerupRewardTexture = m_lPowerupIcons[SS_PowerupManager.Instance().GetPowerup(m_iPowerupRewardIndex).StorePosition];
							
							if(m_iPowerupRewardIndex==3)
							{
								IncreasePowerupCount(POWERUP_TYPES.eSECOND_LIFE,1);
							}else
							{
								SS_PowerupManager.Instance().GetPowerup(m_iPowerupRewardIndex).IncreaseCount(1);
							}
						}else
						{
							//Give at least 1 red cross for playing the game, but more if we didn't start from beginning
							m_iPowerupRewardIndex = 4;
							m_tPowerupRewardTexture = m_lPowerupIcons[SS_PowerupManager.Instance().GetPowerup(m_iPowerupRewardIndex).StorePosition];
							
							float fDistance = (float)ChallengeManager.GetMetersTravelledThisRun();
							
							if(fDistance<500)
							{
								SS_PowerupManager.Instance().GetPowerup(m_iPowerupRewardIndex).IncreaseCount(1);	
							}else
							{
								int iAmount = (int)(1 + 1*(fDistance/500));
								m_iPowerupRewardCount = iAmount;
								
								SS_PowerupManager.Instance().GetPowerup(m_iPowerupRewardIndex).IncreaseCount(iAmount);	
							}
						}
					}
					break;
				}
				
				if(m_eCurrentStatsState == STATS_ANIM.PAUSE)
				{
					if(m_fPauseTimer<0.5f)
					{
						m_fPauseTimer += Time.deltaTime;
					}else
					{
						m_fPauseTimer = 0;	
						m_eCurrentStatsState = m_eNextState;
					}
				}
			}
			//If it is new high score, handled color blinking
			if(ChallengeManager.IsNewHighScore())
			{
				if(m_fHighScoreFlashTimer<0.5f)
				{
					m_fHighScoreFlashTimer += Time.deltaTime;
				}else
				{
					m_fHighScoreFlashTimer = 0;
					
					if(m_cHighScoreColor == Color.black)
					{
						m_cHighScoreColor = Color.yellow;
					}else
					{
						m_cHighScoreColor = Color.black;	
					}
				}
			}
		}else if(m_eCurrentState == MENU_STATES.RUN_COMPLETE_PAGE_02)
		{
			if(m_eCurrentStatsState == STATS_ANIM.eREWARD)
			{
				if(m_fRewardAlpha<1)
				{
					m_fRewardAlpha += Time.deltaTime*25;	
				}else
				{
					m_fRewardAlpha = 1;
					m_eCurrentStatsState = STATS_ANIM.eFINISHED;
					PlayerAchievementSFX();
				}
				
			}else if(m_eCurrentStatsState == STATS_ANIM.eMORE_COINS || m_eCurrentStatsState == STATS_ANIM.eCOINS)
			{
				m_iCoinsStat += 2;
						
				m_iCoinsStat = Mathf.Clamp(m_iCoinsStat,0,ChallengeManager.GetCoinsCollectedThisRun()+m_iVideoCoins);
				
				
				if(m_iCoinsStat>=ChallengeManager.GetCoinsCollectedThisRun()+m_iVideoCoins)
				{
					pCart.PlayCoinPickupSFX();
					m_eCurrentStatsState = STATS_ANIM.eREWARD;
				}else
				{
					pCart.GetComponent<AudioSource>().PlayOneShot(m_pTickSFX,0.4f);
				}
			}
		}
		
		if(ChallengeManager.m_fAchievementTimer>0)
		{
			if(m_vChallengeWindowPosCurrent.y < m_vChallengeWindowPosOut.y)
			{
				m_vChallengeWindowPosCurrent.y += 200*Time.deltaTime;
			}
		}else if(m_vChallengeWindowPosCurrent.y > -m_vChallengeWindowSize.y)
		{
			m_vChallengeWindowPosCurrent.y -= 400*Time.deltaTime;
		}
		
		//Update user alert messages
		if(m_bDisplayAlert)
		{
			if(m_fAlertTextDurationTimer < m_fAlertTimerMax)
			{
				m_fAlertTextDurationTimer += Time.deltaTime;
			}else
			{
				m_fAlertTextDurationTimer = 0;
				m_bDisplayAlert = false;
			}
		}
		
		//New Turbo Unlocked Power Highlight
		if(m_fPowerHighlightDuration > 0)
		{
			if(pCart.IsTutorialActive()==false)
			{
				m_fPowerHighlightDuration -= Time.deltaTime;
			}
			
			if(pCart.GetCurrentActivePowerup() != POWERUP_TYPES.eNONE)
			{
				m_fPowerHighlightDuration = 0;
			}
			
			if(m_fPowerHighlightTimer < 0.15f)
			{
				m_fPowerHighlightTimer += Time.deltaTime;
			}else
			{
				m_fPowerHighlightTimer = 0;
				if(m_pPowerHightlightVisible == false)
				{
					m_pPowerHightlightVisible = true;
				}else
				{
					m_pPowerHightlightVisible = false;
				}	
			}
		}
		//if we are suppose to show the zombie ui and meter
		if(m_bShowZombieMeter)
		{
			//Fade into view
			if(m_fZombieMeterAlpha<2)
			{
				m_fZombieMeterAlpha += Time.deltaTime;
			}
		}else
		{
			//Fade out of view
			if(m_fZombieMeterAlpha>0.1f)
			{
				m_fZombieMeterAlpha -= Time.deltaTime;
			}
		}
		
		//Flash the Zombie Meter if it is full
		if((float)pCart.GetMeterZombieKillCount()/(float)pCart.GetMeterZombieGoal()>=1.0f)
		{
			if(m_fMeterFlashTimer<0.25f)
			{
				m_fMeterFlashTimer += Time.deltaTime;
			}else
			{
				m_fMeterFlashTimer = 0;
				if(m_pZombieMeterColor == Color.white)
				{
					m_pZombieMeterColor = Color.red;
				}else
				{
					m_pZombieMeterColor = Color.white;
				}
			}
		}
		
		//Update the Wave Text
		if(m_fWaveTitleAlpha>0)
		{
			m_fWaveTitleAlpha -= Time.deltaTime*0.2f;
		}
		
		//If we should fade the horde theme, since we died
		if(m_bFadeZombieTheme)
		{
			//Fade down
			if(GetComponent<AudioSource>().volume>0)
			{
				GetComponent<AudioSource>().volume -= Time.deltaTime*0.2f;
			}else
			{
				//Fade up, and restart song
				m_bFadeZombieTheme = false;
				GetComponent<AudioSource>().volume = 0.3f;
				GetComponent<AudioSource>().Stop();
				GetComponent<AudioSource>().Play();
			}
		}
	}
	
	void OnGUI()
	{
		GUI.color = new Color(1,1,1,m_fGUIAlpha);
		
		//If we are altnot in menu transition state, or end run for darkening background
		if( (m_eCurrentState != MENU_STATES.NONE && m_eCurrentState != MENU_STATES.TAB && m_eCurrentState != MENU_STATES.COUNTDOWN))
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height),m_tGenericBackground);	
		}
		
		switch(m_eCurrentState)
		{
			case MENU_STATES.NONE:
			{
				//Render Top Bar and Kills
				if(!m_bNoGUI)
				{
					RenderCoinBoxGUI(true);
					RenderZombieMeter();
					Vector2 vMeterSize = new Vector2(m_rMenuPanel.width*0.6f,m_rMenuPanel.height*0.075f);
					Vector2 vMeterPos = new Vector2(vMeterSize.x*0.5f,vMeterSize.y);
					
					if(ChallengeManager.GetLongestDistance()>0 && (ChallengeManager.m_iGameCenterFriendDistance > 0 && ChallengeManager.GetLongestDistance() < ChallengeManager.m_iGameCenterFriendDistance))
					{
						m_strTargetAlias = ChallengeManager.m_strGameCenterFriend;
						m_fTargetMeters = ChallengeManager.m_iGameCenterFriendDistance;
					}else
					{
						m_strTargetAlias = SS_PluginManager.Instance().GetGameCenterAlias();
						m_fTargetMeters = ChallengeManager.GetLongestDistance();	
					}
					 
					int iCurrentForTarget = ChallengeManager.GetMetersTravelledThisRun();
					if(m_fTargetMeters>0 && pCart.IsTutorialActive()==false)
					{
						float fRatioTowardsTarget = (float)iCurrentForTarget/(float)m_fTargetMeters;
						if(fRatioTowardsTarget>=1.0f)
						{
							fRatioTowardsTarget	= 1.0f;
							GUI.color = Color.yellow;
							if(!m_bMetersTargetBeatThisRun)
							{
								m_bMetersTargetBeatThisRun = true;
								ChallengeManager.BeatFriendsScore();
								pCart.PlayAchievementSFX();
							}
						}
						
						
						GUI.DrawTexture(new Rect(5,m_fUITopPosY+5,vMeterSize.x,vMeterSize.y*0.5f), m_tTargetDistanceMeter);
						GUI.DrawTexture(new Rect(5,m_fUITopPosY+5,vMeterSize.x*fRatioTowardsTarget,vMeterSize.y*0.5f), m_tTargetDistanceMeterFill);
						
						if(m_strTargetAlias != "")
						{
							if(fRatioTowardsTarget == 1)
							{
								if(ChallengeManager.m_iGameCenterFriendDistance>0)
								{
									GUI.Label(new Rect(5,m_fUITopPosY+vMeterSize.y*0.5f + 5,vMeterSize.x,vMeterSize.y), "You Beat "+m_strTargetAlias+" : "+iCurrentForTarget.ToString(),m_sMinSizeFont);
								}else
								{
									GUI.Label(new Rect(5,m_fUITopPosY+vMeterSize.y*0.5f + 5,vMeterSize.x,vMeterSize.y), m_strTargetAlias + "'s Best Distance : "+iCurrentForTarget.ToString(),m_sMinSizeFont);	
								}
							}else
							{
								GUI.Label(new Rect(5,m_fUITopPosY+vMeterSize.y*0.5f + 5,vMeterSize.x,vMeterSize.y), m_strTargetAlias + "'s Best Distance : "+m_fTargetMeters.ToString(),m_sMinSizeFont);	
							}
						}else
						{
							if(fRatioTowardsTarget == 1)
							{
								GUI.Label(new Rect(5,m_fUITopPosY+vMeterSize.y*0.5f+5,vMeterSize.x,vMeterSize.y), m_strTargetAlias+"Best Distance : "+iCurrentForTarget.ToString(),m_sMinSizeFont);	
							}else
							{
								GUI.Label(new Rect(5,m_fUITopPosY+vMeterSize.y*0.5f+5,vMeterSize.x,vMeterSize.y), m_strTargetAlias+"Best Distance : "+m_fTargetMeters.ToString(),m_sMinSizeFont);		
							}
						}
						GUI.color = Color.white;
					}
					if(!pCart.IsSecondLifeVisible())
					{
						if(GUI.Button(new Rect(Screen.width-(vMeterPos.x+10),Screen.height-(vMeterPos.y + vMeterPos.y * 0.25f),vMeterPos.x,vMeterPos.y),"",m_sPauseBtn))
						{
							SaveData();
							SetState(MENU_STATES.PAUSE);
							pCart.TogglePause(true);
						}
					}
					
				}
				
				//Render Power Up Buttons and Totals
				Vector2 vPowerupBtnSize = new Vector2(Screen.width*0.2f,Screen.height*0.075f);
				float fDisplayPosStart = vPowerupBtnSize.y*1.2f;
				int iRenderSlots = 0;
				if(m_bShowZombieMeter)
				{
					iRenderSlots = 2;	
				}else
				{
					iRenderSlots = 3;	
				}
				Vector2 vDisplayRenderPos = new Vector2(0,Screen.height-(fDisplayPosStart*iRenderSlots));
				int	iPowerupCount = 0;
				Powerup pPowerup;
				SS_PowerupManager sPowerupManager = SS_PowerupManager.Instance();
				int		iPowerupTypeIndex = 0;
				int		iDurationSeconds = 0;
				
				pPowerup = null;
				for(int i=0;i<5;i++)
				{
					//Active Power Up - Display Gray
					if(pCart.GetCurrentActivePowerup()!=POWERUP_TYPES.eNONE)
					{
						GUI.color = Color.gray;
					}
					
					for(int k=0;k<sPowerupManager.GetNumberOfPowerups();k++)
					{
						if(sPowerupManager.GetPowerup(k).StorePosition == i)
						{
							pPowerup = sPowerupManager.GetPowerup(k);
							iPowerupTypeIndex = k;
							break;
						}
					}
					
					//Only show the first two slots during zombie waves
					if(m_bShowZombieMeter == false && (i==0 || i==1))continue;
					
					if((m_bShowZombieMeter == true) && (i>1)) break;
					
					if(pPowerup == null) break;
					
					//Turbo
					if(iPowerupTypeIndex==0)
					{
						iPowerupCount = m_iNumTurboPowerups;
					}else if(iPowerupTypeIndex==1)
					{
						iPowerupCount = m_iNumShieldPowerups;
					}else if(iPowerupTypeIndex==2)
					{
						iPowerupCount = m_iNumCoinMagnets;
					}else
					{
						iPowerupCount = SS_PowerupManager.Instance().GetPowerup(iPowerupTypeIndex).GetCount();
					}
					
					
					//If wanting to unlock new ability
					if(GUI.Button(new Rect(vDisplayRenderPos.x,vDisplayRenderPos.y,vPowerupBtnSize.x,vPowerupBtnSize.y),"",new GUIStyle()))
					{
						//If we have some powerups of this type
						if( iPowerupCount>0)
						{
							//If we are not using something else, use this 
							if(pCart.GetCurrentActivePowerup() == POWERUP_TYPES.eNONE)
							{
								//Turbo Powerup
								if(iPowerupTypeIndex==0)
								{
									if(iPowerupCount>0)
									{
										pCart.ActivateTurboPowerup();
										m_iNumTurboPowerups--;
										SaveData();	
										ChallengeManager.UseTurbo();
									}
									
								}
								//Shield Powerup
								else if(iPowerupTypeIndex==1)
								{
									if(iPowerupCount>0)
									{
										pCart.ActivateShieldPowerup();
										m_iNumShieldPowerups--;	
										SaveData();
									}
								}
								//Magnet Powerup
								else if(iPowerupTypeIndex==2)
								{
									if(iPowerupCount>0)
									{
										pCart.ActivateMagnetPowerup();
										m_iNumCoinMagnets--;	
										SaveData();
									}
									
								}
								//Machetes
								else if(iPowerupTypeIndex==4)
								{
									if(iPowerupCount>0)
									{
										pCart.ActivateMachetes();
										pPowerup.UseConsumable();
									}
									
								}else if(iPowerupTypeIndex==5)
								{
									if(iPowerupCount>0)
									{
										pCart.ActivateZaUziYeah();
										pPowerup.UseConsumable();
									}
								}
							}
						}else
						{
							DisplayAlertMessage("Purchase Powerups In The Store");
						}
					}
					
					if(m_pPowerHightlightVisible == true  && m_fPowerHighlightDuration>0 && iPowerupTypeIndex == m_iPowerToHighlight )
					{
						GUI.color = Color.yellow;
						GUI.DrawTexture(new Rect(vDisplayRenderPos.x-vPowerupBtnSize.x*0.15f,vDisplayRenderPos.y-vPowerupBtnSize.y*0.15f,vPowerupBtnSize.x*1.15f,vPowerupBtnSize.y*1.15f),m_lPowerupIcons[i]);
					}else
					{
						GUI.color = Color.white;
						GUI.DrawTexture(new Rect(vDisplayRenderPos.x,vDisplayRenderPos.y,vPowerupBtnSize.x,vPowerupBtnSize.y),m_lPowerupIcons[i]);
					}
					
					//Preset Labal
					m_sHudFont.alignment = TextAnchor.UpperLeft;
					GUI.Label(new Rect(vDisplayRenderPos.x+vPowerupBtnSize.x*0.9f,vDisplayRenderPos.y+vPowerupBtnSize.y*0.5f,vPowerupBtnSize.x,vPowerupBtnSize.y),iPowerupCount.ToString(),m_sHudFont);	
					m_sHudFont.alignment = TextAnchor.MiddleCenter;
					GUI.color = Color.white;
					
					if((int)pCart.GetCurrentActivePowerup()==iPowerupTypeIndex)
					{
						GUI.color = Color.yellow;
						iDurationSeconds = pCart.GetCurrentPowerupTimerSeconds();
						GUI.Label(new Rect(vDisplayRenderPos.x,vDisplayRenderPos.y,vPowerupBtnSize.x,vPowerupBtnSize.y),iDurationSeconds.ToString(),m_sAlertFont);
						GUI.color = Color.white;
					}
					
						
					vDisplayRenderPos.y+=fDisplayPosStart;
				}
				
				
				
				//reset the text color
				GUI.color = Color.white;
				
				
				//Achievement Display
				if(!m_bNoGUI)
				{
					if(m_vChallengeWindowPosCurrent.y>-m_vChallengeWindowSize.y)
					{
						ChallengeManager.m_fAchievementTimer -= Time.deltaTime;
						GUI.DrawTexture(new Rect(m_vChallengeWindowPosCurrent.x,m_vChallengeWindowPosCurrent.y,m_vChallengeWindowSize.x,m_vChallengeWindowSize.y),m_tChallengeComplete);
						m_sMinSizeFont.normal.textColor = Color.black;
						m_sMinSizeFont.alignment = TextAnchor.MiddleCenter;
						GUI.Label(new Rect(m_vChallengeWindowPosCurrent.x,m_vChallengeWindowPosCurrent.y,m_vChallengeWindowSize.x*0.95f,m_vChallengeWindowSize.y),ChallengeManager.m_lTier1Challenges[ChallengeManager.m_iAchievementID].GetChallengeText(),m_sMinSizeFont);
						m_sMinSizeFont.normal.textColor = Color.white;
						m_sMinSizeFont.alignment = TextAnchor.MiddleLeft;
					}
				
				
					//Display User Alert Information
					if(m_bDisplayAlert)
					{
						GUI.color = new Color(1,1,1,m_fAlertTextAlpha);
						GUI.Label(new Rect(m_vAlertPosition.x,m_vAlertPosition.y,Screen.width*m_fAlertWidthMod,100),m_strAlertText, m_sAlertFont);
						GUI.color = Color.white;
					}
				}
			
				break;
			}
			case MENU_STATES.TAB:
			{
			
				if(m_bShowClaimCoinsPopup)
				{
					Vector2 vPopupSize = new Vector2(Screen.width*0.75f,Screen.height*0.33f);
					Vector2 vPopupPos = new Vector2(Screen.width/2-(vPopupSize.x/2),Screen.height*0.25f);
					GUI.DrawTexture(new Rect(vPopupPos.x,vPopupPos.y,vPopupSize.x,vPopupSize.y),m_tClaimCoinsPopup);
					
					Vector2 vBtnSize = new Vector2(vPopupSize.x*0.4f,vPopupSize.y*0.3f);
					Vector2 vBtnPos = new Vector2(vPopupPos.x+vPopupSize.x/2-vBtnSize.x/2,vPopupPos.y+vPopupSize.y-vBtnSize.y*1.1f);
					
					if(GUI.Button(new Rect(vBtnPos.x,vBtnPos.y,vBtnSize.x,vBtnSize.y),"",m_sClaimCoinsOkBtn))
					{
						m_bShowClaimCoinsPopup = false;
						IncreaseCoinCount(750);
						SaveData();
						PlayerAchievementSFX();
					}
					
				}else
				{
					GUI.DrawTexture(m_rMenuPanel, m_tMenuTabBG);
					
					//Render Play GUI
					GUI.color = new Color(1,1,1,m_fAlertTextAlpha);
					GUI.Label(new Rect(10,Screen.height*0.15f,Screen.width/2,100),"Touch Here To Play", m_sRunCompleteFont);
					GUI.color = Color.white;
					
					//Top Bar
					Vector2 vBarSize = new Vector2(m_rMenuPanel.width*0.6f,m_rMenuPanel.height*0.075f);
					GUI.DrawTexture(new Rect(m_rMenuPanel.x + (m_rMenuPanel.width-vBarSize.x), m_rMenuPanel.y + 5,vBarSize.x,vBarSize.y),m_tCoinBox);
					GUI.Label(new Rect(m_rMenuPanel.x + (m_rMenuPanel.width-vBarSize.x) ,m_rMenuPanel.y + 5,vBarSize.x,vBarSize.y),m_iCurrentCoinCount.ToString(),m_sHudFont);
					
					float fUICellSpacing = Screen.height*0.165f;
					
					//Btns
					Vector2 vPos = new Vector2(m_rMenuPanel.x + (m_rMenuPanel.width*0.61f - m_arrMenuBtnSizes[0].x/2),
						m_rMenuPanel.y + m_rMenuPanel.height * 0.115f);
					if(GUI.Button(new Rect(vPos.x,vPos.y,m_arrMenuBtnSizes[0].x,m_arrMenuBtnSizes[0].y),"",m_sStoreBtn))
					{
						SetState(MENU_STATES.STORE);
						PlayerButtonPressSFX();
					}
					
					vPos = new Vector2(m_rMenuPanel.x + (m_rMenuPanel.width*0.61f - m_arrMenuBtnSizes[1].x/2),
						m_rMenuPanel.y + m_rMenuPanel.height * 0.1f);
					if(GUI.Button(new Rect(vPos.x,vPos.y+fUICellSpacing,m_arrMenuBtnSizes[1].x,m_arrMenuBtnSizes[1].y),"",m_sChallengesBtn))
					{
						SetState(MENU_STATES.CHALLENGES);
						PlayerButtonPressSFX();
					}
					vPos = new Vector2(m_rMenuPanel.x + (m_rMenuPanel.width*0.6f - m_arrMenuBtnSizes[2].x/2),
						m_rMenuPanel.y + m_rMenuPanel.height * 0.1f);
					if(GUI.Button(new Rect(vPos.x,vPos.y+fUICellSpacing*2,m_arrMenuBtnSizes[2].x,m_arrMenuBtnSizes[2].y),"",m_sLeaderboardBtn))
					{
						Social.ShowLeaderboardUI();
						PlayerButtonPressSFX();
					}
					
					vPos = new Vector2(m_rMenuPanel.x + (m_rMenuPanel.width*0.61f - m_arrMenuBtnSizes[3].x/2),
						m_rMenuPanel.y + m_rMenuPanel.height * 0.1f);
					if(GUI.Button(new Rect(vPos.x,vPos.y+fUICellSpacing*3,m_arrMenuBtnSizes[3].x,m_arrMenuBtnSizes[3].y),"",m_sCustomizeBtn))
					{
						SetState(MENU_STATES.CUSTOMIZE);
						PlayerButtonPressSFX();
					}
					
					vPos = new Vector2(m_rMenuPanel.x + (m_rMenuPanel.width*0.61f - m_arrMenuBtnSizes[4].x/2),
						m_rMenuPanel.y + m_rMenuPanel.height * 0.1f);
					if(GUI.Button(new Rect(vPos.x,vPos.y+fUICellSpacing*4,m_arrMenuBtnSizes[4].x,m_arrMenuBtnSizes[4].y),"",m_sStatsBtn))
					{
						SetState(MENU_STATES.STATS);
						PlayerButtonPressSFX();
					}
					
					vBarSize = new Vector2(Screen.width*0.2f,Screen.height*0.12f);
					if(GUI.Button(new Rect(15,Screen.height-(vBarSize.y+10),vBarSize.x,vBarSize.y),"",m_sSettingsBtn))
					{
						SetState(MENU_STATES.SETTINGS);
						PlayerButtonPressSFX();
					}
				}
				break;
			}
			case MENU_STATES.CHALLENGES:
			{
				Vector2 vBarSize = new Vector2(Screen.width,Screen.height*0.2f);
				GUI.DrawTexture(new Rect(0,0,vBarSize.x,vBarSize.y),m_tChallengesTitleBG);	
				GUI.DrawTexture(new Rect(vBarSize.x/2-vBarSize.x*0.4f,20,vBarSize.x*0.8f,vBarSize.y*0.65f),m_tChallengesTitleText);	
				
				ChallengeManager.RenderChallengeGUI(true);
				
				vBarSize = new Vector2(Screen.width*0.2f,Screen.height*0.1f);
				if(GUI.Button(new Rect(15,Screen.height-(vBarSize.y+10),vBarSize.x,vBarSize.y),"",m_sSettingsBackBtn))
				{
					SetState(MENU_STATES.TAB);
					PlayerButtonPressSFX();
				}
				break;
			}
			case MENU_STATES.PAUSE:
			{
				Vector2 vBarSize = new Vector2(Screen.width,Screen.height*0.2f);
				GUI.DrawTexture(new Rect(0,0,vBarSize.x,vBarSize.y),m_tChallengesTitleBG);	
				GUI.DrawTexture(new Rect(0,20,vBarSize.x,vBarSize.y*0.65f),m_tPauseTitleText);
				
				ChallengeManager.RenderChallengeGUI(false);
				
				Vector2 vBtnSize = new Vector2(Screen.width*0.22f,Screen.height*0.1f);
				Vector2 vBtnRenderPos = new Vector2(Screen.width*0.13f,Screen.height-vBtnSize.y*2.5f);
				float fOffset = vBtnSize.x*1.15f;
				if(GUI.Button(new Rect(vBtnRenderPos.x,vBtnRenderPos.y,vBtnSize.x,vBtnSize.y),"",m_sSettingsBtn))
				{
					SetState(MENU_STATES.SETTINGS);
					PlayerButtonPressSFX();
				}
				if(GUI.Button(new Rect(vBtnRenderPos.x + fOffset,vBtnRenderPos.y,vBtnSize.x,vBtnSize.y),"",m_sHomeBtn))
				{
					PlayerButtonPressSFX();
					ChallengeManager.SaveChallengeData();
					pCart.ReloadLevel(true);
				}
				if(GUI.Button(new Rect(vBtnRenderPos.x + (fOffset*2),vBtnRenderPos.y,vBtnSize.x,vBtnSize.y),"",m_sRestartBtn))
				{
					PlayerButtonPressSFX();
					ChallengeManager.SaveChallengeData();
					pCart.ReloadLevel(false);
				}
				if(GUI.Button(new Rect(vBtnRenderPos.x + (fOffset*2.2f),Screen.height-(vBtnSize.y+10),vBtnSize.x*1.4f,vBtnSize.y*0.75f),"",m_sResumeBtn))
				{
					SetState(MENU_STATES.COUNTDOWN);
					PlayerButtonPressSFX();
				}
				break;
			}
			case MENU_STATES.SETTINGS:
			{
				//Render generic BG
				Vector2 vBarSize = new Vector2(Screen.width,Screen.height*0.2f);
				GUI.DrawTexture(new Rect(0,0,vBarSize.x,vBarSize.y),m_tSettingsBG);
				GUI.DrawTexture(new Rect(vBarSize.x/2-vBarSize.x*0.35f,vBarSize.y*0.5f,vBarSize.x*0.7f,vBarSize.y*0.4f),m_tSettingsTitleText);
				
				//Render Settings Options
				Vector2 vBtnSize 		= new Vector2(Screen.width*0.7f,Screen.height*0.1f);
				Vector2 vBtnRenderPos	= new Vector2((Screen.width-vBtnSize.x)/2,Screen.height*0.25f);
				float fOffset = Screen.height*0.15f;
				
				if(m_bMusicOn)
				{
					if(GUI.Button(new Rect(vBtnRenderPos.x,vBtnRenderPos.y,vBtnSize.x,vBtnSize.y),"Music On",m_sGenericButton))
					{
						PlayerButtonPressSFX();
						m_bMusicOn = false;
						
						PlayerPrefs.SetInt("music_enabled",0);
						
						GetComponent<AudioSource>().enabled = false;
					}
				}else
				{
					if(GUI.Button(new Rect(vBtnRenderPos.x,vBtnRenderPos.y,vBtnSize.x,vBtnSize.y),"Music Off",m_sGenericButton))
					{
						PlayerButtonPressSFX();
						m_bMusicOn = true;

						PlayerPrefs.SetInt("music_enabled",1);
						
						GetComponent<AudioSource>().enabled = true;	
					}
				}
				
				if(m_bSFXOn)
				{
					if(GUI.Button(new Rect(vBtnRenderPos.x,vBtnRenderPos.y+fOffset,vBtnSize.x,vBtnSize.y),"SFX On",m_sGenericButton))
					{
						PlayerButtonPressSFX();
						
						PlayerPrefs.SetInt("sfx_enabled",0);
						
						pCart.GetComponent<AudioSource>().enabled = false;
						m_bSFXOn = false;
					}
				}else
				{
					if(GUI.Button(new Rect(vBtnRenderPos.x,vBtnRenderPos.y+fOffset,vBtnSize.x,vBtnSize.y),"SFX Off",m_sGenericButton))
					{
						PlayerButtonPressSFX();
						
						m_bSFXOn = true;
						PlayerPrefs.SetInt("sfx_enabled",1);
						pCart.GetComponent<AudioSource>().enabled = true;	
					}	
				}
				
				//If we have not done the tutorial or the achilevemnt yet
				if(pCart.IsTutorialActive()==false && m_bTutorialBtnPressed == false)
				{
					if(GUI.Button(new Rect(vBtnRenderPos.x,vBtnRenderPos.y+fOffset*3,vBtnSize.x,vBtnSize.y),"Play Tutorial",m_sGenericButton))
					{
						m_bTutorialBtnPressed = true;
						
						pCart.ResetTutorial();
						
						PlayerButtonPressSFX();
						PlayerAchievementSFX();
					}
				}
				
				if(GUI.Button(new Rect(vBtnRenderPos.x,vBtnRenderPos.y+fOffset*2,vBtnSize.x,vBtnSize.y),"Invite Friends",m_sGenericButton))
				{
					PlayerButtonPressSFX();
					
					SS_PluginManager.Instance().PostToFacebookFriend();
				}
				
				//Standard Back button
				//Render Side Btns
				Vector2 vSideBtnSize = new Vector2(Screen.width*0.25f,Screen.height*0.1f);
				
				if(GUI.Button(new Rect(Screen.width*0.05f,Screen.height-vSideBtnSize.y*1.2f,vSideBtnSize.x,vSideBtnSize.y),"",m_sSettingsBackBtn))
				{
					SetState(m_ePrevState);
					PlayerButtonPressSFX();
				}
				if(GUI.Button(new Rect(Screen.width-vSideBtnSize.x*1.2f,Screen.height-vSideBtnSize.y*1.2f,vSideBtnSize.x,vSideBtnSize.y),"",m_sSettingsBottomBtn))
				{
					PlayerButtonPressSFX();
					SS_PluginManager.Instance().OpenEmailSupport();
				}
				break;
			}
			case MENU_STATES.STATS:
			{
				//Render generic BG
				Vector2 vBarSize = new Vector2(Screen.width,Screen.height*0.2f);
				GUI.DrawTexture(new Rect(0,0,vBarSize.x,vBarSize.y),m_tStatsBG);
				GUI.DrawTexture(new Rect(vBarSize.x/2-vBarSize.x*0.3f,20,vBarSize.x*0.6f,vBarSize.y*0.65f),m_tStatsTitleText);
				
				Vector2 vBtnSize 		= new Vector2(Screen.width*0.7f,Screen.height*0.1f);
				Vector2 vBtnRenderPos	= new Vector2((Screen.width-vBtnSize.x)/2,Screen.height*0.25f);
				float fOffset			= Screen.height*0.15f;
				
				switch(m_eCurrStatsShowing)
				{
					case VISIBLE_STATS.NONE:
					{
						//Select Game Mode for button Press
						if(GUI.Button(new Rect(vBtnRenderPos.x,vBtnRenderPos.y,vBtnSize.x,vBtnSize.y),"",m_sStatsSingleBtn))
						{
							m_eCurrStatsShowing = VISIBLE_STATS.SINGLE;
							PlayerButtonPressSFX();
						}
	
						if(GUI.Button(new Rect(vBtnRenderPos.x,vBtnRenderPos.y+fOffset,vBtnSize.x,vBtnSize.y),"",m_sStatsOverallBtn))
						{
							m_eCurrStatsShowing = VISIBLE_STATS.OVERALL;
							PlayerButtonPressSFX();
						}
						break;
					}
				case VISIBLE_STATS.SINGLE:
					GUI.BeginGroup(new Rect(0,Screen.height*0.25f,Screen.width,Screen.height*0.6f));
					GUI.Label(new Rect(0,0,Screen.width-200,100),"Longest Distance : "+ChallengeManager.GetLongestDistance(), m_sStatsFont);
					GUI.Label(new Rect(0,m_sStatsFont.fontSize*2,Screen.width-200,100),"Most Coins Collected : "+ChallengeManager.GetMostCoinsSingleRun(), m_sStatsFont);
					GUI.Label(new Rect(0,m_sStatsFont.fontSize*4,Screen.width-200,100),"Longest Time : "+(int)ChallengeManager.GetLongestTimeSingleRun()+" seconds", m_sStatsFont);
					GUI.EndGroup();
					break;
				case VISIBLE_STATS.OVERALL:
					GUI.BeginGroup(new Rect(0,Screen.height*0.2f,Screen.width,Screen.height*0.6f));
					GUI.Label(new Rect(0,0,Screen.width,100),"Total Distance : "+ChallengeManager.GetMetersTravelled(), m_sStatsFont);
					GUI.Label(new Rect(0,m_sStatsFont.fontSize*2,Screen.width,100),"Total Coins Collected : "+ChallengeManager.GetTotalCoinsCollected(), m_sStatsFont);
					GUI.Label(new Rect(0,m_sStatsFont.fontSize*4,Screen.width,100),"Time Spent : "+(int)ChallengeManager.GetOverallTimeSpent()+" seconds", m_sStatsFont);
					GUI.Label(new Rect(0,m_sStatsFont.fontSize*6,Screen.width,100),"Number of Runs : "+ChallengeManager.GetTotalNumRuns(), m_sStatsFont);
					GUI.Label(new Rect(0,m_sStatsFont.fontSize*8,Screen.width,100),"Challenges Complete : "+ChallengeManager.m_iNumChallengesComplete, m_sStatsFont);
					GUI.EndGroup();
					break;
				}
				
				
				
				Vector2 vSideBtnSize = new Vector2(Screen.width*0.2f,Screen.height*0.1f);
				
				if(GUI.Button(new Rect(25,Screen.height-(vSideBtnSize.y+10),vSideBtnSize.x,vSideBtnSize.y),"",m_sSettingsBackBtn))
				{
					PlayerButtonPressSFX();
					switch(m_eCurrStatsShowing)
					{
					case VISIBLE_STATS.NONE:
						SetState(MENU_STATES.TAB);
						break;
					case VISIBLE_STATS.SINGLE:
						m_eCurrStatsShowing = VISIBLE_STATS.NONE;
						break;
					case VISIBLE_STATS.OVERALL:
						m_eCurrStatsShowing =  VISIBLE_STATS.NONE;
						break;
					}
				}
				#if UNITY_IPHONE || UNITY_ANDROID
				if(Application.platform == RuntimePlatform.Android)
				{
					if(GUI.Button(new Rect(Screen.width-(vSideBtnSize.x+10),Screen.height-(vSideBtnSize.y+10),vSideBtnSize.x,vSideBtnSize.y),"",m_sStatsGameCenterBtn))
					{
						Social.ShowLeaderboardUI();
						PlayerButtonPressSFX();
					}
				}
				#endif
				break;
			}
			
		case MENU_STATES.CUSTOMIZE:
			RenderCustomizeCartMenu();
		break;
		case MENU_STATES.CHARACTER_SELECT:
			RenderCharacterSelectionGUI();
		break;
		case MENU_STATES.COUNTDOWN:
		{
			//Render the Countdown if we are above 0, otherwise start back up
			if(m_fCountdownTimer>1)
			{
				m_fCountdownTimer -= Time.deltaTime;
				int abc = (int)m_fCountdownTimer;
				if(abc<1)abc=1;
				GUI.Label(new Rect(Screen.width/2-50,Screen.height/2-150,100,100),abc.ToString(),m_sCountdownStyle);
				
			}else
			{
				m_fCountdownTimer		= 4;
				pCart.TogglePause(false);
				SetState(MENU_STATES.NONE);
			}
			break;
		}
		case MENU_STATES.STORE:
			RenderStoreMenu();
		break;
		case MENU_STATES.POWERUPS:
			RenderPowerupsMenu();
		break;
		case MENU_STATES.COIN_STORE:
			RenderCoinStoreMenu();
		break;
		case MENU_STATES.RUN_COMPLETE_PAGE_01:
		{
			RenderRunCompleteGUI(1);
		break;
		}
		
		case MENU_STATES.RUN_COMPLETE_PAGE_02:
		{
			RenderRunCompleteGUI(2);
		break;
		}
		case MENU_STATES.VIDEO:
		{
			break;
		}
	}
}
	#endregion

	void RenderCoinBoxGUI(bool p_bRenderDistance = false)
	{
		GUI.color = new Color(1,1,1,1);
		Vector2 vBoxSize = new Vector2(m_rMenuPanel.width*0.6f,m_rMenuPanel.height*0.075f);
		GUI.Button(new Rect(Screen.width-vBoxSize.x,m_fUITopPosY,vBoxSize.x,vBoxSize.y),"",m_sCoinBox);
		GUI.Label(new Rect(Screen.width-vBoxSize.x,m_fUITopPosY,vBoxSize.x,vBoxSize.y),m_iCurrentCoinCount.ToString(),m_sHudFont);
		
		//Distance travelled this run
		if(p_bRenderDistance)
		{
			Vector2 vDistanceSize = new Vector2(vBoxSize.x*0.85f,vBoxSize.y*0.8f);
			GUI.Button(new Rect(Screen.width-vDistanceSize.x,m_fUITopPosY+vBoxSize.y*0.95f,vDistanceSize.x,vDistanceSize.y),"",m_sCoinStoreBuyBox);
			GUI.Label(new Rect(Screen.width-(vDistanceSize.x+5),m_fUITopPosY+vBoxSize.y*0.95f,vDistanceSize.x,vDistanceSize.y),ChallengeManager.GetMetersTravelledThisRun().ToString()+" m",m_sHudFont);
		}
	}
	
	void RenderZombieMeter()
	{
		Vector2 vMeterSize = new Vector2(Screen.width*0.1f,Screen.height*0.45f);
		GUI.color = new Color(1,1,1,m_fZombieMeterAlpha);
		
		//Wave title and kill count
		if(m_bShowZombieMeter && !pCart.IsTutorialActive())
		{
			GUI.color = new Color(1,0,0,m_fWaveTitleAlpha);
			GUI.Label(new Rect(0,Screen.height*0.2f,Screen.width,vMeterSize.y*0.25f),"Round "+pCart.GetCurrentZombieWave(),m_sTutorialFont);
			GUI.color = Color.white;
			m_sHudFont.alignment = TextAnchor.MiddleRight;
			GUI.Label(new Rect(Screen.width-(vMeterSize.x+1.5f),Screen.height*0.25f,vMeterSize.x,vMeterSize.y*0.25f),pCart.GetCurrentWaveKillCount().ToString()+" / "+pCart.GetCurrentWaveZombieCount().ToString(),m_sHudFont);
			m_sHudFont.alignment = TextAnchor.MiddleCenter;
		}
		
		float fMeterRatio = (float)pCart.GetMeterZombieKillCount()/(float)pCart.GetMeterZombieGoal();
		if(fMeterRatio>1)
		{
			fMeterRatio = 1;
		}
		Vector2 vFillSize = new Vector2(vMeterSize.x,vMeterSize.y*fMeterRatio);
		GUI.DrawTexture(new Rect(Screen.width-(vMeterSize.x+5),Screen.height*0.35f,vMeterSize.x,vMeterSize.y),m_tZombieMeterBG);
		
		if(fMeterRatio>=1 && m_bShowZombieMeter)
		{
			GUI.color = m_pZombieMeterColor;
		}else
		{
			GUI.color = new Color(1,0,0,m_fZombieMeterAlpha);
		}
		GUI.DrawTexture(new Rect(Screen.width-(vMeterSize.x+5),Screen.height*0.35f+(vMeterSize.y-vFillSize.y),vFillSize.x,vFillSize.y),m_tZombieMeterFill);
		GUI.color = Color.white;
	}
	
	void PlayerButtonPressSFX()
	{
		if(IsSFXEnabled())
		{
			pCart.GetComponent<AudioSource>().PlayOneShot(m_pButtonPressSFX);
		}
	}
	
	void PlayerAchievementSFX()
	{
		if(IsSFXEnabled())
		{
			pCart.GetComponent<AudioSource>().PlayOneShot(m_pAchievementSFX);
		}
	}
	
	void UpdateTabMenu()
	{
		//Touching the left half of the main menu starts the game
		if(Input.GetMouseButtonDown(0) && m_eCurrentState == MENU_STATES.TAB && !m_bPanelAnimatingIn && !m_bPanelAnimatingOut && !m_bShowAppRatingPopup && !m_bShowClaimCoinsPopup && Input.mousePosition.x < Screen.width/2)
		{
			//Ignore touches on the settings button corner
			if(Input.mousePosition.x < Screen.width*0.2f && Input.mousePosition.y <= Screen.height*0.15f)
			{
				m_bPanelAnimatingIn = false;
			}else
			{
				m_bPanelAnimatingIn = true;
			}
		}
		
		if(m_bPanelAnimatingOut)
		{
			m_rMenuPanel.x -= Time.deltaTime*m_fPanelAnimSpeed;
			m_fPanelAnimSpeed *= 1.1f;
			if(m_rMenuPanel.x < m_vPanelPosition.x)
			{
				m_rMenuPanel.x = m_vPanelPosition.x;
				m_bPanelAnimatingOut = false;
				m_fPanelAnimSpeed = 200;
			}
		}else if(m_bPanelAnimatingIn)
		{
			m_rMenuPanel.x += Time.deltaTime*m_fPanelAnimSpeed;
			m_fPanelAnimSpeed *= 1.1f;
			if(m_rMenuPanel.x > Screen.width)
			{
				m_rMenuPanel.x = Screen.width;
				m_bPanelAnimatingIn = false;
				m_fPanelAnimSpeed = 200;
				SetState(MENU_STATES.NONE);
				
				GameObject introMgrGO = GameObject.Find("IntroManager");
				if(introMgrGO)
				{
					introMgrGO.GetComponent<IntroManager>().StartIntro();
				}
			}
		}
		
		//Pulse the alert text
		if(m_bAlertTextFadingIn)
		{
			if(m_fAlertTextAlpha<1)
			{
				m_fAlertTextAlpha += 1*Time.deltaTime;
			}else
			{
				m_bAlertTextFadingIn = false;
			}
		}else
		{
			if(m_fAlertTextAlpha>0)
			{
				m_fAlertTextAlpha -= 0.75f*Time.deltaTime;
			}else
			{
				m_bAlertTextFadingIn = true;
			}
		}
	}
	
	void UpdatePowerupMenu()
	{
		switch(m_eCurrentPowerupListState)
		{
		case LIST_STATES.ANIM_IN:
			if(m_vPowerupsListPosCurrent.y < m_vPowerupsListPosVisible.y)
			{
				m_vPowerupsListPosCurrent.y += Screen.height*Time.deltaTime;
			}else
			{
				m_vPowerupsListPosCurrent.y = m_vPowerupsListPosVisible.y;
				m_eCurrentPowerupListState = LIST_STATES.VISIBLE;
			}
			break;
		case LIST_STATES.VISIBLE:
			//Drag to scroll the list
			if(Input.GetMouseButton(0))
			{
				if(m_vFirstTouchPosition.x == -1 && m_vFirstTouchPosition.y == -1)
				{
					m_vFirstTouchPosition = Input.mousePosition;
				}else
				{
					Vector2 vDelta = m_vFirstTouchPosition - (Vector2)Input.mousePosition;
					float fScrollSpeed = 20;
					m_fPowerupListVelocity += vDelta.y*fScrollSpeed*Time.deltaTime;
					m_vFirstTouchPosition.x = m_vFirstTouchPosition.y = -1;
				}
			}else
			{
				m_vFirstTouchPosition.x = m_vFirstTouchPosition.y = -1;
			}
			
			if(m_vPowerupsListPosCurrent.y <= m_vPowerupsListPosVisible.y)
			{
				m_vPowerupsListPosCurrent.y += m_fPowerupListVelocity;
			}else
			{
				m_vPowerupsListPosCurrent.y = m_vPowerupsListPosVisible.y;
				m_fPowerupListVelocity = 0;
			}
			m_fPowerupListVelocity *= 0.85f;
			break;
		}
	}

	Vector2 m_RunCompleteWindowPos;
	void RenderRunCompleteGUI(int p_iPage)
	{
		if(m_bShowAppRatingPopup)
		{
			Vector2 vRatingPopupSize = new Vector2(Screen.width*0.75f,Screen.height*0.33f);
			Vector2 vRatingPopupPos = new Vector2(Screen.width/2-(vRatingPopupSize.x/2),Screen.height*0.25f);
			GUI.DrawTexture(new Rect(vRatingPopupPos.x,vRatingPopupPos.y,vRatingPopupSize.x,vRatingPopupSize.y),m_tAppRatingPopup);
			
			Vector2 vRatingPopupBtnSixe = new Vector2(vRatingPopupSize.x*0.4f,vRatingPopupSize.y*0.3f);
			Vector2 vRatingPopupBtnPos =  new Vector2(vRatingPopupPos.x + (vRatingPopupSize.x/2 - vRatingPopupBtnSixe.x),vRatingPopupPos.y+ vRatingPopupSize.y - vRatingPopupBtnSixe.y);

			if(GUI.Button(new Rect(vRatingPopupBtnPos.x,vRatingPopupBtnPos.y,vRatingPopupBtnSixe.x,vRatingPopupBtnSixe.y),"",m_sAppRatingConfirmBtn))
			{
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					SS_PluginManager.Instance().AskForReview();
				}
				
				m_bShowAppRatingPopup = false;
				IncreaseCoinCount(1000);
				m_bAppReviewed = true;
				PlayerPrefs.SetInt("app_reviewed",1);
			}
			if(GUI.Button(new Rect(vRatingPopupBtnPos.x+ vRatingPopupBtnSixe.x,vRatingPopupBtnPos.y,vRatingPopupBtnSixe.x,vRatingPopupBtnSixe.y),"",m_sAppRatingCancelBtn))
			{
				m_bShowAppRatingPopup = false;
			}
		}else
		{
			Vector2 vBoxSize = new Vector2(Screen.width*0.9f,Screen.height*0.9f);
			Vector2 vBtnSize = new Vector2(Screen.width*0.22f,Screen.height*0.1f);
			
			m_RunCompleteWindowPos.x = Screen.width/2-vBoxSize.x/2;
			if(m_RunCompleteWindowPos.y > 50)
			{
				m_RunCompleteWindowPos.y -= Screen.height * Time.deltaTime;
			}else
			{
				m_RunCompleteWindowPos.y = 50;
			}
			

			GUI.DrawTexture(new Rect(m_RunCompleteWindowPos.x,m_RunCompleteWindowPos.y,vBoxSize.x,vBoxSize.y),m_tColorCartBox);
			
			if(p_iPage==1)
			{
				GUI.color = Color.black;
				GUI.Label(new Rect(m_RunCompleteWindowPos.x,m_RunCompleteWindowPos.y,vBoxSize.x,vBoxSize.y*0.25f),"Stats", m_sTutorialFont);
				GUI.Label(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.1f,m_RunCompleteWindowPos.y+vBoxSize.y*0.2f,vBoxSize.x,100),"Distance : ", m_sRunCompleteFont);
				GUI.Label(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.5f,m_RunCompleteWindowPos.y+vBoxSize.y*0.2f,vBoxSize.x,100),m_iDistanceStat.ToString(), m_sRunCompleteFont);
				GUI.Label(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.1f,m_RunCompleteWindowPos.y+vBoxSize.y*0.3f,vBoxSize.x,100),"Rounds : ", m_sRunCompleteFont);
				GUI.Label(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.5f,m_RunCompleteWindowPos.y+vBoxSize.y*0.3f,vBoxSize.x,100),pCart.GetCurrentZombieWave().ToString(), m_sRunCompleteFont);
				GUI.Label(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.1f,m_RunCompleteWindowPos.y+vBoxSize.y*0.4f,vBoxSize.x,100),"Kills : ", m_sRunCompleteFont);
				GUI.Label(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.5f,m_RunCompleteWindowPos.y+vBoxSize.y*0.4f,vBoxSize.x,100),m_iKillsStat.ToString(), m_sRunCompleteFont);
				GUI.color = m_cHighScoreColor;
				GUI.Label(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.1f,m_RunCompleteWindowPos.y+vBoxSize.y*0.6f,vBoxSize.x,100),"Score : ", m_sRunCompleteFont);
				GUI.Label(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.5f,m_RunCompleteWindowPos.y+vBoxSize.y*0.6f,vBoxSize.x,100),m_iScoreStat.ToString(), m_sRunCompleteFont);
				GUI.color = Color.white;
			}else if(p_iPage==2)
			{
				GUI.color = Color.black;
				GUI.Label(new Rect(m_RunCompleteWindowPos.x,m_RunCompleteWindowPos.y,vBoxSize.x,vBoxSize.y*0.25f),"Rewards", m_sTutorialFont);
				GUI.Label(new Rect(m_RunCompleteWindowPos.x,m_RunCompleteWindowPos.y+vBoxSize.y*0.2f,vBoxSize.x,100),"Coins : "+m_iCoinsStat.ToString(), m_sTutorialFont);
				
				if(m_tPowerupRewardTexture != null)
				{
					GUI.color = new Color(1,1,1,m_fRewardAlpha);
					GUI.DrawTexture(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.42f,m_RunCompleteWindowPos.y+vBoxSize.y*0.35f,vBoxSize.x*0.2f,vBoxSize.x*0.2f),m_tPowerupRewardTexture);
					m_sRunCompleteFont.normal.textColor = Color.black;
					GUI.Label(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.47f,m_RunCompleteWindowPos.y+vBoxSize.y*0.4f,vBoxSize.x*0.2f,vBoxSize.x*0.2f),"x"+m_iPowerupRewardCount, m_sRunCompleteFont);
					m_sRunCompleteFont.normal.textColor = Color.white;
				}
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.02f,m_RunCompleteWindowPos.y+vBoxSize.y*0.57f,vBtnSize.x*1.2f,vBtnSize.x*1.2f),m_tChest);
				GUI.DrawTexture(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x*0.7f,m_RunCompleteWindowPos.y+vBoxSize.y*0.57f,vBtnSize.x*1.2f,vBtnSize.x*1.2f),m_tChest);
			}
			
			if(GUI.Button(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x/2-vBtnSize.x*1.8f,m_RunCompleteWindowPos.y+vBoxSize.y-vBtnSize.y*2,vBtnSize.x,vBtnSize.y),"",m_sHomeBtn))
			{
				m_bPanelAnimatingOut = true;
				SetState(MENU_STATES.TAB);
				m_RunCompleteWindowPos.y = Screen.height;
				
				PlayerButtonPressSFX();
				pCart.ReloadLevel(true);
			}
			
			if(GUI.Button(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x/2-vBtnSize.x*0.65f,m_RunCompleteWindowPos.y+vBoxSize.y-vBtnSize.y*1.75f,vBtnSize.x*1.3f,vBtnSize.y*0.85f),"Store",m_sGenericButton))
			{
				m_bPanelAnimatingOut = true;
				SetState(MENU_STATES.STORE);
				PlayerPrefs.SetString("show_menu_atstore","true");
				m_RunCompleteWindowPos.y = Screen.height;
				
				PlayerButtonPressSFX();
				pCart.ReloadLevel(true);
			}
			
			if(GUI.Button(new Rect(m_RunCompleteWindowPos.x+vBoxSize.x/2+vBtnSize.x*0.8f,m_RunCompleteWindowPos.y+vBoxSize.y-vBtnSize.y*2,vBtnSize.x,vBtnSize.y),"",m_sResumeBtn))
			{
				PlayerButtonPressSFX();
				if(p_iPage==1)
				{
					m_eCurrentStatsState = STATS_ANIM.eCOINS;
					m_eCurrentState = MENU_STATES.RUN_COMPLETE_PAGE_02;
					
				}else if(p_iPage==2)
				{
					pCart.ReloadLevel(false);
				}
			}
		}
	}
	
	void RenderCoinStoreMenu()
	{
		Vector2 vBarSize = new Vector2(Screen.width,Screen.height*0.2f);
		GUI.DrawTexture(new Rect(0,0,vBarSize.x,vBarSize.y),m_tStatsBG);
		GUI.DrawTexture(new Rect(vBarSize.x/2-vBarSize.x*0.325f,vBarSize.y*0.5f,vBarSize.x*0.65f,vBarSize.y*0.4f),m_tCoinStoreTitleText);
		
		RenderCoinBoxGUI(false);
			
		Vector2 vBuyBoxSize = new Vector2(Screen.width*0.85f,Screen.height*0.17f);
		Vector2 vRenderPos = new Vector2((Screen.width - vBuyBoxSize.x)/2,Screen.height*0.2f);
		float fOffset = vBuyBoxSize.y*1.0f;
		
		Vector2 vBtnSize = vBuyBoxSize;
		vBtnSize.x *=0.25f;
		vBtnSize.y *=0.65f;
		
		Vector2 vBuyBtnPos = new Vector2(vRenderPos.x + (vBuyBoxSize.x - vBtnSize.x*1.2f),vRenderPos.y+vBuyBoxSize.y*0.175f);
		
		//Render Another Buy BOX
		int i = 0;
		GUI.DrawTexture(new Rect(vRenderPos.x,vRenderPos.y,vBuyBoxSize.x,vBuyBoxSize.y),m_tCoinStoreBuyBox);
		if(GUI.Button(new Rect(vBuyBtnPos.x,vBuyBtnPos.y,vBtnSize.x,vBtnSize.y),"",m_sPowerupBuyBtn))
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				GameObject iapMgr = GameObject.Find("AppleIAPManager");
				if(iapMgr)
				{
					iapMgr.GetComponent<AppleIAPManager>().BuyConsumable();
				}
				
				Dictionary<string,string> hdDic = new Dictionary<string,string>();
				hdDic.Add("type",m_arrPurchaseNames[i]);
				
				SS_PluginManager.Instance().ReportFlurryEventWithParams("coin_store_item_view",hdDic);

			}else
			{
				IncreaseCoinCount(5000);
				SaveData();
			}
			pCart.PlayAchievementSFX();
		}
		GUI.Label(new Rect(vRenderPos.x+vBuyBoxSize.x*0.05f,vRenderPos.y+vBuyBoxSize.y*0.125f,vBuyBoxSize.x,vBuyBoxSize.y),m_arrPurchaseNames[i],m_sStoreFont);
		m_sStoreFontSmall.alignment = TextAnchor.MiddleLeft;
		GUI.Label(new Rect(vRenderPos.x+vBuyBoxSize.x*0.05f,vRenderPos.y+vBuyBoxSize.y*0.525f,vBuyBoxSize.x*0.5f,50),m_arrPurchaseCosts[i],m_sStoreFontSmall);
		
		GUI.DrawTexture(new Rect(vRenderPos.x+vBuyBoxSize.x*0.3f,	vRenderPos.y+vBuyBoxSize.y*0.425f,	vBtnSize.x*0.5f,vBtnSize.x*0.5f),m_tCoinIcon);
		
		GUI.Label(new Rect(vRenderPos.x+vBuyBoxSize.x*0.4f,vRenderPos.y+vBuyBoxSize.y*0.525f,vBuyBoxSize.x*0.5f,50),m_arrPurchaseAmounts[i],m_sStoreFont);
		
		
		m_sStoreFontSmall.alignment = TextAnchor.MiddleCenter;
		
		vRenderPos.y += fOffset;
		vBuyBtnPos = new Vector2(vRenderPos.x + (vBuyBoxSize.x - vBtnSize.x*1.2f),vRenderPos.y+vBuyBoxSize.y*0.175f);
		
		//Standard Back
		
		//Render Side Btns
		Vector2 vSideBtnSize = new Vector2(Screen.width*0.25f,Screen.height*0.1f);
		
		if(GUI.Button(new Rect(Screen.width*0.05f,Screen.height-vSideBtnSize.y*1.2f,vSideBtnSize.x,vSideBtnSize.y),"",m_sSettingsBackBtn))
		{
			SetState(m_ePrevState);
			PlayerButtonPressSFX();			
		}
		GUI.Label(new Rect(10,Screen.height/2,Screen.width*0.75f,Screen.height),"You can purchase a TON of coins here. \n\n Thanks for your support!",m_sStoreFont);
	}
	
	void RenderCustomizeCartMenu()
	{
		Vector2 vBarSize = new Vector2(Screen.width,Screen.height*0.2f);
		GUI.DrawTexture(new Rect(0,0,vBarSize.x,vBarSize.y),m_tCustomizeBG);
		GUI.DrawTexture(new Rect(vBarSize.x/2-vBarSize.x*0.35f,vBarSize.y*0.5f,vBarSize.x*0.7f,vBarSize.y*0.4f),m_tCustomizeTitleText);
		
		RenderCoinBoxGUI(false);
		

		Vector2 vBoxSize = new Vector2(Screen.width*0.85f,Screen.height*0.4f);
		Vector2 vBoxPos	 = new Vector2((Screen.width-vBoxSize.x)/2,Screen.height*0.2f);
		
		GUI.DrawTexture(new Rect(vBoxPos.x,vBoxPos.y,vBoxSize.x,vBoxSize.y),m_tColorCartBox);
		
		//Draw the Preview Pic
		Vector2 vPreviewSize = new Vector2(vBoxSize.x*0.75f, vBoxSize.y*0.75f);
		Vector2 vPreviewPos = new Vector2(vBoxPos.x + vBoxSize.x/2 - vPreviewSize.x/2,vBoxPos.y + vBoxSize.y/2-vPreviewSize.y/2);
		GUI.DrawTexture(new Rect(vPreviewPos.x,vPreviewPos.y,vPreviewSize.x,vPreviewSize.y),m_arrCartRenders[m_iCurrentCartTexPreview]);
		
		//Determine Button Render Sizes Before rendering buttons
		Vector2 vCartBtnSize = new Vector2(Screen.width*0.125f, Screen.height*0.075f);
		float fXoffset	= vCartBtnSize.x*1.10f;
		float fYoffset	= vCartBtnSize.y*0.2f;
		
		//Render Side Buttons
		Vector2 vCartMenuBtnRenderPos = new Vector2((Screen.width-vBoxSize.x)/2,vBoxPos.y+vBoxSize.y+10);
		Vector2 vBuyTagSize	= new Vector2(vCartBtnSize.x,vCartBtnSize.y*0.65f);
		
		
		
		
		//Buy Tag Overlay
		if(m_iCurrentCartTexPreview>0 && m_arrCartColorsPurchased[m_iCurrentCartTexPreview-1] == 0)
		{
			GUI.DrawTexture(new Rect(vBoxPos.x+vBoxSize.x*0.025f,vBoxPos.y+vBoxSize.y*0.8f,	vCartBtnSize.x*0.75f,	vCartBtnSize.y*0.75f),m_tCoinIcon);
			GUI.Label(new Rect(vBoxPos.x + vBoxSize.x*0.12f,vBoxPos.y+vBoxSize.y*0.8f,vBoxSize.x*0.3f,100),"500",m_sStoreFont);
		}
		
		int iChoiceOffset = 0;
		
		
		for(int i=0;i<9;i++)
		{
			GUI.color = Color.white;
			
			if(GUI.Button(new Rect(vCartMenuBtnRenderPos.x + fXoffset*iChoiceOffset,vCartMenuBtnRenderPos.y,vCartBtnSize.x,vCartBtnSize.y),""))
			{
				m_iCurrentCartTexPreview = i+1;
				//Bought and paid in full, need to change actual texture
				if(m_arrCartColorsPurchased[i] == 1)
				{
					m_iCurrentCartTexture	= i+1;
					GameObject cart = GameObject.Find("cart_skinned_mesh");
					cart.GetComponent<Renderer>().material.SetTexture("_MainTex",m_lCartTextures[m_iCurrentCartTexture]);
					
					PlayerPrefs.SetInt("cart_texture_index",m_iCurrentCartTexture);
				}
			}
			
			GUI.DrawTexture(new Rect(vCartMenuBtnRenderPos.x+fXoffset*iChoiceOffset,vCartMenuBtnRenderPos.y,vCartBtnSize.x,vCartBtnSize.y),ColorSwatchTextureList[i]);
			if(m_iCurrentCoinCount<500)
			{
				GUI.color = Color.grey;
			}
			if(m_arrCartColorsPurchased[i] == 0)
			{
				if(GUI.Button(new Rect(vCartMenuBtnRenderPos.x+fXoffset*(iChoiceOffset+1),vCartMenuBtnRenderPos.y+fYoffset,vBuyTagSize.x,vBuyTagSize.y),"",m_sBuyBtn))
				{
					if(m_iCurrentCoinCount>=500)
					{
						PurchaseCartColor(i+1);
						DecreaseCoinCount(500);
						SaveData();
					}
				}
			}
			iChoiceOffset += 2;
			
			if(i==2 || i==5)
			{
				vCartMenuBtnRenderPos.y += vCartBtnSize.y + 5;
				iChoiceOffset = 0;
			}
		}
		
		GUI.color = Color.white;
		
		//Standard Back
		vCartBtnSize = new Vector2(Screen.width*0.25f,Screen.height*0.1f);
		
		if(GUI.Button(new Rect(Screen.width*0.05f,Screen.height-vCartBtnSize.y*1.2f,vCartBtnSize.x,vCartBtnSize.y),"",m_sSettingsBackBtn))
		{
			if(m_ePrevState == MENU_STATES.COIN_STORE)
			{
				SetState(MENU_STATES.STORE);
			}else
			{
				SetState(m_ePrevState);
			}
		}
		
		if(GUI.Button(new Rect(Screen.width-vCartBtnSize.x*1.2f,Screen.height-vCartBtnSize.y*1.2f,vCartBtnSize.x,vCartBtnSize.y),"",m_sGetCoinsBtn))
		{
			SetState(MENU_STATES.COIN_STORE);
		}
	}
	
	void RenderCharacterSelectionGUI()
	{
		Vector2 vBarSize = new Vector2(Screen.width,Screen.height*0.2f);
		GUI.DrawTexture(new Rect(0,0,vBarSize.x,vBarSize.y),m_tCustomizeBG);
		GUI.DrawTexture(new Rect(vBarSize.x/2-vBarSize.x*0.35f,vBarSize.y*0.5f,vBarSize.x*0.7f,vBarSize.y*0.4f),m_tCustomizeTitleText);
		
		RenderCoinBoxGUI(false);
		
		Vector2 vBoxSize = new Vector2(Screen.width*0.9f,Screen.height*0.6f);
		Vector2 vBoxPos	 = new Vector2((Screen.width-vBoxSize.x)/2,Screen.height*0.2f);
		
		GUI.DrawTexture(new Rect(vBoxPos.x,vBoxPos.y,vBoxSize.x,vBoxSize.y),m_tColorCartBox);
		
		if(pCart.GetActiveCharacter() == GameObject_Names.MALE_CHARACTER)
		{
			GUI.color = Color.white;
		}else
		{
			GUI.color = Color.grey;
		}
		
		if(GUI.Button(new Rect(vBoxPos.x,vBoxPos.y+(vBoxSize.y*0.15f),vBoxSize.x/2,vBoxSize.y*0.55f),m_tMaleSelectionIcon,new GUIStyle()))
		{
				pCart.ActivateCharacter(GameObject_Names.MALE_CHARACTER);
		}
		
		bool bFemalePurchased = PlayerPrefs.GetInt("female_character_purchased",0)==0 ? false : true;
		
		if(!bFemalePurchased)
		{
			GUI.color = new Color(1,1,1,0.5f);
		}else if(pCart.GetActiveCharacter() == GameObject_Names.FEMALE_CHARACTER)
		{
			GUI.color = Color.white;
		}else
		{
			GUI.color = Color.grey;
		}
		if(GUI.Button(new Rect(vBoxPos.x+vBoxSize.x/2,vBoxPos.y+(vBoxSize.y*0.15f),vBoxSize.x/2,vBoxSize.y*0.55f),m_tFemaleSelectionIcon,new GUIStyle()))
		{
			if(bFemalePurchased)
			{
				pCart.ActivateCharacter(GameObject_Names.FEMALE_CHARACTER);
			}
		}
		
		//Buy the female character
		if(!bFemalePurchased)
		{
			GUI.color = Color.white;
			Vector2 vFemaleBuyBtnSize	= new Vector2(vBoxSize.x*0.2f,vBoxSize.y*0.1f);
			Vector2 vFemaleBuyBtnPos	= new Vector2(vBoxPos.x + vBoxSize.x*0.6f,vBoxPos.y+vBoxSize.y-vFemaleBuyBtnSize.y*3);
			
			if(GUI.Button(new Rect(vFemaleBuyBtnPos.x,vFemaleBuyBtnPos.y,vFemaleBuyBtnSize.x,vFemaleBuyBtnSize.y),"",m_sBuyBtn))
			{
				if(m_iCurrentCoinCount >= m_iFemaleCharacterCost)
				{
					PlayerPrefs.SetInt("female_character_purchased",1);
					pCart.ActivateCharacter(GameObject_Names.FEMALE_CHARACTER);
					DecreaseCoinCount(m_iFemaleCharacterCost);
					SaveData();
					pCart.PlayAchievementSFX();
					ChallengeManager.NewCharacterPurchased();
					
					Dictionary<string,string> dicItemPurchased = new Dictionary<string, string>();
					dicItemPurchased.Add("type","female_character");
					SS_PluginManager.Instance().ReportFlurryEventWithParams("item_purchased",dicItemPurchased);
				}
			}
			
			GUI.DrawTexture(new Rect(vFemaleBuyBtnPos.x-vFemaleBuyBtnSize.x*0.3f,vBoxPos.y+vBoxSize.y-vFemaleBuyBtnSize.y*2,	vFemaleBuyBtnSize.x * 0.5f ,	vFemaleBuyBtnSize.x*0.5f ),m_tCoinIcon);
			GUI.color = Color.black;
			
			GUI.Label(new Rect(vFemaleBuyBtnPos.x-vFemaleBuyBtnSize.x*0.1f,vBoxPos.y+vBoxSize.y-vFemaleBuyBtnSize.y*1.9f,vBoxSize.x*0.25f,m_sHudFont.fontSize),"10,000",m_sStoreFontSmall);
		}
		
		//Standard Back
		GUI.color = Color.white;
		Vector2 vCartBtnSize = new Vector2(Screen.width*0.25f,Screen.height*0.1f);
		
		if(GUI.Button(new Rect(Screen.width*0.05f,Screen.height-vCartBtnSize.y*1.2f,vCartBtnSize.x,vCartBtnSize.y),"",m_sSettingsBackBtn))
		{
			PlayerButtonPressSFX();
			SetState(MENU_STATES.STORE);
		}
		
		if(GUI.Button(new Rect(Screen.width-vCartBtnSize.x*1.2f,Screen.height-vCartBtnSize.y*1.2f,vCartBtnSize.x,vCartBtnSize.y),"",m_sGetCoinsBtn))
		{
			SetState(MENU_STATES.COIN_STORE);
			PlayerButtonPressSFX();
		}
	}
	
	void PurchaseCartColor(int p_iIndex)
	{
		m_iCurrentCartTexture = p_iIndex;
		m_iCurrentCartTexPreview = p_iIndex;
		m_arrCartColorsPurchased[p_iIndex-1] = 1;
		PlayerPrefs.SetInt("color_purchase_"+(p_iIndex-1),1);
		GameObject cart = GameObject.Find("cart_skinned_mesh");
		cart.GetComponent<Renderer>().material.SetTexture("_MainTex",m_lCartTextures[m_iCurrentCartTexture]);
		PlayerPrefs.SetInt("cart_texture_index",m_iCurrentCartTexture);
		
		PlayerButtonPressSFX();
		//Update challenge stats
		ChallengeManager.PurchasedColor();
		
		pCart.PlayAchievementSFX();
		
		Dictionary<string,string> dicItemPurchased = new Dictionary<string, string>();
		dicItemPurchased.Add("type","cart_color");
		SS_PluginManager.Instance().ReportFlurryEventWithParams("item_purchased",dicItemPurchased);
		
		
	}
	
	void RenderStoreMenu()
	{
		Vector2 vBarSize = new Vector2(Screen.width,Screen.height*0.2f);
		GUI.DrawTexture(new Rect(0,0,vBarSize.x,vBarSize.y),m_tStatsBG);
		GUI.DrawTexture(new Rect(vBarSize.x/2-vBarSize.x*0.25f,vBarSize.y-vBarSize.y*0.5f,vBarSize.x*0.5f,vBarSize.y*0.4f),m_tStoreTitleText);
		
		RenderCoinBoxGUI(false);
		
		Vector2 vBtnSize = new Vector2(Screen.width*0.8f,Screen.height*0.15f);
		Vector2 vBtnPos = new Vector2((Screen.width-vBtnSize.x)/2,Screen.height*0.225f);
		float fOffset = Screen.height*0.2f;
		
		if(GUI.Button(new Rect(vBtnPos.x,vBtnPos.y,vBtnSize.x,vBtnSize.y),"",m_sStorePowerupsBtn))
		{
			m_vPowerupsListPosCurrent	= new Vector2((Screen.width - m_vPowerupListSize.x)/2,-Screen.height*4);
			m_eCurrentPowerupListState = LIST_STATES.ANIM_IN;
			SetState(MENU_STATES.POWERUPS);
			PlayerButtonPressSFX();
		}
		
		if(GUI.Button(new Rect(vBtnPos.x,vBtnPos.y+fOffset,vBtnSize.x,vBtnSize.y),"",m_sStoreCharactersBtn))
		{
			SetState(MENU_STATES.CHARACTER_SELECT);
			PlayerButtonPressSFX();
		}
		
		if(GUI.Button(new Rect(vBtnPos.x,vBtnPos.y+fOffset*2,vBtnSize.x,vBtnSize.y),"",m_sStoreCartsBtn))
		{
			SetState(MENU_STATES.CUSTOMIZE);
			PlayerButtonPressSFX();
		}
		
		//Standard Back
		//Render Side Btns
		Vector2 vSideBtnSize = new Vector2(Screen.width*0.25f,Screen.height*0.1f);
		
		if(GUI.Button(new Rect(Screen.width*0.05f,Screen.height-vSideBtnSize.y*1.2f,vSideBtnSize.x,vSideBtnSize.y),"",m_sSettingsBackBtn))
		{
			SetState(MENU_STATES.TAB);
			PlayerButtonPressSFX();
		}
		
		if(GUI.Button(new Rect(Screen.width-vSideBtnSize.x*1.2f,Screen.height-vSideBtnSize.y*1.2f,vSideBtnSize.x,vSideBtnSize.y),"",m_sGetCoinsBtn))
		{
			SetState(MENU_STATES.COIN_STORE);
			PlayerButtonPressSFX();
		}
	}
	

	void RenderPowerupsMenu()
	{
		//Powerup 0
		Vector2 vBoxSize	= new Vector2(Screen.width*0.9f,Screen.height*0.7f) ;
		Vector2 vBoxPos		= new Vector2(m_vPowerupsListPosCurrent.x,m_vPowerupsListPosCurrent.y);
		float	fOffset		= vBoxSize.y;
		
		Vector2 vBtnSize	= new Vector2(vBoxSize.x*0.25f,vBoxSize.y*0.15f);
		Vector2 vBtnPos		= new Vector2(vBoxPos.x+vBoxSize.x*0.15f,vBoxPos.y+vBoxSize.y*0.55f);
		
		Vector2 vUpgradeBtnSize = new Vector2(vBoxSize.x*0.3f,vBoxSize.y*0.15f);
		Vector2 vUpgradeBtnPos	= new Vector2(vBoxPos.x+vBoxSize.x*0.6f,vBoxPos.y+vBoxSize.y*0.55f);
		int		iCost = 2500;
		int		iCurrentLevel = 0;
		 
		SS_PowerupManager	pMgr = SS_PowerupManager.Instance();
		Powerup pPowerup=null;
		int		iCount = 0;
		int 	iPowerupCost = 0;
		int 	iDurationSeconds = 0;
		int		iIndex = 0;
 
		for(int i=0;i<pMgr.GetNumberOfPowerups();i++)
		{
			for(int k=0;k<pMgr.GetNumberOfPowerups();k++)
			{
				if(pMgr.GetPowerup(k).StorePosition == i)
				{
					pPowerup = pMgr.GetPowerup(k);
					iIndex = k;
					break;
				}
			}
			if(pPowerup == null) break;
			
			if(iIndex == 0)
			{
				//Get the count of the appropriate counter
				iCount = m_iNumTurboPowerups;
				iDurationSeconds = m_iTurboBoostDuration;
				//And get the upgrade level
				if(m_iTurboBoostDuration < 4)
				{
					iCurrentLevel = 0;
					iCost = 2500;
				}else if(m_iTurboBoostDuration < 6)
				{
					iCurrentLevel = 1;
					iCost = 5000;
				}else if(m_iTurboBoostDuration < 8)
				{
					iCurrentLevel = 2;
					iCost = 7500;
				}else if(m_iTurboBoostDuration < 10)
				{
					iCurrentLevel = 3;
					iCost = 10000;
				}else if(m_iTurboBoostDuration < 12)
				{
					iCurrentLevel = 4;
					iCost = 15000;
				}else if(m_iTurboBoostDuration < 14)
				{
					iCurrentLevel = 5;
					iCost = 0;
				}
			}else if(iIndex == 1)
			{
				iCount = m_iNumShieldPowerups;
				iDurationSeconds = m_iShieldDuration;
				
				if(m_iShieldDuration < 4)
				{
					iCurrentLevel = 0;
					iCost = 2500;
				}else if(m_iShieldDuration < 6)
				{
					iCurrentLevel = 1;
					iCost = 5000;
				}else if(m_iShieldDuration < 8)
				{
					iCurrentLevel = 2;
					iCost = 7500;
				}else if(m_iShieldDuration < 10)
				{
					iCurrentLevel = 3;
					iCost = 10000;
				}else if(m_iShieldDuration < 12)
				{
					iCurrentLevel = 4;
					iCost = 15000;
				}else if(m_iShieldDuration < 14)
				{
					iCurrentLevel = 5;
					iCost = 0;
				}
				
			}else if(iIndex == 2)
			{
				iCount = m_iNumCoinMagnets;
				iDurationSeconds = m_iMagnetDuration;
				
				
				if(m_iMagnetDuration < 4)
				{
					iCurrentLevel = 0;
					iCost = 2500;
				}else if(m_iMagnetDuration < 6)
				{
					iCurrentLevel = 1;
					iCost = 5000;
				}else if(m_iMagnetDuration < 8)
				{
					iCurrentLevel = 2;
					iCost = 7500;
				}else if(m_iMagnetDuration < 10)
				{
					iCurrentLevel = 3;
					iCost = 10000;
				}else if(m_iMagnetDuration < 12)
				{
					iCurrentLevel = 4;
					iCost = 15000;
				}else if(m_iMagnetDuration < 14)
				{
					iCurrentLevel = 5;
					iCost = 0;
				}
				
			}else if(iIndex == 3)
			{
				iCost = 0;
				iCount = m_iNumSecondLifes;
			}else if(iIndex == 4)
			{
				iCost = pPowerup.GetUpgradeCost();
				iCount = pPowerup.GetCount();
				iCurrentLevel = pPowerup.GetLevel();
				iDurationSeconds = pPowerup.GetLevelStatReward();
			}
			else if(iIndex == 5)
			{
				iCost = pPowerup.GetUpgradeCost();
				iCount = pPowerup.GetCount();
				iCurrentLevel = pPowerup.GetLevel();
				iDurationSeconds = pPowerup.GetLevelStatReward();
			}
			else
			{
				iCost = 0;
			}
			
			//Determine Cost to buy this item
			iPowerupCost = pPowerup.GetCost();
			
			GUI.DrawTexture(new Rect(vBoxPos.x,vBoxPos.y,vBoxSize.x,vBoxSize.y),m_tPowerupsBuyBox);
			GUI.DrawTexture(new Rect(vBoxPos.x+vBoxSize.x*0.05f, vBoxPos.y+vBoxSize.y*0.12f, vBoxSize.x*0.45f,vBoxSize.y*0.35f),m_lPowerupIcons[i]);
			
			//Name or Label
			GUI.Label(new Rect(vBoxPos.x+vBoxSize.x*0.525f,vBoxPos.y+vBoxSize.y*0.1f,	vBoxSize.x*0.4f,vBoxSize.y*0.2f),pPowerup.GetDisplayName(),m_sOnScreenFont);
			
			if(iIndex != 3)
			{
				//Render 5 blocks to display energy level
				Vector2 vEnergySize = new Vector2(vBoxSize.x*0.075f,vBoxSize.y*0.075f);
				for(int no=0;no<5;no++)
				{
					if(no>=iCurrentLevel)
					{
						GUI.color = Color.black;
					}
					
					GUI.DrawTexture(new Rect(vBoxPos.x+vBoxSize.x*0.55f + vEnergySize.x*no, vBoxPos.y+vBoxSize.y*0.4f,vEnergySize.x,vEnergySize.y),m_tPowerupMeter);
					GUI.color = Color.white;
				}
				
				//Upgrade on display
				GUI.Label(new Rect(vBoxPos.x+vBoxSize.x*0.6f,vBoxPos.y+vBoxSize.y*0.35f,	vBoxSize.x,vBoxSize.y*0.5f),iDurationSeconds+"  "+pPowerup.GetInfoLabel(),m_sMinSizeFont);
			}
			
			//This is for total stored amount
			GUI.Label(new Rect(vBoxPos.x+vBoxSize.x*0.46f,vBoxPos.y+vBoxSize.y*0.35f,	vBoxSize.x,vBoxSize.y),iCount.ToString(),m_sStoreFont);
			
			//Item Cost
			GUI.DrawTexture(new Rect(vBtnPos.x-vBoxSize.x*0,vBtnPos.y+vBtnSize.y*1.5f,	vBtnSize.x * 0.5f ,	vBtnSize.y*0.5f ),m_tCoinIcon);
			if(m_iCurrentCoinCount<iPowerupCost)
			{
				GUI.color = Color.red;
			}else
			{
				GUI.color = Color.white;
			}
			GUI.Label(new Rect(vBtnPos.x+vBoxSize.x*0.1f,vBtnPos.y+vBtnSize.y*1.2f,vBtnSize.x,vBtnSize.y),"500",m_sPowerupFontLarge);
			GUI.color = Color.white;
			
			
			//Render the buy button
			if(m_iCurrentCoinCount<iPowerupCost)
			{
				GUI.color = Color.grey;
			}else
			{
				GUI.color = Color.white;
			}
			if(GUI.Button(new Rect(vBtnPos.x,vBtnPos.y,vBtnSize.x,vBtnSize.y),"",m_sPowerupBuyBtn))
			{
				//Enough Cash
				if(m_iCurrentCoinCount>=iPowerupCost)
				{
					DecreaseCoinCount(iPowerupCost);
					pCart.PlayAchievementSFX();
					
					//Increase the appropriate count
					Dictionary<string,string> dicItemPurchased = new Dictionary<string, string>();
					if(iIndex==0)
					{
						m_iNumTurboPowerups++;
				
						dicItemPurchased.Add("type","turbo");
					}else if(iIndex==1)
					{
						m_iNumShieldPowerups++;
						
						dicItemPurchased.Add("type","shield");
					}else if(iIndex==2)
					{
						m_iNumCoinMagnets++;
						
						dicItemPurchased.Add("type","magnet");
						
					}else if(iIndex==3)
					{
						m_iNumSecondLifes++;
						
						dicItemPurchased.Add("type","revive");
						
					}else if(iIndex==4)
					{
						pPowerup.PurchasePowerup();
						
						dicItemPurchased.Add("type","machete");
					}else if(iIndex==5)
					{
						pPowerup.PurchasePowerup();
						
						dicItemPurchased.Add("type","uzi_ammo");
					}
					
					SaveData();
					
					SS_PluginManager.Instance().ReportFlurryEventWithParams("powerup_purchased",dicItemPurchased);
				}
				
				PlayerButtonPressSFX();
			}
			
			if(iCost>0)
			{
				//Now we need to render the upgrade buttons
				if(m_iCurrentCoinCount<iCost)
				{
					GUI.color = Color.gray;
				}else
				{
					GUI.color = Color.white;
				}
				if(GUI.Button(new Rect(vUpgradeBtnPos.x,vUpgradeBtnPos.y,vUpgradeBtnSize.x,vUpgradeBtnSize.y),"",m_sPowerupUpgradeBtn))
				{
					if(iIndex==0)
					{
						if(m_iCurrentCoinCount>=iCost)
						{
							DecreaseCoinCount(iCost);
							m_iTurboBoostDuration+=2;
							pPowerup.Upgrade();
							ChallengeManager.UpgradedTurbo();
							ChallengeManager.UpgradedPowerup();
							pCart.PlayAchievementSFX();
						}
					}else if(iIndex==1)
					{
						if(m_iCurrentCoinCount>=iCost)
						{
							DecreaseCoinCount(iCost);
							m_iShieldDuration+=2;
							pPowerup.Upgrade();
							ChallengeManager.UpgradedPowerup();
							pCart.PlayAchievementSFX();
						}
					}else if(iIndex==2)
					{
						if(m_iCurrentCoinCount>=iCost)
						{
							DecreaseCoinCount(iCost);
							m_iMagnetDuration+=2;
							pPowerup.Upgrade();
							ChallengeManager.UpgradedPowerup();
							pCart.PlayAchievementSFX();
						}
					}else if(iIndex==4)
					{
						if(m_iCurrentCoinCount>=iCost)
						{
							DecreaseCoinCount(iCost);
							pPowerup.Upgrade();
							ChallengeManager.UpgradedPowerup();
							pCart.PlayAchievementSFX();
						}
					}else if(iIndex==5)
					{
						if(m_iCurrentCoinCount>=iCost)
						{
							DecreaseCoinCount(iCost);
							pPowerup.Upgrade();
							ChallengeManager.UpgradedPowerup();
							pCart.PlayAchievementSFX();
						}
					}
					
					SaveData();
				}
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(vUpgradeBtnPos.x-vUpgradeBtnSize.x*0.05f,vUpgradeBtnPos.y+vUpgradeBtnSize.y*1.5f,	vBtnSize.x * 0.5f ,	vBtnSize.y*0.5f ),m_tCoinIcon);
				if(m_iCurrentCoinCount<iCost)
				{
					GUI.color = Color.red;
				}
				GUI.Label(new Rect(vUpgradeBtnPos.x+vUpgradeBtnSize.x*0.2f,vUpgradeBtnPos.y+vUpgradeBtnSize.y*1.2f,vBtnSize.x,vBtnSize.y),iCost.ToString(),m_sPowerupFontLarge);
			}
			GUI.color = Color.white;
			
			vBoxPos.y += fOffset;
			vBtnPos.y += fOffset;
			vUpgradeBtnPos.y += fOffset;	
		}
		
		#region HANDLE HEADER AND BUTTONS
		Vector2 vBarSize = new Vector2(Screen.width,Screen.height*0.2f);
		GUI.DrawTexture(new Rect(0,Screen.height-vBarSize.y*0.6f,vBarSize.x,vBarSize.y),m_tStatsBG);
		
		RenderCoinBoxGUI(false);

		Vector2 vCartBtnSize = new Vector2(Screen.width*0.25f,Screen.height*0.1f);
		
		if(GUI.Button(new Rect(Screen.width*0.05f,Screen.height-vCartBtnSize.y*1.2f,vCartBtnSize.x,vCartBtnSize.y),"",m_sSettingsBackBtn))
		{
			SetState(MENU_STATES.STORE);
			PlayerButtonPressSFX();
		}
		
		if(GUI.Button(new Rect(Screen.width-vCartBtnSize.x*1.2f,Screen.height-vCartBtnSize.y*1.2f,vCartBtnSize.x,vCartBtnSize.y),"",m_sGetCoinsBtn))
		{
			SetState(MENU_STATES.COIN_STORE);
			PlayerButtonPressSFX();
		}
		#endregion
	}
	
	#region GAME STATS DATA
	public void SaveData()
	{
		PlayerPrefs.SetInt("CurrentCoinCount",m_iCurrentCoinCount);
		PlayerPrefs.SetInt("NumTurboPowerups",m_iNumTurboPowerups);
		PlayerPrefs.SetInt("NumShieldPowerups",m_iNumShieldPowerups);
		PlayerPrefs.SetInt("NumCoinMagnets",m_iNumCoinMagnets);
		PlayerPrefs.SetInt("NumSecondLifes",m_iNumSecondLifes);
		
		PlayerPrefs.SetInt("turbo_boost_duration",m_iTurboBoostDuration);
		PlayerPrefs.SetInt("shield_duration",m_iShieldDuration);
		PlayerPrefs.SetInt("magnet_duration",m_iMagnetDuration);
	}
	
	void LoadHighPriorityData()
	{
		m_iCurrentCoinCount		= PlayerPrefs.GetInt("CurrentCoinCount",0);
		m_iNumTurboPowerups		= PlayerPrefs.GetInt("NumTurboPowerups",0);
		m_iNumShieldPowerups	= PlayerPrefs.GetInt("NumShieldPowerups",0);
		m_iNumCoinMagnets		= PlayerPrefs.GetInt("NumCoinMagnets",0);
		m_iNumSecondLifes		= PlayerPrefs.GetInt("NumSecondLifes",1);
	}
	
	public void IncreaseCoinCount(int p_iAmount)
	{
		m_iCurrentCoinCount += p_iAmount;
	}
	public void DecreaseCoinCount(int p_iAmount)
	{
		m_iCurrentCoinCount -= p_iAmount;
	}
	public int GetCoinCount()
	{
		return m_iCurrentCoinCount;
	}
	#endregion
	
	#region GETTERS AND SETTERS
	public void SetState(MENU_STATES p_eState)
	{
		if(m_eCurrentState != MENU_STATES.SETTINGS)
		{
			m_ePrevState = m_eCurrentState;
		}
		
		m_eCurrentState = p_eState;
		
		
		switch(m_eCurrentState)
		{
		case MENU_STATES.RUN_COMPLETE_PAGE_01:
			m_RunCompleteWindowPos.y = Screen.height;
			if(IsMusicEnabled())
			{
				GetComponent<AudioSource>().Stop();
				GetComponent<AudioSource>().PlayOneShot(m_pZombieThemeClip,0.5f);
			}
			//Get a Rating If we have not done so already by dying a few times
			if(m_iTotalTimesAppOpened>2 && m_bAppReviewed==false)
			{
				m_bShowAppRatingPopup = true;
				pCart.PlayAchievementSFX();
			}else
			{
				if(pCart.m_bUsedVideoRevive==false)
				{
					GetComponent<AudioSource>().Stop();
				}
			}
			break;
		case MENU_STATES.STORE:
			SS_PluginManager.Instance().IAB_GetAllProducts();
			break;
		}
	}
	public MENU_STATES GetState()
	{
		return m_eCurrentState;
	}
	
	public bool IsMusicEnabled()
	{
		return m_bMusicOn;	
	}
	public bool IsSFXEnabled()
	{
		return m_bSFXOn;	
	}
	
	public int GetTurboDuration()
	{
		return m_iTurboBoostDuration;
	}
	
	public int GetShieldDuration()
	{
		return m_iShieldDuration;
	}
	
	public int GetMagnetDuration()
	{
		return m_iMagnetDuration;
	}
	
	
	public void DisplayAlertMessage(string p_strMessage)
	{
		m_bDisplayAlert = true;
		m_strAlertText = p_strMessage;
		m_fAlertTextAlpha = 1;
		m_bAlertTextFadingIn = true;
		m_fAlertTimerMax = 4;
		m_fAlertWidthMod = 1;
		m_vAlertPosition = new Vector2(0,Screen.height*0.25f);
	}
	public void DisplayQuickAlert(string p_strMessage)
	{
		m_bDisplayAlert = true;
		m_strAlertText = p_strMessage;
		m_fAlertTextAlpha = 1;
		m_bAlertTextFadingIn = true;
		m_fAlertTimerMax = 1;
		m_fAlertWidthMod = 0.2f;
		m_vAlertPosition = new Vector2(Screen.width*0.8f,Screen.height*0.35f);
	}
	
	
	
	public void CreateTwitterRepostInvoke(string p_strTwitterRepostMessage)
	{
		m_strTwitterRepostMessage = p_strTwitterRepostMessage;
		Invoke("OnTwitterRepostMessage",1);
	}
	
	void OnTwitterRepostMessage()
	{
		SS_PluginManager.Instance().PostToTwitter(m_strTwitterRepostMessage);
	}
	
	public void IncreasePowerupCount(POWERUP_TYPES p_eType, int p_iAmount=1)
	{
		switch(p_eType)
		{
			case POWERUP_TYPES.eMAGNET:
				m_iNumCoinMagnets += p_iAmount;
				m_fPowerHighlightDuration = 5;
				m_iPowerToHighlight = 2;
				break;
			case POWERUP_TYPES.eSHIELD:
				m_iNumShieldPowerups += p_iAmount;
				m_fPowerHighlightDuration = 5;
				m_iPowerToHighlight = 1;
				break;
			case POWERUP_TYPES.eTURBO:
				m_iNumTurboPowerups += p_iAmount;
				m_fPowerHighlightDuration = 5;
				m_iPowerToHighlight = 0;
				break;
			case POWERUP_TYPES.eMACHETE:
				SS_PowerupManager.Instance().GetPowerup(4).IncreaseCount(p_iAmount);
				m_fPowerHighlightDuration = 5;
				m_iPowerToHighlight = 4;
				break;
			case POWERUP_TYPES.eUZI_AMMO:
				SS_PowerupManager.Instance().GetPowerup(5).IncreaseCount(p_iAmount);
				m_fPowerHighlightDuration = 5;
				m_iPowerToHighlight = 5;
				break;
			case POWERUP_TYPES.eSECOND_LIFE:
				m_iNumSecondLifes += p_iAmount;
				break;
		}
		
		SaveData();
	}
	
	public int GetPowerupCount(POWERUP_TYPES p_eType)
	{
		switch(p_eType)
		{
			case POWERUP_TYPES.eMAGNET:
				return m_iNumCoinMagnets;
			case POWERUP_TYPES.eSHIELD:
				return m_iNumShieldPowerups;
			case POWERUP_TYPES.eTURBO:
				return m_iNumTurboPowerups;
			case POWERUP_TYPES.eMACHETE:
				return SS_PowerupManager.Instance().GetPowerup(4).GetCount();
			case POWERUP_TYPES.eUZI_AMMO:
				return SS_PowerupManager.Instance().GetPowerup(5).GetCount();
			case POWERUP_TYPES.eSECOND_LIFE:
				return m_iNumSecondLifes;
		}
		
		return 0;
	}
	
	public void ShowZombieUI()
	{
		m_bShowZombieMeter = true;
		m_fWaveTitleAlpha = 1;
		
		if(IsMusicEnabled())
		{
			GetComponent<AudioSource>().Stop();
			GetComponent<AudioSource>().PlayOneShot(m_pZombieThemeClip);
		}
	}
	public void HideZombieUI()
	{
		if(IsMusicEnabled())
		{
			if(!GetComponent<AudioSource>().isPlaying)
			{
				m_bFadeZombieTheme = true;
			}
		}
		
		m_bShowZombieMeter = false;
	}
	
	public void ChartboostVideoComplete(string p_strAction, int p_iReward)
	{
		if(p_strAction=="revive")
		{
			pCart.Revive();
			SetState(MENU_STATES.COUNTDOWN);
		}else if(p_strAction=="reward")
		{
			if(p_iReward==0)
			{
				p_iReward=300;
			}
			m_iVideoCoins += p_iReward;
			m_eCurrentStatsState = STATS_ANIM.eMORE_COINS;
			IncreaseCoinCount(p_iReward);
		}
		
		GetComponent<AudioSource>().Play();
	}
	#endregion
}
