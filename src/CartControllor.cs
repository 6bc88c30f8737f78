/*
 * Drives the player's cart through an endless track run. Each frame, Update reads touch, mouse,
 * keyboard or accelerometer input and ticks the active powerup's timer. It then steers the cart
 * base toward the current waypoint (m_pSlerpToTarget) and, once the cart is within 100 units,
 * advances to the next waypoint or track section. CreateNextTrackSection spawns one section at a
 * time at m_vNextPrefabPos: fixed tutorial steps come first, then switch, zombie-wave or random
 * obstacle sections, chosen by meters travelled this run. Trigger callbacks set
 * m_eCurrentTriggerState and m_ePassedState, and the player's jump, duck or lean must satisfy them
 * before the trigger exits, otherwise PlayerCrashed ends the run and a four-second revive offer is
 * drawn in OnGUI. Start must run first, because it resolves the cart, UI and first-section
 * references that everything else uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class CartControllor : MonoBehaviour
{
	/// <summary>
	/// Cart action state. JUMPING, DUCKING and SHOOTING suppress the lean-driven reach and swing
	/// animations in CheckAccelorometer and DetectInput. JUMPING and DUCKING also block starting
	/// another jump or duck.
	/// </summary>
	private enum CartStates
	{
		NORMAL,
		TILTED_LEFT,
		TILTED_RIGHT,
		DUCKING,
		JUMPING,
		SHOOTING,
	}

	/// <summary>
	/// Last character animation started by this class. Lean input compares against it so a reach or
	/// swing animation is replayed only when the direction changes. Landing and leaving a bridge or
	/// axe zone also read it to pick the animation to return to.
	/// </summary>
	public enum CharacterAnimStates
	{
		IDLE,
		REACH_RIGHT,
		REACH_LEFT,
		DUCKING,
		SHOOTING,
	}

	/// <summary>
	/// Which tutorial hint OnGUI draws and Update animates. eNONE draws nothing.
	/// </summary>
	private enum InstructionState
	{
		eUP_ARROW,
		eDOWN_ARROW,
		eTILT_DEVICE_LEFT,
		eTILT_DEVICE_RIGHT,
		eNONE,
	}

	/// <summary>
	/// Whether the player has already answered the current switch, bridge or axe. Entering one of
	/// those triggers resets it to NOT_PASSED. Reaching the switch decision or the bridge or axe
	/// exit while it is still NOT_PASSED crashes the cart unless it is invincible. PASSED_LEFT also
	/// selects the left branch at a switch.
	/// </summary>
	private enum PASSED_STATE
    {
        NOT_PASSED,
        PASSED_LEFT,
        PASSED_RIGHT,
		PASSED_BRIDGE,
		PASSED_AXE,
    }

	/// <summary>
	/// Integer ids handed to SS_PowerupManager.GetPowerup when looking up the machete and uzi
	/// entries. The cart's own active powerup is stored as POWERUP_TYPES instead.
	/// </summary>
	public enum PowerupTypes
    {
        NONE,
        MAGNET,
        SHIELD,
        TURBO,
        MACHETE,
		UZI
    }

    /// <summary>
    /// Obstacle zone the cart is currently inside, set by OnTriggerEnter and cleared by the
    /// matching OnTriggerExit. It gates ducking (BRIDGE or AXE), jumping (not while in AXE), the
    /// broken-track crash check, and the switch decision in UpdateWaypointTarget.
    /// </summary>
    private enum TriggerStates
    {
        NONE,
        SWITCH,
        BROKEN_LEFT,
        BROKEN_RIGHT,
        BRIDGE,
        AXE,
    }

    /// <summary>
    /// Kinds of section CreateNextTrackSection builds while m_iCurrentTutorialStateIndex is not -1.
    /// </summary>
    private enum TutorialTrackState
    {
        eROCK,
        eAXE,
        eSTRAIGHT,
        eTILTLEFT,
        eTILTRIGHT,
        eACTIVATE_POWERUP,
        eACTIVATE_WEAPON
    }

	public GameObject 			m_pIntroManager;
	private float 				m_fSpeed;
	public List<GameObject> 	m_lWaypoints;
	public Texture2D			m_pUpArrowTexture;
	public Texture2D			m_pDownArrowTexture;
	public Texture2D			m_pTiltDeviceTexture;
	public GameObject 			m_pExplosionPFX;
	/// <summary>
	/// Rotation in degrees of the tilt-device hint texture. Update swings it toward -35 or +35 at
	/// 50 degrees per second, and OnGUI rotates the texture about the screen centre by this amount.
	/// </summary>
	private float 				m_iTiltTextureAngle;
    private bool                m_bTutorialActive;
    /// <summary>
    /// Set when a random section receives an axe. The next random section is then forced into the
    /// coins-and-obstacle branch, and the switch and zombie branches clear it.
    /// </summary>
    private bool                m_bAxeSpawnedLastTrack;

	// states
	private bool 		m_bTrackEndpointReached;
	/// <summary>
	/// Seconds the revive offer has been shown. At 4 the offer lapses and the run-complete page
	/// opens. OnGUI draws the remaining fraction as a shrinking bar.
	/// </summary>
	private float 		m_fSecondLifeTimer;
	private Vector2 	m_vSecondLifeBtnSize;
	/// <summary>
	/// Vertical screen position of the swipe arrow hint. The speed in m_vArrowVelocity is
	/// multiplied by 1.1 every frame while the arrow is shown, so the arrow accelerates: 50, 55,
	/// 60.5 and so on.
	/// </summary>
	private Vector2 	m_vArrowPositionCurrent = new Vector2(0.0f, 0.0f);
	private Vector2 	m_vArrowVelocity 		= new Vector2 (0.0f, 50.0f);
	/// <summary>
	/// Current tutorial hint, changed by tutorial triggers and reset to eNONE when the arrow leaves
	/// the screen or a broken track is passed.
	/// </summary>
	private InstructionState m_eCurrentInstructionState = InstructionState.eNONE;

	// control vars
	private Vector2					m_vFirstTouchPosition;
	/// <summary>
	/// Time.time when the last press began. A new press less than 0.2 seconds later counts as a
	/// double tap.
	/// </summary>
	private float 					m_fDoubleTapDeltaTime;
	/// <summary>
	/// Drag distance in pixels that counts as a swipe, compared squared against the drag vector in
	/// UpdateInput.
	/// </summary>
	private float					m_fThreshold;
	/// <summary>
	/// Reset to NOT_PASSED on entering a switch, bridge or axe trigger, and set once by the first
	/// valid lean or duck inside it.
	/// </summary>
	private PASSED_STATE			m_ePassedState;
    /// <summary>
    /// Tutorial sections in build order, filled in Start. CreateNextTrackSection also keys extras
    /// to positions 8 and 11, so reordering the entries changes which sections carry the pickup and
    /// the weapon prompt.
    /// </summary>
    private TutorialTrackState[]    m_arrTutorialTrackStates = new TutorialTrackState[13]; // temp array
    /// <summary>
    /// Index into m_arrTutorialTrackStates of the next tutorial section to build. -1 means the
    /// tutorial is off and sections are chosen by distance and randomness.
    /// </summary>
    private int                     m_iCurrentTutorialStateIndex = -1;
    /// <summary>
    /// While true, Update and OnGUI return immediately, so the cart stops and no timers advance.
    /// </summary>
    private bool                    m_bPaused;

	/// <summary>
	/// Waypoint the cart base steers toward. Setting it to null stops both movement and waypoint
	/// advancement in Update.
	/// </summary>
	private GameObject 				m_pSlerpToTarget;
	/// <summary>
	/// Cart lean in degrees. Positive values lean on the left pivot and count as leaning left;
	/// negative values lean on the right pivot. The sign also decides the switch branch, side-coin
	/// pickup and side-pickup collection.
	/// </summary>
	private float 					m_fAcceRotation;
	/// <summary>
	/// Keyboard lean is clamped to plus or minus this value, and accelerometer input is scaled by
	/// twice this value.
	/// </summary>
	private float 					m_fTiltMax;
	/// <summary>
	/// Only y is used. It is the jump's vertical speed, applied as a translation each frame and
	/// also used to pitch the cart's nose.
	/// </summary>
	private Vector3					m_vVelocity;
	/// <summary>
	/// Degrees of nose pitch per unit of vertical velocity. At the initial jump velocity of 4, the
	/// cart tips by 16 degrees.
	/// </summary>
	private float 					m_fJumpRotModifier;
	private GameUI 					m_UIObject;

	// chunks
	private List<GameObject> 	m_lInstantiatedSections;
	/// <summary>
	/// Section the cart is driving on. UpdateWaypointTarget reads its TrackSwitch, TrackStraight or
	/// TrackRailLeft component to find the next waypoint.
	/// </summary>
	private GameObject 			m_pCurrentSection;
	/// <summary>
	/// Section the cart has just left. It stays alive behind the cart and is destroyed on the
	/// following SetCurrentSection.
	/// </summary>
	private GameObject 			m_pNextSectionDestroyed;
	/// <summary>
	/// List position of the section whose successor, at index + 1, has already been spawned. It
	/// advances when a straight or rail section is entered, or when a switch branch is chosen.
	/// </summary>
	private int 				m_iCurrentSectionIndex;
	/// <summary>
	/// Z distance between consecutive standard sections. Switch sections use twice the minor length
	/// plus 810, which is 2570.
	/// </summary>
	private float 				m_fStraightSectionLength 		= 1760.0f;
	private float 				m_fStraightSectionLengthMinor 	= 880.0f;
	/// <summary>
	/// World position where the next section will be spawned. Z grows by each section's length, and
	/// x shifts when a switch branch is taken so later sections follow that branch.
	/// </summary>
	private Vector3 			m_vNextPrefabPos;
	public List<GameObject> 	m_pStraightPrefabSet 			= new List<GameObject>();
	public GameObject 			m_pStraight10SwitchPrefab;
    public GameObject           m_pSwitchCollapsingPrefab;

    // zombie related vars
    private int                 m_iMetersToSwitch = 75;
    /// <summary>
    /// Meters this run at which the next zombie wave starts, moved forward after each wave ends.
    /// </summary>
    private int                 m_iMetersToZombieSpawn = 100;
    /// <summary>
    /// Starts at 1 and is incremented when a wave starts, so GetCurrentZombieWave returns the
    /// number of waves begun so far.
    /// </summary>
    private int                 m_iCurrentZombieWave = 1;
    /// <summary>
    /// True while wave sections are being spawned. Sword swings replace reach animations, and
    /// AddZombieKill counts kills, only while it is set.
    /// </summary>
    private bool                m_bSpawnZombieTracks;
    /// <summary>
    /// Sections remaining in the current wave. It is decremented after each wave section, and the
    /// wave ends once it drops below zero.
    /// </summary>
    private int                 m_iZombieTrackSpawnCount;
    /// <summary>
    /// Kills made during the current wave. Reaching the expected zombie count triggers a turbo
    /// boost.
    /// </summary>
    private int                 m_iWaveZombieKillCount;
    /// <summary>
    /// Points toward the double-tap zombie powerup, and the goal it is measured against. The goal
    /// grows by 130 each time the powerup explodes zombies.
    /// </summary>
    private int                 m_iMeterZombie = 0;
    private int                 m_iMeterZombieGoal = 130;
    private GameObject          m_pCurrentZombieType;
    /// <summary>
    /// Zombies expected this wave: 8 for each wave section that receives zombies.
    /// </summary>
    private int                 m_iZombiesSpawnedThisWave;

    // track pieces
    public GameObject           m_pStraightLeftRailPrefab;
    public GameObject           m_pStraightRightRailPrefab;
    public GameObject           m_pStraightBridgePrefab;
    public GameObject           m_pBridgeMissingLeftPrefab;
    public GameObject           m_pBridgeMissingRightPrefab;

	public GameObject 			m_pStraight10Boulder;
	public GameObject 			m_pStraight10Fire;

	public List<GameObject>		BridgePrefabList;

	// coins
	public GameObject 			m_pCoin5MiddlePrefab;
	public GameObject 			m_pCoin5JumpPrefab;
	public GameObject 			m_pCoin5LeftPrefab;
	public GameObject 			m_pCoin5RightPrefab;
	private List<GameObject> 	m_lCoinPrefabs;

	// obstacles
	public GameObject 			m_pSawObstaclePrefab;
	public GameObject 			m_pRockObstaclePrefab;
	public GameObject 			m_pAxeObstaclePrefab;
	public GameObject 			m_pRoofZombiePrefab;
	private List<GameObject> 	m_lObstaclePrefabs;

	// powerups
	public GameObject 			m_pMagnetEffectPrefab;
    public List<GameObject>     PowerupObjectList = new List<GameObject>();
    public List<Vector3>        PowerupDropPosOffsetList = new List<Vector3>();

    // axes
    private List<GameObject>    m_lSpawnedAxes;

    // track spawned powerup so we can remove it when destroying track
    private GameObject          m_pCurrentSpawnedPowerup;
	/// <summary>
	/// Speed multiplier: 2 during turbo, then decaying back to 1 at 1 per second once the turbo
	/// duration has elapsed. Any value above 1 makes the cart invincible.
	/// </summary>
	private float 				m_fTurboSpeedBoost = 1.0f;
    /// <summary>
    /// Seconds the turbo has been held at full boost. The decay starts once this reaches the UI's
    /// turbo duration.
    /// </summary>
    private float               m_fTurboBoostTimer = 0.0f;
    /// <summary>
    /// Coin bursts laid during the powerup tutorial step. After the first burst, the step moves on
    /// instead of laying another.
    /// </summary>
    private int                 m_iCoinBurstCount;

    // cart states
    private TriggerStates    	m_eCurrentTriggerState;
	private CartStates			m_eCurrentCartState;
    /// <summary>
    /// Powerup currently running. Update's switch ticks its timer, and reaching m_fPowerupDuration
    /// ends it, except for turbo, which ends through the speed-boost decay instead.
    /// </summary>
    private POWERUP_TYPES       m_eCurrentPowerup;
    private float               m_fPowerupTimer;
    private float               m_fPowerupDuration;

	// powerups and upgrades
	public bool 				m_bShieldEquipped;
	public bool 				m_bMagnetEquipped;
	public bool 				m_bTurboEquipped;

	// char states
    private CharacterAnimStates m_eCurrentAnimState;
    /// <summary>
    /// Seconds since the lean-driven animation last changed. A new reach or swing starts only after
    /// 0.25 seconds, which prevents rapid re-triggering from sensor jitter.
    /// </summary>
    private float               m_fIdleTimer;

    // sounds
    public AudioClip            m_pCoinPickupSFX01;
    public AudioClip            m_pMagnetPickupSFX;
    public List<AudioClip>      m_lTurboActivatedSFX;
    public AudioClip            m_pManGaspSFX;
    public AudioClip            m_pManGruntSFX;
    public AudioClip            m_pManScreamSFX;
    public AudioClip            m_pGirlGaspSFX;
    public AudioClip            m_pGirlGruntSFX;
    public AudioClip            m_pGirlScreamSFX;
    public AudioClip            m_pCartJumpSFX;
    public AudioClip            m_pCartRollSFX;
    public AudioClip            m_pCartTurnSFX;
    public AudioClip            m_pCartCrashSFX;
	public AudioClip            m_pPlayerCrouchSFX;
    public AudioClip            m_pAchievementSFX;
    public AudioClip            m_pLevelUpSFX;
	public AudioClip            m_pSwingMacheteSFX;
	public AudioClip            m_pUziShootingLoopSFX;

    // game objects
    private GameObject          m_pPlayerCharacter;
    /// <summary>
    /// Persisted character choice. It selects the active character model and the voice clips played
    /// on a crash.
    /// </summary>
    private string              m_strPlayerGender;
	private GameObject 			m_pCartBase;
	private GameObject 			m_pCartMesh;
	private GameObject 			m_pCartRightPivot;
	private GameObject 			m_pCartLeftPivot;
	public GameObject 			m_pTurboBoostPFX;
	public GameObject 			m_pCartFirePFX;
	public GameObject 			m_pMaleCharacter;
	public GameObject 			m_pFemaleCharacter;

    // game stats
    public bool                 m_bFirstZombieSaw;
    [HideInInspector] 
    public bool                 m_bUsedVideoRevive;

    /// <summary>
    /// Resolves scene references, sets the starting values, spawns the section after the scene's
    /// initial straight, and decides whether the tutorial runs and from which step.
    /// </summary>
    void Start()
    {
		// save the player's selected gender
		m_strPlayerGender = PlayerPrefs.GetString ("gender", "male_character");

		// Any stored gender other than the male key selects the female model, and the unused model
		// is deactivated.
		if (m_strPlayerGender == "male_character") {
			m_pFemaleCharacter.SetActive (false);
			m_pPlayerCharacter = m_pMaleCharacter;
		} else {
			m_pMaleCharacter.SetActive (false);
			m_pPlayerCharacter = m_pFemaleCharacter;
		}
		// Before StartRun, the character is shown in the fire_gun pose with its weapons hidden and
		// not firing. StartRun later switches it to idle.
		m_pPlayerCharacter.GetComponent<PlayerController> ().HideCharacterWeapons ();
		m_pPlayerCharacter.GetComponent<PlayerController> ().FireUzi (false);
		m_pPlayerCharacter.GetComponent<Animation>().Play("fire_gun");

        // Scene objects are found by name and tag. If any is missing, later frames throw when they
        // use it.
        m_pCartBase	= GameObject.Find("cart_base");
        m_pCartMesh	= GameObject.Find("cart_skinned_mesh");
        m_pCartRightPivot = GameObject.FindGameObjectWithTag("right_pivot");
        m_pCartLeftPivot = GameObject.FindGameObjectWithTag("left_pivot");
		
		// control vars
		m_fThreshold				= 25.0f;
		m_vFirstTouchPosition 		= new Vector2(-1.0f, -1.0f);
		m_fDoubleTapDeltaTime 		= 0.0f;
        m_bTrackEndpointReached 	= false;
        m_fSecondLifeTimer 			= 0.0f;
        // The revive button is a square, 30% of the screen width on each side.
        m_vSecondLifeBtnSize 		= new Vector2(Screen.width * 0.3f, Screen.width * 0.3f);
		m_ePassedState 				= PASSED_STATE.NOT_PASSED;
		
		// states
        m_eCurrentTriggerState		= TriggerStates.NONE;
		m_fAcceRotation 			= 0.0f;
		m_fTiltMax 					= 30.0f;
		m_vVelocity 				= new Vector3(0.0f, 0.0f, 0.0f);
		m_fJumpRotModifier 			= 4.0f;
		m_fSpeed 					= 600.0f;
		m_eCurrentCartState 		= CartStates.NORMAL;
        m_eCurrentPowerup 			= POWERUP_TYPES.eNONE;
        m_fPowerupTimer 			= 0.0f;
        m_fPowerupDuration 			= 0.0f;
		m_bShieldEquipped 			= false;
		m_bMagnetEquipped 			= false;
		m_bTurboEquipped 			= false;

        // obj refs
        m_UIObject 					= GameObject.Find("UI").GetComponent<GameUI>();

        // init track sections
        m_lInstantiatedSections 	= new List<GameObject>();
        // The scene's own straight section is section 0, and its end target is the first waypoint.
        m_pSlerpToTarget 			= GameObject.Find("straight_section").GetComponent<TrackStraight>().m_pEndTarget;
        m_pCurrentSection 			= GameObject.Find("straight_section");
        m_lInstantiatedSections.Add(m_pCurrentSection);
        m_iCurrentSectionIndex 		= 0;

        // init coin list
        m_lCoinPrefabs				= new List<GameObject>();
		m_lCoinPrefabs.Add(m_pCoin5LeftPrefab);
		m_lCoinPrefabs.Add(m_pCoin5RightPrefab);
		m_lCoinPrefabs.Add(m_pCoin5MiddlePrefab);

		// init obstacles list
		m_lObstaclePrefabs = new List<GameObject>();
		m_lObstaclePrefabs.Add(m_pRockObstaclePrefab);
		m_lObstaclePrefabs.Add(m_pAxeObstaclePrefab);
		m_lObstaclePrefabs.Add(m_pSawObstaclePrefab);

        // init next track prefab
        m_vNextPrefabPos                = new Vector3(229, 164, 1770);
        GameObject instance      		= (GameObject)Instantiate(m_pStraightPrefabSet[0], m_vNextPrefabPos, Quaternion.identity);
		m_vNextPrefabPos.z 				+= m_fStraightSectionLength;
		m_lInstantiatedSections.Add(instance);

		m_pCurrentSpawnedPowerup		= null;
		m_lSpawnedAxes 					= new List<GameObject>();

		// load challenge data
		ChallengeManager.LoadChallengeData ();

		// init states
		m_eCurrentAnimState 			= CharacterAnimStates.IDLE;

		// disable the magnet particle effect
		m_pMagnetEffectPrefab.GetComponent<Renderer> ().enabled = false;

		// set the shield to disabled
		ToggleShield (false);

		// disable the turbo PFX
		m_pTurboBoostPFX.GetComponent<ParticleSystem> ().Stop ();

        // zombie vars
        m_bFirstZombieSaw           = (PlayerPrefs.GetInt("first_zombie_saw", 0) == 0 ? false : true);

        #region TEMP TRACK ARRAY
        // eROCK steps place the saw prefab on the track. Reaching index 8 also spawns a pickup,
        // and index 11 opens the weapon lesson.
        m_arrTutorialTrackStates[0] = TutorialTrackState.eROCK;
        m_arrTutorialTrackStates[1] = TutorialTrackState.eROCK;
        m_arrTutorialTrackStates[2] = TutorialTrackState.eAXE;
        m_arrTutorialTrackStates[3] = TutorialTrackState.eAXE;
        m_arrTutorialTrackStates[4] = TutorialTrackState.eSTRAIGHT;
        m_arrTutorialTrackStates[5] = TutorialTrackState.eTILTLEFT;
        m_arrTutorialTrackStates[6] = TutorialTrackState.eSTRAIGHT;
        m_arrTutorialTrackStates[7] = TutorialTrackState.eTILTRIGHT;
        m_arrTutorialTrackStates[8] = TutorialTrackState.eSTRAIGHT;
        m_arrTutorialTrackStates[9] = TutorialTrackState.eACTIVATE_POWERUP;
        m_arrTutorialTrackStates[10] = TutorialTrackState.eSTRAIGHT;
        m_arrTutorialTrackStates[11] = TutorialTrackState.eSTRAIGHT;
        m_arrTutorialTrackStates[12] = TutorialTrackState.eACTIVATE_WEAPON;
        #endregion

        #region check if we should display any tutorial after the fact
		// The first time this flag is absent, tutorial progress is cleared and ResetTutorial
		// restarts it from step 0. Otherwise the run resumes at the first lesson whose pass flag
		// is unset: rock at 0, axe at 2, tilt left at 5, tilt right at 7.
		if (PlayerPrefs.GetInt ("reset_tutorial_v1_5", 0) == 0) {
			PlayerPrefs.SetInt ("reset_tutorial_v1_5", 1);
			ResetTutorial ();
		} else {
			if (PlayerPrefs.GetInt ("first_rock_passed", 0) == 0) {		// new run with no progression
				m_iCurrentTutorialStateIndex = 0;
			} else if (PlayerPrefs.GetInt ("first_axe_passed", 0) == 0) {
				m_iCurrentTutorialStateIndex = 2;
			} else if (PlayerPrefs.GetInt ("first_tiltleft_passed", 0) == 0) {
				m_iCurrentTutorialStateIndex = 5;
			} else if (PlayerPrefs.GetInt ("first_tiltright_passed", 0) == 0) {
				m_iCurrentTutorialStateIndex = 7;
			} else {
                // With every lesson passed the tutorial is off, and the first switch comes at 50
                // meters instead of 75.
                m_iMetersToSwitch = 50;
				m_iCurrentTutorialStateIndex = -1;
			}
			if (m_iCurrentTutorialStateIndex != -1) {
				m_bTutorialActive = true;
			} else {
				m_bTutorialActive = false;
			}
		}
        #endregion

        // Cleared at the start of each scene load, so the flag covers one run.
        m_bUsedVideoRevive          = false;
	}

	/// <summary>
	/// Begins driving: unpausing restarts the rolling audio and the wheel-spin animation, and the
	/// character is set to idle, facing forward with weapons hidden.
	/// </summary>
	public void StartRun()
	{
		TogglePause (false);

		// stop the character from shooting
		m_pPlayerCharacter.GetComponent<PlayerController>().HideCharacterWeapons();
		m_pPlayerCharacter.GetComponent<Animation>().Play("idle");
		m_pPlayerCharacter.transform.rotation 	= Quaternion.identity;
	}
	
	void Update() 
	{
		// Returning before any work freezes input, movement, hint animation and every timer
		// together.
		if (m_bPaused) {
			return;
		}

		// detect any input
		DetectInput ();

		// handle instruction animation
		switch (m_eCurrentInstructionState) {
		// The down arrow starts at the top and falls until it passes the bottom edge. The up arrow
		// starts at 75% of the height with a negative speed and rises until it passes -25% of the
		// height. In both cases the speed magnitude grows by 10% per frame.
		case InstructionState.eDOWN_ARROW:
			if (m_vArrowPositionCurrent.y < Screen.height) {
				m_vArrowPositionCurrent.y += Time.deltaTime * m_vArrowVelocity.y;
			} else {
				m_eCurrentInstructionState = InstructionState.eNONE;
			}
			m_vArrowVelocity.y *= 1.1f;
			break;
		case InstructionState.eUP_ARROW:
			if (m_vArrowPositionCurrent.y > -Screen.height * 0.25f ) {
				m_vArrowPositionCurrent.y += Time.deltaTime * m_vArrowVelocity.y;
			} else {
				m_eCurrentInstructionState = InstructionState.eNONE;
			}
			m_vArrowVelocity.y *= 1.1f;
			break;
		// The tilt hint turns to 35 degrees and holds there until a trigger changes the
		// instruction state.
		case InstructionState.eTILT_DEVICE_LEFT:
			if (m_iTiltTextureAngle > -35) {
				m_iTiltTextureAngle -= Time.deltaTime * 50;
			}
			break;
		case InstructionState.eTILT_DEVICE_RIGHT:
			if (m_iTiltTextureAngle < 35) {
				m_iTiltTextureAngle += Time.deltaTime * 50;
			}
			break;
		}

		// While the run is live, this branch moves the cart. After a crash, it runs the revive
		// countdown instead.
		if (!m_bTrackEndpointReached)
		{
			// handle turbo timer
			if (m_fTurboSpeedBoost > 1.0f) {
				// The boost is held for the turbo duration and then bleeds off at 1 per second.
				// For example, with a 5-second duration it returns to 1 about 6 seconds after
				// activation, when the effects stop and the camera offset is reduced again.
				if (m_fTurboBoostTimer < m_UIObject.GetTurboDuration ()) {
					m_fTurboBoostTimer += Time.deltaTime;
				} else {
					m_fTurboSpeedBoost -= Time.deltaTime;
					if (m_fTurboSpeedBoost <= 1.0f) {
						m_fTurboBoostTimer 	= 0.0f;
						m_fTurboSpeedBoost 	= 1.0f;
						m_eCurrentPowerup 	= POWERUP_TYPES.eNONE;
						m_pTurboBoostPFX.GetComponent<ParticleSystem> ().Stop ();
						ToggleShield (false);
						Camera.main.GetComponent<FellowCamera> ().DecreaseOffset ();
					}
				}
			}

			// The lean is read before the powerup and movement code, so both use this frame's
			// value.
			CheckAccelorometer();
			switch (m_eCurrentPowerup) {
            // The magnet pulls toward a point 15 units ahead of the cart, ignoring height. Coins
            // within 50 units horizontally (squared distance 2500) are collected at once, and
            // coins within 150 units are moved toward the point at 250 units per second.
            case POWERUP_TYPES.eMAGNET:
                Vector3     vDelta;
                Vector3     vPos = transform.position;
                vPos.z += 15.0f;

                // attract for forward coins
                foreach (GameObject pCoin in GameObject.FindGameObjectsWithTag("Coin"))
                {
                    // The delta points from the coin to the attract point, so translating by it
                    // moves the coin toward the cart.
                    vDelta = vPos - pCoin.transform.position;
                    vDelta.y = 0.0f;
                    if (vDelta.sqrMagnitude < 5.0f * 5.0f * 10.0f * 10.0f)
                    {
						Destroy(pCoin);
						m_UIObject.IncreaseCoinCount (1);
						ChallengeManager.PickupCoins (1);
						PlayCoinPickupSFX ();
                    }
                    else if (vDelta.sqrMagnitude < 15.0f * 15.0f * 10.0f * 10.0f)
                    {
                        vDelta.Normalize();
                        pCoin.transform.Translate(vDelta * Time.deltaTime * 25.0f * 10.0f);
                    }
                }

                // left coins
                foreach (GameObject pCoin in GameObject.FindGameObjectsWithTag("CoinLeft"))
                {
                    vDelta = vPos - pCoin.transform.position;
                    vDelta.y = 0.0f;
					if (vDelta.sqrMagnitude < 5.0f * 5.0f * 10.0f * 10.0f)
                    {
						Destroy(pCoin);
						m_UIObject.IncreaseCoinCount (1);
						ChallengeManager.PickupCoins (1);
						PlayCoinPickupSFX ();
                    }
                    else if (vDelta.sqrMagnitude < 15.0f * 15.0f * 10.0f * 10.0f)
                    {
                        vDelta.Normalize();
                        pCoin.transform.Translate(vDelta * Time.deltaTime * 25.0f * 10.0f);
                    }
                }

                // right coins
                foreach (GameObject pCoin in GameObject.FindGameObjectsWithTag("CoinRight"))
                {
                    // For right coins the delta is taken the other way round and the translation
                    // negated, which gives the same pull toward the attract point.
                    vPos = transform.position;
                    vPos.z += 15.0f;
                    vDelta = pCoin.transform.position - vPos;
                    vDelta.y = 0.0f;
                    if (vDelta.sqrMagnitude < 5.0f * 5.0f * 10.0f * 10.0f)
                    {
						Destroy(pCoin);
						m_UIObject.IncreaseCoinCount (1);
						ChallengeManager.PickupCoins (1);
						PlayCoinPickupSFX ();
                    }
                    else if (vDelta.sqrMagnitude < 15.0f * 15.0f * 10.0f * 10.0f)
                    {
                        vDelta.Normalize();
                        pCoin.transform.Translate(-vDelta * Time.deltaTime * 25.0f * 10.0f);
                    }
                }

				// Once the duration has elapsed, the magnet effect is hidden and the active
				// powerup is cleared.
				if (m_fPowerupTimer < m_fPowerupDuration) {
                    m_fPowerupTimer += Time.deltaTime;
				} else {
					m_fPowerupTimer = 0.0f;
					m_pMagnetEffectPrefab.GetComponent<Renderer> ().enabled = false;
					m_eCurrentPowerup = POWERUP_TYPES.eNONE;
				}
				break;
			// Hiding the shield visuals here is cosmetic. Invincibility ends because
			// m_eCurrentPowerup no longer reads eSHIELD.
			case POWERUP_TYPES.eSHIELD:
				if (m_fPowerupTimer < m_fPowerupDuration) {
					m_fPowerupTimer += Time.deltaTime;
				} else {
					m_fPowerupTimer 	= 0.0f;
					m_eCurrentPowerup 	= POWERUP_TYPES.eNONE;
					ToggleShield (false);
				}
				break;
            // When the machete expires, weapons are hidden. If the tutorial is waiting on the
            // weapon step, expiry finishes the tutorial.
            case POWERUP_TYPES.eMACHETE:
                if (m_fPowerupTimer < m_fPowerupDuration)
                {
                    m_fPowerupTimer += Time.deltaTime;
                }
                else
                {
                    m_fPowerupTimer 		= 0.0f;
                    m_eCurrentPowerup 		= POWERUP_TYPES.eNONE;
					m_pPlayerCharacter.GetComponent<PlayerController>().HideCharacterWeapons();

                    // Finishing the weapon lesson ends the tutorial and schedules the first zombie
                    // wave 100 meters and the first switch 75 meters past the current distance.
                    if (m_bTutorialActive && m_arrTutorialTrackStates[m_iCurrentTutorialStateIndex] == TutorialTrackState.eACTIVATE_WEAPON)
                    {
                        m_bTutorialActive           	= false;
                        m_UIObject.DisplayAlertMessage("You Are Ready");
                        m_iCurrentTutorialStateIndex    = -1;
                        m_iMetersToZombieSpawn          = ChallengeManager.GetMetersTravelledThisRun() + 100;
                        m_iMetersToSwitch               = ChallengeManager.GetMetersTravelledThisRun() + 75;
                        Camera.main.GetComponent<FellowCamera>().DecreaseOffset();
                    }  
                }
                break;
				
			// When the uzi expires, the cart returns to NORMAL, so jumping and lean-driven reaches
			// are possible again.
			case POWERUP_TYPES.eUZI_AMMO:
				if (m_fPowerupTimer < m_fPowerupDuration) {
					m_fPowerupTimer += Time.deltaTime;
				} else {
					m_fPowerupTimer 		= 0.0f;
					m_eCurrentPowerup 		= POWERUP_TYPES.eNONE;
					m_pPlayerCharacter.GetComponent<PlayerController> ().HideCharacterWeapons ();
					m_pPlayerCharacter.GetComponent<Animation> ().Play ("idle");
					m_eCurrentCartState 	= CartStates.NORMAL;
					m_eCurrentAnimState 	= CharacterAnimStates.IDLE;
				}
				break;
            }

			// only update if we have a target
			if (m_pSlerpToTarget != null)
			{
				// The offset is measured from where the cart will be after this frame's step, and
				// later decides whether the waypoint is reached.
				Vector3 offset = CalculateMovementToTarget();

				// The mesh is reparented under the pivot on the side of the lean, so it rolls
				// about that edge. Inside the plus-or-minus 1 degree dead zone it returns to the
				// cart root with a zeroed pose.
				if (m_fAcceRotation > 1.0f)
				{
					m_pCartRightPivot.transform.localRotation = Quaternion.identity;
					m_pCartMesh.transform.parent = m_pCartLeftPivot.transform;

					m_pCartLeftPivot.transform.localRotation = Quaternion.AngleAxis(m_fAcceRotation, Vector3.forward);
				}
				else if (m_fAcceRotation < -1.0f)
				{
					m_pCartLeftPivot.transform.localRotation = Quaternion.identity;
					m_pCartMesh.transform.parent = m_pCartRightPivot.transform;
					m_pCartRightPivot.transform.localRotation = Quaternion.AngleAxis(m_fAcceRotation, Vector3.forward);
				}
				else
				{
					m_pCartMesh.transform.parent = transform;
					m_pCartMesh.transform.localRotation = Quaternion.identity;
					m_pCartMesh.transform.localPosition = Vector3.zero;

					m_pCartLeftPivot.transform.localRotation = Quaternion.identity;
					m_pCartRightPivot.transform.localRotation = Quaternion.identity;
				}
				// The mesh height is pinned to the cart base so pivot rotation cannot lift or sink
				// it.
				m_pCartMesh.transform.position = new Vector3(m_pCartMesh.transform.position.x, m_pCartBase.transform.position.y, m_pCartMesh.transform.position.z);

				// update challenge info
				if(m_fAcceRotation != 0.0f)
				{
					// Any nonzero lean adds to the challenge tilt time, and a zero lean resets it.
					ChallengeManager.UpdateTiltTime();
				}
				else
				{
					ChallengeManager.ResetTiltTime();
				}
				ChallengeManager.UpdateTimeSpent(Time.deltaTime);

				// update our waypoint
				if (offset.magnitude < 100.0f)
				{
					// Arrival is declared at less than 100 units, so a fast cart does not
					// overshoot the waypoint between frames.
					UpdateWaypointTarget();
				}
			}
		}
		else if (IsSecondLifeVisible() && m_UIObject.GetState() == GameUI.MENU_STATES.NONE)
		{
			// if we don't pay player game over menu is displayed
			if (m_fSecondLifeTimer < 4.0f)
			{
				// The offer lasts 4 seconds. Afterwards, clearing the target makes this hand-off
				// run once: the crash is reported with the wave count, and the run-complete page
				// opens.
				m_fSecondLifeTimer += Time.deltaTime;
			}
			else
			{
				if (m_pSlerpToTarget != null)
				{
					m_fSecondLifeTimer 			= 0.0f;
					m_pSlerpToTarget 			= null; // stop the cart from moving
					ChallengeManager.PlayerCrashed(GetCurrentZombieWave());
					m_UIObject.SetState(GameUI.MENU_STATES.RUN_COMPLETE_PAGE_01);
				}
			}
		}
	}

	/// <summary>
	/// Moves the cart base one frame forward, turns it toward the waypoint, applies jump motion,
	/// and returns the offset from the waypoint to the cart's position after the move.
	/// </summary>
	private Vector3 CalculateMovementToTarget()
	{
		// The forward step is speed times boost times frame time. For example, 600 × 2 × 0.016
		// gives 19.2 units, which is counted as 0.192 meters.
		Vector3 vTranslate = Vector3.forward * Time.deltaTime * (m_fSpeed * m_fTurboSpeedBoost);
		Vector3 offset = (m_pCartBase.transform.position + vTranslate) - m_pSlerpToTarget.transform.position;
		
		// Rotation eases toward the waypoint at a Slerp factor of 15 per second, then pitches
		// about x by the negated vertical velocity times 4. The look is skipped when the cart sits
		// exactly on the waypoint, because LookRotation needs a nonzero vector.
		Vector3 vLookTarget = (m_pSlerpToTarget.transform.position - m_pCartBase.transform.position);
		if (vLookTarget != Vector3.zero) {
			Quaternion rotation = Quaternion.LookRotation (vLookTarget);
			Quaternion rot2 = Quaternion.AngleAxis (-m_vVelocity.y * m_fJumpRotModifier, Vector3.right);
			rotation *= rot2;
			
			m_pCartBase.transform.rotation = Quaternion.Slerp (m_pCartBase.transform.rotation, rotation, (15.0f) * Time.deltaTime);
		}
		
		// Gravity is 10 per second against the initial 4 set by Jump, so the cart rises for 0.4
		// seconds. It lands once it is falling and its world height plus this frame's vertical
		// step would go below zero.
		if (m_eCurrentCartState == CartStates.JUMPING) {
            m_vVelocity.y -= 10.0f * Time.deltaTime;
            
			if (m_vVelocity.y < 0.0f && m_pCartBase.transform.position.y + m_vVelocity.y < 0.0f)
			{
				m_eCurrentCartState = CartStates.NORMAL;
				m_vVelocity.y = 0.0f;
				m_pPlayerCharacter.GetComponent<PlayerController>().EnableHands();

				// On landing, an active uzi resumes firing. Otherwise the reach pose matching the
				// lean is restored, or the end-of-jump animation plays.
				if (m_eCurrentPowerup == POWERUP_TYPES.eUZI_AMMO) {
					m_eCurrentAnimState = CharacterAnimStates.SHOOTING;
					m_pPlayerCharacter.GetComponent<PlayerController> ().FireUzi (true);
					m_pPlayerCharacter.GetComponent<Animation> ().Play ("fire_gun");
					m_eCurrentCartState = CartStates.SHOOTING;
				}
				else if (m_eCurrentAnimState == CharacterAnimStates.REACH_LEFT) {
					m_pPlayerCharacter.GetComponent<Animation> ().Play ("reach_left");
				} else if (m_eCurrentAnimState == CharacterAnimStates.REACH_RIGHT) {
					m_pPlayerCharacter.GetComponent<Animation> ().Play ("reach_right");
				} else {
					m_pPlayerCharacter.GetComponent<Animation> ().Play ("end_jump");
				}

				// Jump stopped the looping cart audio, so it is restarted on landing.
				if (m_UIObject.IsSFXEnabled()) {
					GetComponent<AudioSource>().Play ();
				}
			}
		}
		
		// Both translations are in the cart base's local space, so forward follows the steered
		// rotation.
		m_pCartBase.transform.Translate (vTranslate);
		m_pCartBase.transform.Translate(m_vVelocity);
		
		// 100 world units count as one meter for the challenge statistics.
		ChallengeManager.UpdateMetersTravelled(vTranslate.z / 100.0f);
		
		return offset;
	}

    /// <summary>
    /// Spawns an explosion effect at a random offset around the cart, 200 to 400 units ahead (the
    /// integer Random.Range overload), and shakes the camera.
    /// </summary>
    private void OnInvokeTunnelExplosion()
    {
        Instantiate(m_pExplosionPFX, transform.position + new Vector3(Random.Range(-150, 150), Random.Range(-160, 160), Random.Range(200, 400)), Quaternion.identity);
        Camera.main.GetComponent<FellowCamera>().ShakeCamera();
    }
	
	/// <summary>
	/// Called when a waypoint is reached. It first settles the switch decision from the current
	/// lean, then walks to the next waypoint, moving into the next section and spawning a new one
	/// when needed.
	/// </summary>
	private void UpdateWaypointTarget()
	{
		// if we are at a switch and are turning then increase the speed of the coins
		if (m_eCurrentTriggerState == TriggerStates.SWITCH) 
		{
			// A lean below -2 takes the right branch and above 2 takes the left branch. Only the
			// first decision raises speed, by 10 before 250 total meters and by 25 after, because
			// m_ePassedState then leaves NOT_PASSED.
			if (m_fAcceRotation < -2.0f) 
			{
				if (m_ePassedState == PASSED_STATE.NOT_PASSED) 
				{
					if (ChallengeManager.GetMetersTravelled() < 250) {
						m_fSpeed += 10.0f;
					} else {
						m_fSpeed += 25.0f;
					}
					m_ePassedState = PASSED_STATE.PASSED_RIGHT;
				}
				if (m_UIObject.IsSFXEnabled()) {
					GetComponent<AudioSource>().PlayOneShot(m_pCartTurnSFX);
				}
			} 
			else if (m_fAcceRotation > 2.0f) 
			{
				if (m_ePassedState == PASSED_STATE.NOT_PASSED) {
					if (ChallengeManager.GetMetersTravelled() < 250) {
						m_fSpeed += 10.0f;
					} else {
						m_fSpeed += 25.0f;
					}
					m_ePassedState = PASSED_STATE.PASSED_LEFT;
				}
				if (m_UIObject.IsSFXEnabled()) {
					GetComponent<AudioSource>().PlayOneShot(m_pCartTurnSFX);
				}
			} 
			else
			{
				// player hasn't turned at the switch
				if (m_ePassedState == PASSED_STATE.NOT_PASSED && !IsCartInvinsible())
				{
					// With no lean the cart crashes at a point 2 units behind it. While invincible
					// it is sent down the right branch instead, with a 5-unit speed gain.
					PlayerCrashed("Missed Switch", new Vector3(transform.position.x, transform.position.y, transform.position.z - 2.0f));
				}
				else
				{ 
					if (IsCartInvinsible ())
					{
                        if (m_ePassedState == PASSED_STATE.NOT_PASSED)
                        {
                            m_fSpeed += 5.0f;
                            m_ePassedState = PASSED_STATE.PASSED_RIGHT;
                        }
					}
				}
			}
		}
		
		// An early-return guard: nothing advances when the section list is empty or the current
		// section has been destroyed.
		if (m_lInstantiatedSections.Count > 0 && m_pCurrentSection)
		{
			TrackSwitch 	pSwitch = m_pCurrentSection.GetComponent<TrackSwitch>();
			TrackStraight 	pStraight = m_pCurrentSection.GetComponent<TrackStraight>();
			TrackRailLeft 	pLeftRail = m_pCurrentSection.GetComponent<TrackRailLeft>();

			if (pSwitch)
			{
				// At the switch's decision waypoint, the chosen branch shifts the next spawn x by
				// -140 for left or +130 for right, so the section spawned now lines up with the
				// branch the cart takes.
				if (m_pSlerpToTarget == pSwitch.m_pSwitchTarget) 
				{
					if (m_ePassedState == PASSED_STATE.PASSED_LEFT) 
					{
						m_vNextPrefabPos.x -= 140.0f;
						m_pSlerpToTarget = pSwitch.m_pSwitchTargetLeft;
					} 
					else
					{
						m_vNextPrefabPos.x += 130.0f;
						m_pSlerpToTarget = pSwitch.m_pSwitchTargetRight;
					}
					m_iCurrentSectionIndex++;
					CreateNextTrackSection();
				} 
				else if (m_pSlerpToTarget == pSwitch.m_pSwitchTargetLeft) 
				{
					// The left branch has three intermediate waypoints and the right branch has
					// four. Each arrival steps one further along the branch.
					m_pSlerpToTarget = pSwitch.m_pSwitchTargetLeft02;
				} 
				else if (m_pSlerpToTarget == pSwitch.m_pSwitchTargetLeft02) 
				{
					m_pSlerpToTarget = pSwitch.m_pSwitchTargetLeft03;
				} 
				else if (m_pSlerpToTarget == pSwitch.m_pSwitchTargetLeft03) 
				{
					m_pSlerpToTarget = pSwitch.m_pSwitchTargetLeftEnd;
				} 
				else if (m_pSlerpToTarget == pSwitch.m_pSwitchTargetRight) 
				{
					m_pSlerpToTarget = pSwitch.m_pSwitchTargetRight02;
				} 
				else if (m_pSlerpToTarget == pSwitch.m_pSwitchTargetRight02) 
				{
					m_pSlerpToTarget = pSwitch.m_pSwitchTargetRight03;
				} 
				else if (m_pSlerpToTarget == pSwitch.m_pSwitchTargetRight03)
				{
					m_pSlerpToTarget = pSwitch.m_pSwitchTargetRight04;
				} 
				else if (m_pSlerpToTarget == pSwitch.m_pSwitchTargetRight04) 
				{
					m_pSlerpToTarget = pSwitch.m_pSwitchTargetRightEnd;
				} 
				else if (m_pSlerpToTarget == pSwitch.m_pSwitchTargetLeftEnd || m_pSlerpToTarget == pSwitch.m_pSwitchTargetRightEnd) 
				{
					// At a branch end, the section after the switch, spawned at the decision,
					// becomes current. Straight and rail sections advance the index and spawn the
					// next one, while a switch waits for its own decision.
					GameObject 		pNextSection 	= m_lInstantiatedSections[m_iCurrentSectionIndex + 1];
					pSwitch 		= pNextSection.GetComponent<TrackSwitch>();
					pStraight 		= pNextSection.GetComponent<TrackStraight>();
					pLeftRail 		= pNextSection.GetComponent<TrackRailLeft>();

					// if we get through the track, we want the the transforms in all trackversions as to not leave a gap
					if (pSwitch) 
					{
						// A switch here does not advance the index or spawn, because the section
						// after it depends on the branch chosen later.
						m_pSlerpToTarget = pSwitch.m_pSwitchTarget;
						SetCurrentSection (pNextSection);	
					} 
					else if (pStraight) 
					{
						m_pSlerpToTarget = pStraight.m_pEndTarget;
						SetCurrentSection (pNextSection);	
						m_iCurrentSectionIndex ++;
						CreateNextTrackSection();
					} 
					else if (pLeftRail) 
					{
						m_pSlerpToTarget = pLeftRail.m_pEndTarget;
						SetCurrentSection (pNextSection);			
						m_iCurrentSectionIndex ++;
						CreateNextTrackSection();
					}
				}
			}
			else if (pStraight) 
			{
				// Leaving a straight uses the same rules: the already-spawned next section becomes
				// current, and a new section is spawned unless the next one is a switch.
				GameObject 		pNextSection 	= m_lInstantiatedSections[m_iCurrentSectionIndex + 1];
				TrackSwitch 	pNSwitch 		= pNextSection.GetComponent<TrackSwitch>();
				TrackStraight 	pNStraight 		= pNextSection.GetComponent<TrackStraight>();
				TrackRailLeft 	pNLeftRail 		= pNextSection.GetComponent<TrackRailLeft>();

				if (pNSwitch) 
				{
					m_pSlerpToTarget = pNSwitch.m_pSwitchTarget;
					SetCurrentSection (pNextSection);	
				}
				else if (pNStraight) 
				{
					m_pSlerpToTarget = pNStraight.m_pEndTarget;
					SetCurrentSection (pNextSection);	
					m_iCurrentSectionIndex ++;
					CreateNextTrackSection();
				}
				else if (pNLeftRail) 
				{
					m_pSlerpToTarget = pNLeftRail.m_pEndTarget;
					SetCurrentSection (pNextSection);	
					m_iCurrentSectionIndex ++;
					CreateNextTrackSection();
				}
			} 
			else if (pLeftRail) 
			{

				// Rail sections advance exactly like straights, because both expose a single end
				// target.
				GameObject 		pNextSection 	= m_lInstantiatedSections[m_iCurrentSectionIndex + 1];
				TrackSwitch 	pNSwitch 		= pNextSection.GetComponent<TrackSwitch>();
				TrackStraight 	pNStraight 		= pNextSection.GetComponent<TrackStraight>();
				TrackRailLeft 	pNLeftRail 		= pNextSection.GetComponent<TrackRailLeft>();

				if (pNSwitch) 
				{
					m_pSlerpToTarget = pNSwitch.m_pSwitchTarget;
					SetCurrentSection (pNextSection);	
				}
				else if (pNStraight) 
				{
					m_pSlerpToTarget = pNStraight.m_pEndTarget;
					SetCurrentSection (pNextSection);	
					m_iCurrentSectionIndex ++;
					CreateNextTrackSection();
				}
				else if (pNLeftRail) 
				{
					m_pSlerpToTarget = pNLeftRail.m_pEndTarget;
					SetCurrentSection (pNextSection);	
					m_iCurrentSectionIndex ++;
					CreateNextTrackSection();
				}
			}
		}
	}
	
	/// <summary>
	/// Delays destruction by one step: the section just left stays alive behind the cart, and the
	/// one before it is destroyed.
	/// </summary>
	private void SetCurrentSection(GameObject p_pNextSection)
	{
		if (m_pNextSectionDestroyed) 
		{
			Destroy(m_pNextSectionDestroyed);
		}
		// The outgoing section is held for destruction on the next call.
		m_pNextSectionDestroyed = m_pCurrentSection;
		m_pCurrentSection = p_pNextSection;
	}

    /// <summary>
    /// Spawns exactly one section at m_vNextPrefabPos and moves the position forward by that
    /// section's length. Tutorial steps are built while the tutorial index is set; otherwise the
    /// distance rules choose a switch, a zombie-wave section or a random section.
    /// </summary>
    private void CreateNextTrackSection()
    {
        #region tutorial track inits
        // Obstacles and coins are placed at x - 230, which is the track centre of a section
        // spawned at m_vNextPrefabPos. The side lanes sit at -185 and -275, and side coins at -195
        // and -275.
        if (m_iCurrentTutorialStateIndex != -1)
        {
            // prefab seleciton logic
            switch (m_arrTutorialTrackStates[m_iCurrentTutorialStateIndex])
            {
                // rock
                case TutorialTrackState.eROCK:
                    // Places a saw 300 units before the section's z origin, on the centre line.
                    GameObject straightSection                  = (GameObject)Instantiate(m_pStraightPrefabSet[0], m_vNextPrefabPos, Quaternion.identity);
                    m_lInstantiatedSections.Add(straightSection);
                    Instantiate(m_pSawObstaclePrefab, new Vector3(m_vNextPrefabPos.x - 230, -20, m_vNextPrefabPos.z - 300.0f), Quaternion.identity);
                    m_vNextPrefabPos.z                          += m_fStraightSectionLength;
                    break;

                // axe
                case TutorialTrackState.eAXE:
                    // Axes hang at height 120 and are also recorded in m_lSpawnedAxes.
                    GameObject straightSection2                 = (GameObject)Instantiate(m_pStraightPrefabSet[0], m_vNextPrefabPos, Quaternion.identity);
                    m_lInstantiatedSections.Add(straightSection2);
                    m_lSpawnedAxes.Add(Instantiate(m_pAxeObstaclePrefab, new Vector3(m_vNextPrefabPos.x - 230, 120, m_vNextPrefabPos.z - 300.0f), Quaternion.identity));
                    m_vNextPrefabPos.z                          += m_fStraightSectionLength;
                    break;

                // At index 8 a pickup from PowerupObjectList slot 1 is dropped about 2000 units
                // back, after z has already advanced. At index 11 the weapon lesson starts with a
                // message, a wider camera and one free machete.
                case TutorialTrackState.eSTRAIGHT:
                    GameObject straight                         = (GameObject)Instantiate(m_pStraightPrefabSet[0], m_vNextPrefabPos, Quaternion.identity);
                    m_lInstantiatedSections.Add(straight);
                    m_vNextPrefabPos.z                          += m_fStraightSectionLength;

                    if (m_iCurrentTutorialStateIndex == 8)
                    {
                        m_pCurrentSpawnedPowerup                = (GameObject)Instantiate(PowerupObjectList[1], new Vector3(m_vNextPrefabPos.x - 230, 20, m_vNextPrefabPos.z - 2000), PowerupObjectList[1].transform.localRotation);
                        m_pCurrentSpawnedPowerup                = (GameObject)Instantiate(PowerupObjectList[1], new Vector3(m_vNextPrefabPos.x - 230, 70, m_vNextPrefabPos.z - 2000), PowerupObjectList[1].transform.localRotation);
					}
					else if (m_iCurrentTutorialStateIndex == 11)
                    {
                        m_UIObject.DisplayAlertMessage("Use Weapons On Zombies!");
                        Camera.main.GetComponent<FellowCamera>().IncreaseOffset(2.25f, 0.5f);
                        m_UIObject.ShowZombieUI();
						m_UIObject.IncreasePowerupCount (POWERUP_TYPES.eMACHETE, 1);
                    }
                    break;

                case TutorialTrackState.eTILTLEFT:
                    GameObject straightLeftRails                = (GameObject)Instantiate(m_pStraightLeftRailPrefab, m_vNextPrefabPos, Quaternion.identity);
                    m_lInstantiatedSections.Add(straightLeftRails);
                    m_vNextPrefabPos.z                          += m_fStraightSectionLength;
                    break;

                case TutorialTrackState.eTILTRIGHT:
                    GameObject straightRightRails               = (GameObject)Instantiate(m_pStraightRightRailPrefab, m_vNextPrefabPos, Quaternion.identity);
                    m_lInstantiatedSections.Add(straightRightRails);
                    m_vNextPrefabPos.z                          += m_fStraightSectionLength;
                    break;

                case TutorialTrackState.eACTIVATE_POWERUP:
                    GameObject straightSection4                 = (GameObject)Instantiate(m_pStraightPrefabSet[0], m_vNextPrefabPos, Quaternion.identity);
                    m_lInstantiatedSections.Add(straightSection4);

                    if (m_eCurrentPowerup == POWERUP_TYPES.eNONE) 
                    {
                        if (m_iCoinBurstCount < 1)
                        {
                            m_iCoinBurstCount++;
							Instantiate (m_pCoin5MiddlePrefab, new Vector3(m_vNextPrefabPos.x - 230, 10, m_vNextPrefabPos.z - 1000.0f), Quaternion.identity);
							Instantiate (m_pCoin5MiddlePrefab, new Vector3(m_vNextPrefabPos.x - 230, 10, m_vNextPrefabPos.z - 750.0f), Quaternion.identity);	
							Instantiate (m_pCoin5MiddlePrefab, new Vector3(m_vNextPrefabPos.x - 230, 10, m_vNextPrefabPos.z - 500.0f), Quaternion.identity);	
							Instantiate (m_pCoin5MiddlePrefab, new Vector3(m_vNextPrefabPos.x - 230, 10, m_vNextPrefabPos.z - 250.0f), Quaternion.identity);	
				        }
                        else
                        {
                            m_iCurrentTutorialStateIndex++;
                            m_vNextPrefabPos.z      += m_fStraightSectionLength;
                            return;
                        }
                    }
            
                    m_vNextPrefabPos.z                          += m_fStraightSectionLength;
                    break;

                // The weapon lesson puts two walking zombies 400 units apart in one randomly
                // chosen side lane. The index is not advanced here; Update ends the tutorial when
                // the machete expires.
                case TutorialTrackState.eACTIVATE_WEAPON:
                    GameObject straightSection5                 = (GameObject)Instantiate(m_pStraightPrefabSet[3], m_vNextPrefabPos, Quaternion.identity);
                    m_lInstantiatedSections.Add(straightSection5);

                    m_pCurrentZombieType                        = (GameObject)Resources.Load("zombie_walk");
                    float fZombieHorOffset                      = 0;
                    List<float> arrWalkZombieStraightWaveOffset = new List<float>();
                    arrWalkZombieStraightWaveOffset.Add(185);
                    arrWalkZombieStraightWaveOffset.Add(275);
                    fZombieHorOffset                            = arrWalkZombieStraightWaveOffset[Random.Range(0, arrWalkZombieStraightWaveOffset.Count)];

                    for (int i = 0; i < 2; i++)
                    {
                        Instantiate(m_pCurrentZombieType, new Vector3(m_vNextPrefabPos.x - fZombieHorOffset, -24, m_vNextPrefabPos.z - 750.0f + (400.0f * i)), m_pCurrentZombieType.transform.rotation);
                    }

                    m_vNextPrefabPos.z                          += m_fStraightSectionLength;
                    break;
            }

            // only move the track tutorial forward if we don't need user input
            if (m_arrTutorialTrackStates[m_iCurrentTutorialStateIndex] != TutorialTrackState.eACTIVATE_POWERUP && m_arrTutorialTrackStates[m_iCurrentTutorialStateIndex] != TutorialTrackState.eACTIVATE_WEAPON)
            {
                // Steps that wait for the player (powerup and weapon) are excluded, so they repeat
                // until their own conditions move them on.
                m_iCurrentTutorialStateIndex++;
            }
        }
        #endregion
        else
        {
            #region handle switch trigger
            // A switch comes first once this run's meters reach the threshold. Either switch
            // prefab is picked with equal odds, it occupies 2570 units of z, and the threshold
            // grows by half, truncated: 75, 112, 168, 252.
            if (ChallengeManager.GetMetersTravelledThisRun() >= m_iMetersToSwitch)
            {
                GameObject      switchTrackSection;

                if (Random.Range(0.0f, 1.0f) > 0.5f)
                {
                    switchTrackSection  = (GameObject)Instantiate(m_pStraight10SwitchPrefab, m_vNextPrefabPos, Quaternion.identity);
                }
                else
                {
                    switchTrackSection  = (GameObject)Instantiate(m_pSwitchCollapsingPrefab, m_vNextPrefabPos, Quaternion.identity);
                }
                m_vNextPrefabPos.z                  += m_fStraightSectionLengthMinor * 2 + 810.0f;
                m_lInstantiatedSections.Add(switchTrackSection);
                m_iMetersToSwitch                   = (int)((float)m_iMetersToSwitch * 1.5f);
                m_bAxeSpawnedLastTrack              = false;
            }
            #endregion
            #region zombie track spawning logic
            else if (m_bSpawnZombieTracks || ChallengeManager.GetMetersTravelledThisRun() >= m_iMetersToZombieSpawn)
            {

                // only if we are first starting are we doing this
                if (!m_bSpawnZombieTracks && ChallengeManager.GetMetersTravelledThisRun() >= m_iMetersToZombieSpawn)
                {
                    // The first wave section switches wave mode on, widens the camera and sets how
                    // many sections the wave lasts.
                    m_bSpawnZombieTracks        	= true;
                    Camera.main.GetComponent<FellowCamera>().IncreaseOffset(2.25f, 0.5f);
                    m_iZombiesSpawnedThisWave   	= 0;

                    // Wave 1 gets a count of 3. If machetes are owned and no uzi is, one is
                    // consumed and activated automatically.
                    if (m_iCurrentZombieWave == 1) {
                        m_iZombieTrackSpawnCount = 3;
						if (m_UIObject.GetPowerupCount (POWERUP_TYPES.eMACHETE) > 0 && m_UIObject.GetPowerupCount(POWERUP_TYPES.eUZI_AMMO) == 0) {
							ActivateMachetes ();
							SS_PowerupManager.Instance ().GetPowerup ((int)PowerupTypes.MACHETE).UseConsumable ();
						}
					} else {
                        // Later waves last the counter value plus one. For example, a counter of 4
                        // gives 5.
                        m_iZombieTrackSpawnCount = (m_iCurrentZombieWave + 1);
                    }
                    // Zombies are placed on every wave section except the last, 8 each. A count of
                    // 3 builds four sections, three with zombies (after decrements to 2, 1 and
                    // 0... the decrements give 2, 1, 0 and -1, and only 2 and 1 get zombies), so
                    // the wave expects 8 × 2 = 16.
                    m_iZombiesSpawnedThisWave = 8 * (m_iZombieTrackSpawnCount - 1);

                    m_iCurrentZombieWave++;
                    m_iWaveZombieKillCount      	= 0;

                    m_UIObject.ShowZombieUI();

					// A one-time gift of one uzi and one machete, persisted so it is not repeated
					// on later runs.
					if (!m_bFirstZombieSaw) {
						m_UIObject.IncreasePowerupCount(POWERUP_TYPES.eUZI_AMMO, 1);
						m_UIObject.IncreasePowerupCount(POWERUP_TYPES.eMACHETE, 1);
						PlayerPrefs.SetInt ("first_zombie_saw", 1);
						m_bFirstZombieSaw = true;
					}
                }

                // Every wave section is a random straight with flickering lights, which marks the
                // wave visually.
                GameObject      normalTrackSection      = (GameObject)Instantiate(m_pStraightPrefabSet[Random.Range(0, m_pStraightPrefabSet.Count)], m_vNextPrefabPos, Quaternion.identity);
                normalTrackSection.GetComponent<TrackStraight>().FlickerLights(true);
                m_lInstantiatedSections.Add(normalTrackSection);
                // The count is decremented before the checks below, so a section built when the
                // count reaches zero gets no zombies, and one built when it reaches -1 ends the
                // wave.
                m_iZombieTrackSpawnCount--;

                // done spawning
                if (m_iZombieTrackSpawnCount < 0)
                {
                    m_bSpawnZombieTracks        = 	false;
                    // The next wave starts 150 + 5 × counter − 1 meters later. For a counter of 3
                    // that is 164.
                    m_iMetersToZombieSpawn      = 	ChallengeManager.GetMetersTravelledThisRun() + (150 + (5 * m_iCurrentZombieWave - 1));
                    Camera.main.GetComponent<FellowCamera>().DecreaseOffset();
                }
                else
                {
                    // spawn zombies
                    if (m_iZombieTrackSpawnCount > 0)
                    {
                        // From counter 4 on, about one section in ten gets a roof zombie, tracked
                        // with the axes. Of the rest, about one in twenty gets a saw.
                        if (m_iCurrentZombieWave > 3 && Random.Range(0.0f, 1.0f) > 0.9f)
                        {
                            m_lSpawnedAxes.Add(Instantiate(m_pRoofZombiePrefab, new Vector3(m_vNextPrefabPos.x - 230, 120, m_vNextPrefabPos.z - 300.0f), Quaternion.identity));
                        }
                        else if (m_iCurrentZombieWave > 3 && Random.Range(0.0f, 1.0f) > 0.95f)
                        {
                            Instantiate(m_pSawObstaclePrefab, new Vector3(m_vNextPrefabPos.x - 230, -20, m_vNextPrefabPos.z - 300.0f), Quaternion.identity);
                        }

                        // zombie spawning vars
                        float   fZombieHorOffset                    = 0;
                        List<float>   arrWalkZombieStraightWaveOffset  = new List<float>();
                        bool    bSameWave                           = false;

						arrWalkZombieStraightWaveOffset.Add(185);
						arrWalkZombieStraightWaveOffset.Add(230);
						arrWalkZombieStraightWaveOffset.Add(275);

                        // When true (40% of the time, and always on counter 2), each zombie draws
                        // its own lane. Otherwise all eight share one lane. The zombie type,
                        // running or walking, is a coin flip per section.
                        if(Random.Range(0.0f, 1.0f) > 0.6f || m_iCurrentZombieWave == 2)
                        {
                            bSameWave 	= true;
                        }

						if (Random.Range (0.0f, 1.0f) > 0.5f) {
							m_pCurrentZombieType = (GameObject)Resources.Load ("zombie");
						} 
						else 
						{
                            m_pCurrentZombieType    = (GameObject) Resources.Load("zombie_walk");
                        }

                        if (!bSameWave)
                        {
                            fZombieHorOffset            = arrWalkZombieStraightWaveOffset[Random.Range(0, arrWalkZombieStraightWaveOffset.Count)];
                        }

                        #region Straight (Walk) Regular Obstacle Track Spawning
                        // Eight zombies are spaced 400 units apart, starting 750 units before the
                        // section origin.
                        for (int i = 0; i < 8; i++)
						{
							if (bSameWave) 
							{
                                fZombieHorOffset 	= arrWalkZombieStraightWaveOffset [Random.Range (0, arrWalkZombieStraightWaveOffset.Count)];
							} 

							GameObject pZombieWorld = (GameObject)Instantiate(m_pCurrentZombieType, new Vector3(m_vNextPrefabPos.x - fZombieHorOffset, -24, m_vNextPrefabPos.z - 750.0f + (400.0f * i)), m_pCurrentZombieType.transform.rotation);

                            // Lane offset 230 is the track centre, so those zombies are put on the
                            // track. Side-lane zombies can be fire zombies: 25% of the time once
                            // the counter exceeds 6, and 50% once it exceeds 12.
                            if (fZombieHorOffset == 230)
                            {
                                pZombieWorld.GetComponent<ZombieController>().SetZombieOnTrack();
                            }
                            else
                            {
                                bool bFireZombie = false;

                                if (m_iCurrentZombieWave > 12)
                                {
                                    bFireZombie = (Random.Range(0.0f, 1.0f) > 0.5f) ? true : false;
                                }
                                else if (m_iCurrentZombieWave > 6)
                                {
                                    bFireZombie = (Random.Range(0.0f, 1.0f) > 0.75f) ? true : false;
                                }

                                if (bFireZombie)
                                {
                                    pZombieWorld.GetComponent<ZombieController>().SetFireZombie();
                                }
                            }           
						}
                        #endregion
                    }
                }

                // Every wave section advances z by one standard length.
                m_vNextPrefabPos.z                          += m_fStraightSectionLength;
                m_bAxeSpawnedLastTrack                      = false;
            }
            #endregion
            #region default track spawning
            else
            {
                // hide the zombieui
                m_UIObject.HideZombieUI();

                // One roll decides the section: 3% a pickup section; otherwise half the time, or
                // whenever an axe was just spawned, a coins-and-obstacle section; otherwise coins
                // plus a special or bridge section.
                float zRandomPowerupChance = Random.Range(0.0f, 1.0f);
                if (zRandomPowerupChance >= 0.97f)
                {
                    GameObject normalTrackSectionPowerup = (GameObject)Instantiate(m_pStraightPrefabSet[Random.Range(0, m_pStraightPrefabSet.Count)], m_vNextPrefabPos, Quaternion.identity);
                    m_lInstantiatedSections.Add(normalTrackSectionPowerup);

					// The pickup and its drop offset are drawn independently from two inspector
					// lists. The offset is subtracted from the spawn x and z, with an extra 300
					// units back.
					int 			randomChosen 			= UnityEngine.Random.Range(0, PowerupObjectList.Count);
					int 			randomPowerupOffset 	= UnityEngine.Random.Range(0, PowerupDropPosOffsetList.Count);
					Vector3 		powerupVector			= new Vector3(m_vNextPrefabPos.x - PowerupDropPosOffsetList[randomPowerupOffset].x, PowerupDropPosOffsetList[randomPowerupOffset].y, m_vNextPrefabPos.z - PowerupDropPosOffsetList[randomPowerupOffset].z - 300.0f);
					m_pCurrentSpawnedPowerup = (GameObject)Instantiate(PowerupObjectList[randomChosen], powerupVector, PowerupObjectList[randomChosen].transform.localRotation);

                    m_vNextPrefabPos.z += m_fStraightSectionLength;
                    m_bAxeSpawnedLastTrack = false;
                }
                // coins and an obstacle
                else if (zRandomPowerupChance >= 0.5f || m_bAxeSpawnedLastTrack)
                {
                    // Cleared first, so at most one forced repeat follows an axe.
                    m_bAxeSpawnedLastTrack = false;
                    GameObject normalTrackSection = (GameObject)Instantiate(m_pStraightPrefabSet[Random.Range(0, m_pStraightPrefabSet.Count)], m_vNextPrefabPos, Quaternion.identity);
                    m_lInstantiatedSections.Add(normalTrackSection);

                    // instantiate a coin set
                    int rndm = Random.Range(0, 3);
                    // One coin set goes at a random z within 1000 units of the section origin: a
                    // centre line or a jump arc, a left-lane set, or a right-lane set.
                    switch (rndm)
                    {
                        case 0: 
                            if (Random.Range(0.0f, 1.0f) > 0.5f)
                            {
					            Instantiate (m_pCoin5MiddlePrefab, new Vector3 (m_vNextPrefabPos.x - 230, 10, m_vNextPrefabPos.z + Random.Range (-1000,1000)), Quaternion.identity);
                            }
                            else
                            {
					            Instantiate (m_pCoin5JumpPrefab, new Vector3 (m_vNextPrefabPos.x - 230, 10, m_vNextPrefabPos.z + Random.Range (-1000,1000)), Quaternion.identity);	
                            }
                            break;

                        case 1: Instantiate(m_pCoin5LeftPrefab, new Vector3(m_vNextPrefabPos.x - 275, 30, m_vNextPrefabPos.z + Random.Range(-1000, 1000)), Quaternion.identity); 
                            break;

                        case 2: Instantiate(m_pCoin5RightPrefab, new Vector3(m_vNextPrefabPos.x - 195, 30, m_vNextPrefabPos.z + Random.Range(-1000, 1000)), Quaternion.identity); 
                            break;

                        default:
                            break;
                    }

                    // add obstacle
					if (UnityEngine.Random.Range (0.0f, 1.0f) > 0.75f) {
						// 25% of these sections get a rock. The rest are split evenly between an
						// axe and a saw, and an axe forces the next random section back into this
						// branch.
						Instantiate(m_pRockObstaclePrefab, new Vector3(m_vNextPrefabPos.x - 230, -10, m_vNextPrefabPos.z - 300.0f), Quaternion.identity);
					} 
					else 
					{
						switch (Random.Range (0, 2)) {
						case 0:
							m_lSpawnedAxes.Add (Instantiate (m_pAxeObstaclePrefab, new Vector3 (m_vNextPrefabPos.x - 230, 120, m_vNextPrefabPos.z - 300.0f), Quaternion.identity));
							m_bAxeSpawnedLastTrack = true;
							break;

						case 1:
							Instantiate (m_pSawObstaclePrefab, new Vector3 (m_vNextPrefabPos.x - 230, -20, m_vNextPrefabPos.z - 300.0f), Quaternion.identity);
							break;
						}
					}

                    m_vNextPrefabPos.z += m_fStraightSectionLength;
                }
                else
                {
                    // The coin set is placed before the section is chosen. Both use the same
                    // m_vNextPrefabPos, so the coins land on whichever section follows.
                    int selection = Random.Range(0, 3);
                    switch (selection)
                    {
                        case 0:
                            if (Random.Range(0.0f, 1.0f) > 0.5f)
                            {
					            Instantiate (m_pCoin5MiddlePrefab, new Vector3 (m_vNextPrefabPos.x - 230, 10, m_vNextPrefabPos.z + Random.Range (-1000,1000)), Quaternion.identity);
                            }
                            else
                            {
					            Instantiate (m_pCoin5JumpPrefab, new Vector3 (m_vNextPrefabPos.x - 230, 10, m_vNextPrefabPos.z + Random.Range (-1000,1000)), Quaternion.identity);	
                            }
                            break;

                        case 1: Instantiate (m_pCoin5LeftPrefab, new Vector3(m_vNextPrefabPos.x - 275, 30, m_vNextPrefabPos.z + Random.Range (-1000,1000)), Quaternion.identity); 
                            break;

                        case 2: Instantiate (m_pCoin5RightPrefab, new Vector3(m_vNextPrefabPos.x - 195, 30, m_vNextPrefabPos.z + Random.Range (-1000,1000)), Quaternion.identity); 
                            break;
                        default:
                            break;
                    }

                    // Half the time a special section is chosen, each type with equal odds: left
                    // rails, right rails, a boulder section or a fire section. Otherwise a random
                    // bridge from BridgePrefabList is used.
                    if (Random.Range(0.0f, 1.0f) > 0.5f)
                    {
						int randomChoice = Random.Range (0, 4);
						if (randomChoice == 0) {
							GameObject leftRails = (GameObject)Instantiate (m_pStraightLeftRailPrefab, m_vNextPrefabPos, Quaternion.identity);
							m_lInstantiatedSections.Add (leftRails);
						} else if (randomChoice == 1) {
							GameObject rightRails = (GameObject)Instantiate (m_pStraightRightRailPrefab, m_vNextPrefabPos, Quaternion.identity);
							m_lInstantiatedSections.Add (rightRails);
						} else if (randomChoice == 2) {
							GameObject straight10Boulder = (GameObject)Instantiate (m_pStraight10Boulder, m_vNextPrefabPos, Quaternion.identity);
							m_lInstantiatedSections.Add (straight10Boulder);
						} else {
							GameObject straight10Fire = (GameObject)Instantiate (m_pStraight10Fire, m_vNextPrefabPos, Quaternion.identity);
							m_lInstantiatedSections.Add (straight10Fire);
						}

						m_vNextPrefabPos.z += m_fStraightSectionLength;
                    } 
                    else
                    {
						GameObject bridgeSection = (GameObject)Instantiate(BridgePrefabList[Random.Range(0, BridgePrefabList.Count)], m_vNextPrefabPos, Quaternion.identity);
                        m_lInstantiatedSections.Add(bridgeSection);
                        m_vNextPrefabPos.z += m_fStraightSectionLength;
                    }
                }
            }
            #endregion
        } // endif is tutorial or not
    }

	/// <summary>
	/// On mobile only: crashes the cart on a broken track with the wrong tilt, converts device tilt
	/// into lean, and drives the reach or swing animations from it.
	/// </summary>
	private void CheckAccelorometer()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
		{
			// A left-broken track needs a right tilt of at least 0.2 on the x axis, and a
			// right-broken track needs a left tilt of at least 0.2. The check repeats every frame
			// while the trigger state holds.
			if (m_eCurrentTriggerState == TriggerStates.BROKEN_LEFT && Input.acceleration.x < 0.2f  && !IsCartInvinsible()) 
			{
				PlayerCrashed("Broken Track Left", transform.position);
			} 
			else if (m_eCurrentTriggerState == TriggerStates.BROKEN_RIGHT && Input.acceleration.x > -0.2f && !IsCartInvinsible())
			{
				PlayerCrashed("Broken Track Right", transform.position);
			}
			
			// The lean is tilt times -60, with a 5-degree dead zone and no clamp. For example, x =
			// 0.05 gives -3, which becomes 0, while x = 0.7 gives -42.
			m_fAcceRotation = Input.acceleration.x * (-m_fTiltMax * 2.0f); 
			if (m_fAcceRotation < 0.0f  && m_fAcceRotation > -5.0f) {
				m_fAcceRotation = 0.0f;
			} else if (m_fAcceRotation > 0.0f  && m_fAcceRotation < 5.0f) {
				m_fAcceRotation = 0.0f;
			}

			// has the player performed an action for the cart
			if (m_eCurrentCartState != CartStates.JUMPING && m_eCurrentCartState != CartStates.DUCKING && m_eCurrentCartState != CartStates.SHOOTING) 
			{
				// A lean changes the animation once 0.25 seconds have passed since the last
				// change. The timer keeps running while leaning in the same direction.
				if (m_fAcceRotation != 0.0f) 
				{
					if (m_fIdleTimer > 0.25f) 
					{
						// During a zombie wave or while the machete is active, a swing plays
						// instead of a reach, and OnSwingAnimationFinished restores the pose 1
						// second later.
						if (m_fAcceRotation < 0.0f && m_eCurrentAnimState != CharacterAnimStates.REACH_RIGHT) 
						{
							m_eCurrentAnimState = CharacterAnimStates.REACH_RIGHT;
							if (m_bSpawnZombieTracks || m_eCurrentPowerup == POWERUP_TYPES.eMACHETE) 
							{
								m_pPlayerCharacter.GetComponent<Animation>().Play("swing_right");
								GetComponent<AudioSource>().PlayOneShot(m_pSwingMacheteSFX);
								Invoke("OnSwingAnimationFinished", 1.0f);
							} 
							else 
							{
								m_pPlayerCharacter.GetComponent<Animation>().Play("reach_right");
							}
						} 
						else if (m_fAcceRotation > 0.0f && m_eCurrentAnimState != CharacterAnimStates.REACH_LEFT) 
						{
							m_eCurrentAnimState = CharacterAnimStates.REACH_LEFT;
							if (m_bSpawnZombieTracks || m_eCurrentPowerup == POWERUP_TYPES.eMACHETE) 
							{
								m_pPlayerCharacter.GetComponent<Animation>().Play("swing_left");
								GetComponent<AudioSource>().PlayOneShot(m_pSwingMacheteSFX);
								Invoke("OnSwingAnimationFinished", 1.0f);
							} 
							else 
							{
								m_pPlayerCharacter.GetComponent<Animation>().Play("reach_left");
							}
						}
						m_fIdleTimer = 0.0f;
					} 
					else 
					{
						m_fIdleTimer += Time.deltaTime;
					}
				} 
				else 
				{
					// Returning to zero lean plays the matching return animation and marks the
					// character idle.
					m_fIdleTimer += Time.deltaTime;
					
					if (m_eCurrentAnimState == CharacterAnimStates.REACH_RIGHT) 
					{
						m_pPlayerCharacter.GetComponent<Animation>().Play("reach_right_return");
						m_eCurrentAnimState = CharacterAnimStates.IDLE;
					} 
					else if (m_eCurrentAnimState == CharacterAnimStates.REACH_LEFT) 
					{
						m_pPlayerCharacter.GetComponent<Animation>().Play("reach_left_return");
						m_eCurrentAnimState = CharacterAnimStates.IDLE;
					}
				}
			} 
		}
	}

	/// <summary>
	/// Turns touch or mouse presses into double taps and swipes. On desktop it also maps the arrow
	/// keys to jump, duck and a lean that decays when released.
	/// </summary>
	private void DetectInput()
    {
		#region handle touch input android or apple
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
        {
            // Only single-finger touches are read. Any other count resets the anchor, ending the
            // current press.
            if (Input.touchCount == 1)		// only a single finger swipes or taps
            {
                if (m_vFirstTouchPosition.x == -1 && m_vFirstTouchPosition.y == -1)
                {
                    // The press start becomes the swipe anchor, and its time is compared with the
                    // previous press start to detect a double tap.
                    m_vFirstTouchPosition           = Input.GetTouch(0).position;

                    if ((Time.time - m_fDoubleTapDeltaTime) < 0.2f)
                    {
                        // only if there are zombies
                        m_fDoubleTapDeltaTime       = Time.time;

                        // A double tap spends a full zombie meter. If no living zombies exist, the
                        // meter stays full, and the zombie UI is hidden with a wait message.
                        if ((float)GetMeterZombieKillCount() / (float)GetMeterZombieGoal() >= 1.0f)
                        {
                            if (ActivateZombiePowerup())
                            {
                                m_iMeterZombie      = 0;
                            }
                            else
                            {
                                m_UIObject.HideZombieUI();
                                m_UIObject.DisplayAlertMessage("Wait for more zombies");
                            }
                        }
                    }
                    else
                    {
                        m_fDoubleTapDeltaTime       = Time.time;
                    }

                }
                else
                {
                    Vector2 vCurrentPos             = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
                    Vector2 vDiff                   = m_vFirstTouchPosition - vCurrentPos;

                    UpdateInput(vDiff, vCurrentPos);
                }
            }
            else
            {
                m_vFirstTouchPosition.x             = m_vFirstTouchPosition.y = -1.0f;
            }
        }
        #endregion

		// handle input on mouse
		else
        {
			// handle swiping of mouse input
			if (Input.GetMouseButton(0))
			{
                // Mouse input follows the same anchor and double-tap rules, with the left button
                // held standing in for the touch.
                if (m_vFirstTouchPosition.x == -1 && m_vFirstTouchPosition.y == -1)
				{
					m_vFirstTouchPosition = Input.mousePosition;

					if ((Time.time - m_fDoubleTapDeltaTime) < 0.2f)
					{
                        m_fDoubleTapDeltaTime                   = Time.time;

                        if ((float)GetMeterZombieKillCount() / (float)GetMeterZombieGoal() >= 1.0f)
                        {
                            if (ActivateZombiePowerup())
                            {
                                m_iMeterZombie                  = 0;
                            }
                            else
                            {
                                m_UIObject.HideZombieUI();
                                m_UIObject.DisplayAlertMessage("Wait for more zombies");
                            }
                        }
					}
					else
                    {
                        m_fDoubleTapDeltaTime                   = Time.time;
					}
				}
				else
				{ 
					Vector2 vCurrentPos                         = Input.mousePosition;
					Vector2 vDiff                               = m_vFirstTouchPosition - vCurrentPos;
					
					UpdateInput(vDiff, vCurrentPos);
				}
			}
			else
			{
                m_vFirstTouchPosition.x                         = m_vFirstTouchPosition.y = -1.0f;
			}
			
			// handle keyboard input
			if (Input.GetKeyDown(KeyCode.UpArrow))
			{
				// Keys call Jump and Duck directly, so the same zone and state checks apply as for
				// swipes.
				Jump();
			}
			else if (Input.GetKeyDown(KeyCode.DownArrow))
			{
				Duck ();
			}
			
			// A held arrow adds 5 degrees per frame toward that side, and the total is clamped to
			// plus or minus 30 below. With no arrow held, the lean decays by 2% per frame and
			// snaps to 0 below 1, so a lean of 30 takes about 170 frames to settle.
			if (Input.GetKey(KeyCode.RightArrow))
			{
				m_fAcceRotation -= 5.0f;
				if (m_eCurrentCartState != CartStates.JUMPING && m_eCurrentCartState != CartStates.DUCKING && m_eCurrentCartState != CartStates.SHOOTING) 
				{
					if (m_fAcceRotation < -5.0f && m_eCurrentAnimState != CharacterAnimStates.REACH_RIGHT) 
					{
						m_eCurrentAnimState = CharacterAnimStates.REACH_RIGHT;
						if (m_bSpawnZombieTracks || m_eCurrentPowerup == POWERUP_TYPES.eMACHETE) 
						{
							m_pPlayerCharacter.GetComponent<Animation>().Play("swing_right");
							GetComponent<AudioSource>().PlayOneShot(m_pSwingMacheteSFX);
							Invoke("OnSwingAnimationFinished", 1.0f);
						} 
						else 
						{
							m_pPlayerCharacter.GetComponent<Animation>().Play("reach_right");
						}
					}
				}
			}
			else if (Input.GetKey(KeyCode.LeftArrow))
			{
				m_fAcceRotation += 5.0f;
				if (m_eCurrentCartState != CartStates.JUMPING && m_eCurrentCartState != CartStates.DUCKING && m_eCurrentCartState != CartStates.SHOOTING) 
				{
					if (m_fAcceRotation > 5.0f && m_eCurrentAnimState != CharacterAnimStates.REACH_LEFT) 
					{
						m_eCurrentAnimState = CharacterAnimStates.REACH_LEFT;
						if (m_bSpawnZombieTracks || m_eCurrentPowerup == POWERUP_TYPES.eMACHETE) 
						{
							m_pPlayerCharacter.GetComponent<Animation>().Play("swing_left");
							GetComponent<AudioSource>().PlayOneShot(m_pSwingMacheteSFX);
							Invoke("OnSwingAnimationFinished", 1.0f);
						} 
						else 
						{
							m_pPlayerCharacter.GetComponent<Animation>().Play("reach_left");
						}
					}
				}
			} 
			else
			{
				m_fAcceRotation *= 0.98f;
				if (Mathf.Abs(m_fAcceRotation) < 1.0f)
				{
					m_fAcceRotation = 0.0f;
				}
			}
			
			// Releasing either arrow returns the character to idle straight away.
			if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow)) 
			{
				m_pPlayerCharacter.GetComponent<Animation>().Play("idle");
				m_eCurrentAnimState = CharacterAnimStates.IDLE;
			}
			
			if (m_fAcceRotation < -m_fTiltMax)
			{
				m_fAcceRotation = -m_fTiltMax;
			}
			else if (m_fAcceRotation > m_fTiltMax)
			{
				m_fAcceRotation = m_fTiltMax;
			}
		}
	}

	/// <summary>
	/// Runs 1 second after a swing. It restores the reach pose if the lean still points the same
	/// way, otherwise returns to idle. It does nothing while the uzi is firing, so the firing
	/// animation is not interrupted.
	/// </summary>
	private void OnSwingAnimationFinished()
	{
        if (m_eCurrentPowerup != POWERUP_TYPES.eUZI_AMMO)
        {
            if (m_fAcceRotation > 0.0f && m_eCurrentAnimState == CharacterAnimStates.REACH_LEFT)
            {
                m_pPlayerCharacter.GetComponent<Animation>().Play("reach_left");
            }
            else if (m_fAcceRotation < 0.0f && m_eCurrentAnimState == CharacterAnimStates.REACH_RIGHT)
            {
                m_pPlayerCharacter.GetComponent<Animation>().Play("reach_right");
            }
            else
            {
                m_pPlayerCharacter.GetComponent<Animation>().Play("idle");
                m_eCurrentAnimState = CharacterAnimStates.IDLE;
            }
        }
	}
	
	/// <summary>
	/// A drag longer than the threshold whose vertical part dominates is a swipe: up (negative
	/// anchor minus current in y, since screen y grows upward) jumps, and down ducks. The anchor
	/// then moves to the current point, so one long drag can register again.
	/// </summary>
	private void UpdateInput(Vector2 p_vDiff, Vector2 p_vCurrentPos)
    {
		if (p_vDiff.sqrMagnitude > (m_fThreshold * m_fThreshold))
		{
			if (Mathf.Abs(p_vDiff.y) > Mathf.Abs(p_vDiff.x))
			{
				if (p_vDiff.y < 0.0f)
				{
					Jump ();
				}
				else if (p_vDiff.y > 0.0f)
				{
					Duck ();
				}
			}
			m_vFirstTouchPosition = p_vCurrentPos;
		}
	}
	
	/// <summary>
	/// Jumping is refused while already jumping, while ducking, or inside an axe zone. It sets an
	/// upward speed of 4 and stops the looping cart audio, which landing restarts.
	/// </summary>
	private void Jump()
	{
		if (m_eCurrentCartState != CartStates.JUMPING && m_eCurrentCartState != CartStates.DUCKING && m_eCurrentTriggerState != TriggerStates.AXE)
		{
			m_eCurrentCartState = CartStates.JUMPING;
			m_pPlayerCharacter.GetComponent<Animation>().Play("start_jump");
			m_vVelocity.y = 4.0f;
			
			if (m_UIObject.IsSFXEnabled()) {
				GetComponent<AudioSource>().Stop();
			}
			
			if (m_UIObject.IsSFXEnabled()) {
				GetComponent<AudioSource>().PlayOneShot(m_pCartJumpSFX);
            }

            ChallengeManager.AddJumpThisGame();

			// An active uzi pauses firing for the air time. Landing in CalculateMovementToTarget
			// resumes it.
			if (m_eCurrentPowerup == POWERUP_TYPES.eUZI_AMMO) {
				m_pPlayerCharacter.GetComponent<PlayerController> ().PauseShooting ();
			}

			m_pPlayerCharacter.GetComponent<PlayerController>().DisableHands();
		}
	}
	
	/// <summary>
	/// Ducking works only inside a bridge or axe zone, and the cart stays DUCKING until that zone's
	/// exit restores it.
	/// </summary>
	private void Duck()
	{
		if (m_eCurrentCartState != CartStates.DUCKING && m_eCurrentCartState != CartStates.JUMPING) 
		{
			// only duck under a bridge or an axe
			if (m_eCurrentTriggerState == TriggerStates.BRIDGE || m_eCurrentTriggerState == TriggerStates.AXE)
			{
				m_eCurrentCartState = CartStates.DUCKING;
				
				if (m_UIObject.IsSFXEnabled()) {
					GetComponent<AudioSource>().PlayOneShot(m_pPlayerCrouchSFX);
				}
				
				m_pPlayerCharacter.GetComponent<Animation>().Play("crouch");

				m_eCurrentAnimState = CharacterAnimStates.DUCKING;
				
				// Only the first duck in a zone records the pass, which prevents the crash at the
				// zone's exit.
				if (m_eCurrentTriggerState == TriggerStates.BRIDGE) 
				{
					if (m_ePassedState == PASSED_STATE.NOT_PASSED) {
						m_ePassedState = PASSED_STATE.PASSED_BRIDGE;
					}
				} 
				else 
				{
					if (m_ePassedState == PASSED_STATE.NOT_PASSED) {
						m_ePassedState = PASSED_STATE.PASSED_AXE;
					}
				}
				
				if (m_eCurrentPowerup == POWERUP_TYPES.eUZI_AMMO) {
					m_pPlayerCharacter.GetComponent<PlayerController> ().PauseShooting ();
				}
			}
		}
	}
	
	/// <summary>
	/// Draws the tutorial hints while the run is live, and the revive offer after a crash once the
	/// menu is closed.
	/// </summary>
	private void OnGUI()
    {
		if (m_bPaused) {
			return;
		}
		
		if (m_UIObject.m_bNoGUI) {
			return;
		}
		
		if (!m_bTrackEndpointReached) 
		{
			// handle down instruction
			if (m_eCurrentInstructionState == InstructionState.eDOWN_ARROW) {
				// Both arrows are a quarter of the screen wide and 35% of its height, centred
				// horizontally at the animated y, with a yellow label across the top band.
				Vector2 vScaleDownArrow = new Vector2 (Screen.width * 0.25f, Screen.height * 0.35f);
				GUI.DrawTexture(new Rect(Screen.width / 2 - (vScaleDownArrow.x / 2) , m_vArrowPositionCurrent.y, vScaleDownArrow.x, vScaleDownArrow.y), m_pDownArrowTexture);
				GUI.color = Color.yellow;
				GUI.Label (new Rect (0.0f, 0.0f, Screen.width, Screen.height * 0.35f), "Swipe Down", m_UIObject.m_sTutorialFont);
				GUI.color = Color.white;
			}

			// handle up instruction
			else if (m_eCurrentInstructionState == InstructionState.eUP_ARROW) {
				Vector2 vScaleUpArrow = new Vector2 (Screen.width * 0.25f, Screen.height * 0.35f);
				GUI.DrawTexture(new Rect(Screen.width / 2 - (vScaleUpArrow.x / 2) , m_vArrowPositionCurrent.y, vScaleUpArrow.x, vScaleUpArrow.y), m_pUpArrowTexture);
				GUI.color = Color.yellow;
				GUI.Label (new Rect (0.0f, 0.0f, Screen.width, Screen.height * 0.35f), "Swipe Up", m_UIObject.m_sTutorialFont);
				GUI.color = Color.white;
			}

			// handle tilt left / right
			else if (m_eCurrentInstructionState == InstructionState.eTILT_DEVICE_LEFT || m_eCurrentInstructionState == InstructionState.eTILT_DEVICE_RIGHT) {
				Vector2 vScaleTextureDimension = new Vector2 (Screen.width * 0.25f, Screen.height * 0.25f);
				Vector2 vPositionTiltDevice = new Vector2 (Screen.width / 2 - (vScaleTextureDimension.x / 2), Screen.height * 0.35f);
				// RotateAroundPivot changes GUI.matrix, so the matrix is reset before the label so
				// the text is drawn unrotated.
				GUIUtility.RotateAroundPivot (m_iTiltTextureAngle, new Vector2(Screen.width / 2, Screen.height / 2));
				GUI.DrawTexture(new Rect(vPositionTiltDevice.x, vPositionTiltDevice.y, vScaleTextureDimension.x, vScaleTextureDimension.y), m_pTiltDeviceTexture);
				GUI.matrix = Matrix4x4.identity;
				GUI.color = Color.yellow;
				GUI.Label (new Rect (0.0f, 0.0f, Screen.width, Screen.height * 0.35f), "Tilt Device", m_UIObject.m_sTutorialFont);
				GUI.color = Color.white;
			}
		}
		else if (IsSecondLifeVisible() && m_UIObject.GetState() == GameUI.MENU_STATES.NONE) 
        {
			// The revive button spends gems only when the balance covers the cost. The cost label
			// turns red when it does not.
			int			iReviveGemCost = ChallengeManager.GetReviveGemCost();
			
			if (GUI.Button(new Rect(Screen.width * 0.25f - m_vSecondLifeBtnSize.x / 2, Screen.height * 0.2f, m_vSecondLifeBtnSize.x, m_vSecondLifeBtnSize.y), "", m_UIObject.m_sSettingsSecondLifeBtn))
			{
				if (m_UIObject.m_iNumSecondLifes >= iReviveGemCost) {
					UseSecondLife();
				}
			}

			if (m_UIObject.m_iNumSecondLifes < iReviveGemCost) {
				GUI.color = Color.red;
			}

			GUI.Label (new Rect(Screen.width * 0.25f - m_vSecondLifeBtnSize.x / 2, Screen.height * 0.2f, m_vSecondLifeBtnSize.x, m_vSecondLifeBtnSize.y), iReviveGemCost.ToString(), m_UIObject.m_sTutorialFont);
			GUI.color = Color.white;
				
			// label
			GUI.Label (new Rect(Screen.width * 0.5f - m_vSecondLifeBtnSize.x / 2, Screen.height * 0.1f, m_vSecondLifeBtnSize.x, m_vSecondLifeBtnSize.y), "Save Me", m_UIObject.m_sTutorialFont);

			// calculating the remaining revive time ratio
			float fTimerRatio 		= m_fSecondLifeTimer / 4.0f;
			// The bar width is the remaining fraction of the 4-second offer. For example, at 1
			// second the bar is 75% of the button width.
			fTimerRatio 			= 1.0f - fTimerRatio;

			float fRedBarWidth 		= m_vSecondLifeBtnSize.x * fTimerRatio;
			
			// background
			GUI.color 				= Color.green;
			GUI.DrawTexture(new Rect(Screen.width / 2.0f - m_vSecondLifeBtnSize.x / 2, Screen.height * 0.2f + m_vSecondLifeBtnSize.y, fRedBarWidth, m_vSecondLifeBtnSize.y * 0.1f), m_UIObject.m_tReviveTimerFill);
			GUI.color 				= Color.white;
			GUI.DrawTexture(new Rect(Screen.width / 2.0f - m_vSecondLifeBtnSize.x / 2, Screen.height * 0.2f + m_vSecondLifeBtnSize.y, m_vSecondLifeBtnSize.x, m_vSecondLifeBtnSize.y * 0.1f), m_UIObject.m_tReviveTimerBG);
		}
	}

    /// <summary>
    /// Hitting the back of a switch physically ends the run, even while invincible.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if (other.transform.tag == "SwitchBlocker") 
		{
			// crash player if they hit the back of the switch
            PlayerCrashed("SwitchBlocker", transform.position);
        }
    }
	
	/// <summary>
	/// Tag-driven dispatch for everything the cart drives through: coins, hazards, tutorial hints,
	/// obstacle zones and pickups.
	/// </summary>
	public void OnTriggerEnter(Collider other)
    {
		if (other.tag == "Coin") 
		{
			other.gameObject.GetComponent<Coin>().PlayCoinPFX();
			// Centre coins hide their renderer rather than being destroyed, and are counted on
			// every entry.
			other.gameObject.GetComponent<Coin>().m_pCoinRender.gameObject.SetActive(false);
			m_UIObject.IncreaseCoinCount (1);
			ChallengeManager.PickupCoins (1);
			PlayCoinPickupSFX ();
		}
        else if (other.tag == "CoinLeft") 
		{
			// Left-lane coins count only while leaning left (positive lean) or with the magnet
			// active. Right-lane coins need a negative lean or the magnet.
			if (m_fAcceRotation > 0.0f || m_eCurrentPowerup == POWERUP_TYPES.eMAGNET) 
			{
                other.gameObject.GetComponent<Coin>().PlayCoinPFX();
				m_UIObject.IncreaseCoinCount (1);
				ChallengeManager.PickupCoins (1);
				PlayCoinPickupSFX ();
			}
		} 
		else if (other.tag == "CoinRight") 
		{
			if (m_fAcceRotation < 0.0f || m_eCurrentPowerup == POWERUP_TYPES.eMAGNET)
            {
                other.gameObject.GetComponent<Coin>().PlayCoinPFX();
				m_UIObject.IncreaseCoinCount (1);
				ChallengeManager.PickupCoins (1);
				PlayCoinPickupSFX ();
			}
		}
		else if (other.tag == "BrokenTrackLeft")
		{
            // The editor has no accelerometer, so it forces a full lean. The broken-track crash
            // check itself runs only on mobile platforms.
            m_eCurrentTriggerState = TriggerStates.BROKEN_LEFT;
			
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				m_fAcceRotation = -40.0f;
			}
		}
		else if (other.tag == "BrokenTrackRight")
		{
            m_eCurrentTriggerState = TriggerStates.BROKEN_RIGHT;
			
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				m_fAcceRotation = 40.0f;
			}
		} 
        else if (other.tag == "Saw" || other.tag == "Rocks" || other.tag == "Fire" || other.tag == "Boulder") 
		{
			// A saw's sound is stopped on contact. The crash reason is the hazard's tag, which
			// PlayerCrashed matches to pick the crash effect.
			if (other.GetComponent<Saw>()) {
				other.GetComponent<Saw>().GetComponent<AudioSource>().Stop();
			}

			if (!IsCartInvinsible())
			{
				PlayerCrashed(other.tag, other.transform.position);
			}
		}
		else if (other.tag == "RocksTutorialTrigger" || other.tag == "SawTutorialTrigger" || other.tag == "BoulderTutorialTrigger" || other.tag == "FireTutorialTrigger") 
		{
            // Obstacle tutorial triggers show the up-arrow hint, rising from 75% of the screen
            // height. They are ignored while that hint is already running.
            if (m_bTutorialActive && m_eCurrentInstructionState != InstructionState.eUP_ARROW)
			{
				m_eCurrentInstructionState = InstructionState.eUP_ARROW;
				m_vArrowPositionCurrent.y = Screen.height * 0.75f;
				m_vArrowVelocity.y = -50.0f;
			}
		} 
		else if (other.tag == "TiltLeftTutorialTrigger" && m_bTutorialActive) 
		{
			// Tilt hints restart their rotation from zero each time a trigger is entered.
			m_eCurrentInstructionState = InstructionState.eTILT_DEVICE_LEFT;
			m_iTiltTextureAngle = 0.0f;
		} 
		else if (other.tag == "TiltRightTutorialTrigger" && m_bTutorialActive) 
		{
			m_eCurrentInstructionState = InstructionState.eTILT_DEVICE_RIGHT;
			m_iTiltTextureAngle = 0.0f;
		} 
		else if (other.tag == "Bridge") 
		{
			// Entering a bridge zone requires a new duck before its exit.
			m_ePassedState = PASSED_STATE.NOT_PASSED;
            m_eCurrentTriggerState = TriggerStates.BRIDGE;
		}
		else if (other.tag == "Axe")
		{
			// An axe entered while already ducking keeps the earlier pass. Otherwise the zone is
			// armed, and the tutorial shows the down-arrow hint.
			if (m_eCurrentAnimState != CharacterAnimStates.DUCKING)
			{
				m_ePassedState = PASSED_STATE.NOT_PASSED;
				m_eCurrentTriggerState = TriggerStates.AXE;
				
				if (m_bTutorialActive)
				{
					m_eCurrentInstructionState = InstructionState.eDOWN_ARROW;
					m_vArrowPositionCurrent.y = 0.0f;
					m_vArrowVelocity.y = 50.0f;
				}
			}
		}
		else if (other.tag == "Magnet") 
		{
			// The spawned pickup reference is dropped whether or not the pickup is collected.
			m_pCurrentSpawnedPowerup = null;
			bool shouldActivate = false;
			// A side pickup counts when at least 10 units to one side while leaning toward it
			// (cart x minus pickup x of 10 or more means a left lean), or when the cart is
			// jumping. Collected pickups are banked on the HUD, not activated.
			if(transform.position.x - other.transform.position.x >= 10.0f && m_fAcceRotation > 0.0)
			{
				shouldActivate = true;
			}
			else if(transform.position.x - other.transform.position.x <= -10.0f &&  m_fAcceRotation < 0.0)
			{
				shouldActivate = true;
			}
			else if(m_eCurrentCartState == CartStates.JUMPING)
			{
				shouldActivate = true;
			}

			if(shouldActivate)
			{
				PlayAchievementSFX ();
				// increase challenge value
				Destroy (other.gameObject);
				ChallengeManager.AddPowerupCollectedThisGame ();
				ChallengeManager.AddMagnetCollected();

				// increase powerup on HUD
				m_UIObject.IncreasePowerupCount (POWERUP_TYPES.eMAGNET, 1);
			}
		} 
		else if (other.tag == "Shield") 
		{
			m_pCurrentSpawnedPowerup = null;
			bool shouldActivate = false;

			if(transform.position.x - other.transform.position.x >= 10.0f && m_fAcceRotation > 0.0)
			{
				shouldActivate = true;
			}
			else if(transform.position.x - other.transform.position.x <= -10.0f &&  m_fAcceRotation < 0.0)
			{
				shouldActivate = true;
			}
			else if(m_eCurrentCartState == CartStates.JUMPING)
			{
				shouldActivate = true;
			}
			
			if(shouldActivate)
			{
				PlayAchievementSFX ();
				// increase challenge value
				Destroy (other.gameObject);
				ChallengeManager.AddPowerupCollectedThisGame ();
				
				// increase powerup on HUD
				m_UIObject.IncreasePowerupCount (POWERUP_TYPES.eSHIELD, 1);
			}
		}
        else if (other.tag == "Dynamite") 
        {
            m_pCurrentSpawnedPowerup = null;
            bool shouldActivate = false;

            // The dynamite pickup, banked as turbo, also counts without a lean when it is within
            // 10 units laterally, unless it sits above height 20, where a jump is needed.
            if (transform.position.x - other.transform.position.x >= 10.0f && m_fAcceRotation > 0.0)
            {
                shouldActivate = true;
            }
            else if (transform.position.x - other.transform.position.x <= -10.0f && m_fAcceRotation < 0.0)
            {
                shouldActivate = true;
            }
            else if (other.transform.position.y > 20) // high jump spot
            {
                if (m_eCurrentCartState == CartStates.JUMPING)
                {
                    shouldActivate = true;
                }
            }
            else
            {
                shouldActivate = true;
            }

            if (shouldActivate)
            {
                PlayAchievementSFX ();
                // increase challenge value
                Destroy(other.gameObject);
                ChallengeManager.AddPowerupCollectedThisGame ();

                // increase powerup on HUD
                m_UIObject.IncreasePowerupCount(POWERUP_TYPES.eTURBO, 1);

                if (m_bTutorialActive) {
                    m_UIObject.DisplayAlertMessage ("Tap The Powerup To Activate");
				}
            }
        }
		else if (other.tag == "Switch_Trigger")
		{
			// A switch trigger arms the decision that UpdateWaypointTarget reads at the next
			// waypoints.
			m_ePassedState = PASSED_STATE.NOT_PASSED;
			m_eCurrentTriggerState = TriggerStates.SWITCH;
		}
		else if (other.tag == "SwitchBlocker") 
		{
			// crash player if they hit the back of the switch
            PlayerCrashed("SwitchBlocker", transform.position);
		}
		else if(other.tag == "Collapse")
		{
            // A collapsing section shakes the camera, with no effect on the cart.
            Camera.main.GetComponent<FellowCamera>().ShakeCamera();
		}
	}
	
	/// <summary>
	/// Settles the bridge, axe and broken-track zones on exit: restores the cart state, crashes
	/// when the zone was not passed, and records tutorial progress.
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Axe" && m_eCurrentTriggerState == TriggerStates.AXE)
		{
			// On leaving an axe zone, an active uzi resumes firing. Otherwise the character gets
			// up and the cart returns to NORMAL.
			if (m_eCurrentPowerup == POWERUP_TYPES.eUZI_AMMO)
			{
				m_eCurrentAnimState = CharacterAnimStates.SHOOTING;
				m_pPlayerCharacter.GetComponent<PlayerController> ().FireUzi (true);
				m_pPlayerCharacter.GetComponent<Animation>().Play("fire_gun");
				m_eCurrentCartState = CartStates.SHOOTING;
			}
			else
			{
			    m_eCurrentCartState = CartStates.NORMAL;
			    m_pPlayerCharacter.GetComponent<Animation>().Play("get_up");
			    m_eCurrentAnimState = CharacterAnimStates.IDLE;
			}
			
			// No duck inside the zone means a crash unless invincible. A passed axe during the
			// tutorial marks the axe lesson done.
			if (m_ePassedState == PASSED_STATE.NOT_PASSED)
			{
				if (!IsCartInvinsible())
				{
					PlayerCrashed("Axe", transform.position);
				}
			}
			else if (m_bTutorialActive)
			{
				PlayerPrefs.SetInt("first_axe_passed", 1);
			}
            m_eCurrentTriggerState = TriggerStates.NONE;
		}
		else if (other.tag == "Bridge" && m_eCurrentTriggerState == TriggerStates.BRIDGE)
		{
			// check to see if we ducked before bridge
			if (m_eCurrentPowerup == POWERUP_TYPES.eUZI_AMMO)
			{
				m_eCurrentAnimState = CharacterAnimStates.SHOOTING;
				m_pPlayerCharacter.GetComponent<PlayerController> ().FireUzi (true);
				m_pPlayerCharacter.GetComponent<Animation>().Play("fire_gun");
				m_eCurrentCartState = CartStates.SHOOTING;
			}
			else
			{
				m_eCurrentCartState = CartStates.NORMAL;
				m_pPlayerCharacter.GetComponent<Animation>().Play("get_up");
				m_eCurrentAnimState = CharacterAnimStates.IDLE;
			}
			
			// A bridge left without ducking crashes the cart, unless it is invincible.
			if (m_ePassedState == PASSED_STATE.NOT_PASSED)
			{
				if (!IsCartInvinsible())
				{
					PlayerCrashed("Bridge", transform.position);
				}
			}
            m_eCurrentTriggerState = TriggerStates.NONE;
		}
		else if(other.tag == "BrokenTrackLeft" || other.tag == "BrokenTrackRight")
		{
            // Surviving to a broken track's exit counts as passing it. A left-broken track is
            // passed by tilting right, so it marks the tilt-right lesson, and the right-broken
            // track marks tilt left.
            if (m_eCurrentTriggerState == TriggerStates.BROKEN_LEFT || m_eCurrentTriggerState == TriggerStates.BROKEN_RIGHT)
            {
                ChallengeManager.PassedBrokenTrack();
                m_eCurrentTriggerState = TriggerStates.NONE;

				if (other.tag == "BrokenTrackLeft" && m_bTutorialActive) {
					PlayerPrefs.SetInt("first_tiltright_passed", 1);
				} else if (other.tag == "BrokenTrackRight" && m_bTutorialActive) {
					PlayerPrefs.SetInt("first_tiltleft_passed", 1);
				} 

                m_eCurrentInstructionState = InstructionState.eNONE;
				
				if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
				{
					m_fAcceRotation = 0.0f;
				}
            }
		}
		else if (other.tag == "SawTutorialTrigger" && m_bTutorialActive && !m_bTrackEndpointReached)
		{
			// Leaving the saw hint trigger without having crashed marks the rock lesson as passed.
			PlayerPrefs.SetInt("first_rock_passed", 1);
		}
	}
	
	public void PlayCoinPickupSFX()
	{
		if (m_UIObject.IsSFXEnabled ()) {
			GetComponent<AudioSource>().PlayOneShot(m_pCoinPickupSFX01);
		}
	}
	
	public void PlayLevelUpSFX()
	{
		if (m_UIObject.IsSFXEnabled ()) {
			GetComponent<AudioSource>().PlayOneShot(m_pLevelUpSFX);
		}
	}
	
	public void PlayAchievementSFX()
	{
		if (m_UIObject.IsSFXEnabled ()) {
			GetComponent<AudioSource>().PlayOneShot(m_pAchievementSFX);
		}
	}

	/// <summary>
	/// Ends the live run: plays the crash sounds, resets the cart pose, applies a reason-specific
	/// push or effect, schedules InvokeRunCompleteScreen, and reports the crash.
	/// </summary>
	public void PlayerCrashed(string p_strCrashReason, Vector3 p_vCrashPosition)
	{
        // Re-enables OnGUI, which the revive offer needs.
        m_UIObject.m_bNoGUI = false;

		if (m_UIObject.IsSFXEnabled ()) {
			GetComponent<AudioSource>().Stop ();

			// One of three voice clips is chosen at random for the selected character, then the
			// crash clip plays over it.
			int 	randomGruntSFX	= Random.Range(0, 3);
			if(m_strPlayerGender == "female_character")
            {
                if(randomGruntSFX == 0)
                {
                    GetComponent<AudioSource>().PlayOneShot(m_pGirlGaspSFX);
                }
                else if(randomGruntSFX == 1)
                {
                    GetComponent<AudioSource>().PlayOneShot(m_pGirlGruntSFX);
                }
                else if(randomGruntSFX == 2)
                {
                    GetComponent<AudioSource>().PlayOneShot(m_pGirlScreamSFX);
                }
            }
            else
            {
                if(randomGruntSFX == 0)
                {
                    GetComponent<AudioSource>().PlayOneShot(m_pManGaspSFX);
                }
                else if(randomGruntSFX == 1)
                {
                    GetComponent<AudioSource>().PlayOneShot(m_pManGruntSFX);
                }
                else if(randomGruntSFX == 2)
                {
                    GetComponent<AudioSource>().PlayOneShot(m_pManScreamSFX);
                }
            }

			GetComponent<AudioSource>().PlayOneShot(m_pCartCrashSFX);
		}
		
		// turn off any active animations and reset states
		GameObject.Find("cart_skinned_mesh").GetComponent<Animation>().Stop();
		// The mesh returns to the cart root and both pivots are zeroed, so the lean does not carry
		// into the crash.
		m_pCartMesh.transform.parent = transform;
		m_pCartLeftPivot.transform.localRotation = Quaternion.identity;
		m_pCartRightPivot.transform.localRotation = Quaternion.identity;
		
		// do not allow the cart to fall through the floor
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
		
		// disable player input
		m_pPlayerCharacter.GetComponent<PlayerController>().HideCharacterWeapons();
		// The character's weapons and hands are disabled and its audio stopped, so no input-driven
		// action shows after the crash.
		m_pPlayerCharacter.GetComponent<PlayerController>().DisableHands();
		m_pPlayerCharacter.GetComponent<AudioSource>().Stop();

		// stop the turbo boot
		m_pTurboBoostPFX.GetComponent<ParticleSystem>().Stop ();
		
		// use the exact spot for the following reasons
        if(p_strCrashReason == "Missed Switch")
        {
            // Each reason picks its own force and delay before the run-complete step. For example,
            // a missed switch pushes the cart forward by 20000 and waits 1.5 seconds. Reasons not
            // listed, such as the Fire tag, fall to the explosion at the end.
            GetComponent<Rigidbody>().AddForce(new Vector3(0.0f, 0.0f, 20000.0f));
			Invoke("InvokeRunCompleteScreen", 1.5f);
		}
        else if(p_strCrashReason == "Axe") 
		{
			// An axe knocks the cart sideways by 4000, in a random direction.
			if (Random.Range(0.0f, 1.0f) > 0.5f) {
			 	GetComponent<Rigidbody>().AddForce(new Vector3(4000.0f, 0.0f, 0.0f));
		 	} else {
				GetComponent<Rigidbody>().AddForce(new Vector3(-4000.0f, 0.0f, 0.0f));
		 	}
			Invoke("InvokeRunCompleteScreen", 0.5f);
		}
        else if(p_strCrashReason == "Broken Track Left")
		{
			// A broken-track crash throws the cart toward the broken side and forward, and rolls
			// it 45 degrees.
			GetComponent<Rigidbody>().AddForce(new Vector3(-3000.0f, 0.0f, 4000.0f));
			transform.Rotate(Vector3.forward, 45.0f);
			Invoke("InvokeRunCompleteScreen", 1.0f);
		}
        else if(p_strCrashReason == "Broken Track Right")
		{
			GetComponent<Rigidbody>().AddForce(new Vector3(3000.0f, 0.0f, 4000.0f));
			transform.Rotate(Vector3.forward, -45.0f);
			Invoke("InvokeRunCompleteScreen", 1.0f);
		}
        else if (p_strCrashReason == "Rocks" || p_strCrashReason == "Saw" || p_strCrashReason == "Bridge")
        {
            m_pPlayerCharacter.GetComponent<Animation>().Play("crash");
			Invoke("InvokeRunCompleteScreen", 0.5f);
		}
		else if (p_strCrashReason == "Boulder") 
		{
			GetComponent<Rigidbody>().AddForce(new Vector3(-5000.0f, 0.0f, 0.0f));
			Invoke("InvokeRunCompleteScreen", 0.5f);
		}
		else if (p_strCrashReason == "SwitchBlocker") 
		{
			// A switch-blocker crash freezes the cart, hides it and the character, and shows a
			// crash cloud if that resource loads.
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            m_pCartMesh.GetComponent<Renderer>().enabled = false;
            m_pPlayerCharacter.SetActive(false);
			Invoke("InvokeRunCompleteScreen", 1.5f);
			
			GameObject cartCrashCloudPFX = (GameObject)Resources.Load("CrashCloudPFX");
			if (cartCrashCloudPFX != null) {
				Instantiate(cartCrashCloudPFX, transform.position, Quaternion.identity);	
			}
		}
		else if (p_strCrashReason == "FireZombie") 
		{
			m_pPlayerCharacter.GetComponent<Animation>().Play("crouch");
			m_pCartFirePFX.GetComponent<ParticleSystem>().Play();
			Invoke("InvokeRunCompleteScreen", 2.0f);
			GetComponent<Rigidbody>().AddForce(new Vector3(0.0f, 0.0f, 20000.0f));
		}
        else
        {
            m_pPlayerCharacter.GetComponent<Animation>().Play("crash");
			GetComponent<Rigidbody>().AddExplosionForce(50000.0f, p_vCrashPosition, 30.0f);
            Invoke("InvokeRunCompleteScreen", 0.5f);
        }

        // Setting this flag switches Update and OnGUI from the live branch to the revive branch.
        m_bTrackEndpointReached = true;
		
        // The analytics event carries the reason and this run's distance in meters.
        Dictionary<string, string> pCrashParams = new Dictionary<string, string>();
        pCrashParams.Add("reason", p_strCrashReason);
        pCrashParams.Add("distance", ChallengeManager.GetMetersTravelledThisRun().ToString());
        SS_PluginManager.Instance().ReportFlurryEventWithParams("player_crashed", pCrashParams);

		// stop any saw sounds
		TrackSwitch pCurrentSection = m_pCurrentSection.GetComponent<TrackSwitch>();
		// Only a switch section's audio is stopped here, because the current section must carry a
		// TrackSwitch for the lookup to find a source.
		if (pCurrentSection && pCurrentSection.GetComponent<AudioSource>()) {
			pCurrentSection.GetComponent<AudioSource>().Stop ();
		}
	}

	/// <summary>
	/// Runs after the crash delay. A tutorial crash reloads the level. Otherwise the cart is reset
	/// onto its waypoint and made kinematic, which is what makes IsSecondLifeVisible true and
	/// starts the revive offer.
	/// </summary>
	private void InvokeRunCompleteScreen()
    {
        if (m_bTutorialActive)
        {
            ReloadLevel(false);
            return;
        }
        m_pCartMesh.GetComponent<Renderer>().enabled = true;
        m_pPlayerCharacter.SetActive(true);
		// The cart is placed on the waypoint it was heading for, so a revive continues from there.
		// m_pSlerpToTarget must still be set at this point.
		m_pCartBase.transform.position = m_pSlerpToTarget.transform.position;
		m_pCartBase.transform.rotation = Quaternion.identity;

        transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
        m_pCartMesh.transform.localPosition = Vector3.zero;
        m_pCartMesh.transform.localRotation = Quaternion.identity;
        GetComponent<Rigidbody>().rotation = Quaternion.identity;

        // The kinematic flag is the signal for the revive offer. Revive clears it.
        GetComponent<Rigidbody>().isKinematic = true;

		m_pPlayerCharacter.GetComponent<Animation>().Play("idle");
        m_eCurrentAnimState = CharacterAnimStates.IDLE;
        m_eCurrentCartState = CartStates.NORMAL;
        m_eCurrentTriggerState = TriggerStates.NONE;
		m_ePassedState = PASSED_STATE.NOT_PASSED;

		// Lean, jump velocity and every powerup are cleared, so a revived cart starts upright and
		// unpowered.
		m_fAcceRotation					= 0.0f;
		m_vVelocity 					= new Vector3(0.0f, 0.0f, 0.0f);

		// reset powerup state
		m_fPowerupTimer 				= 0.0f;
		m_eCurrentPowerup 				= POWERUP_TYPES.eNONE;
		m_pMagnetEffectPrefab.GetComponent<Renderer>().enabled = false;
		ToggleShield(false);

		// stop the saw sound if the player is between them
		foreach (GameObject currentSaw in GameObject.FindGameObjectsWithTag("Saw")) {
			// Saws can keep sounding near a stopped cart, so every saw's audio is stopped.
			if (currentSaw.GetComponent<AudioSource>()) {
				currentSaw.GetComponent<AudioSource>().Stop ();
			}
		}

		// reset reference point for second life
		m_fSecondLifeTimer				= 0.0f;
	}

    // used to see when the player has finished looking at a video ad
    void OnApplicationPause(bool pauseStatus)
    {
        // On returning from the background, a paused game goes to the countdown state. On leaving
        // the foreground mid-run, the game pauses, and challenge data is saved in either menu
        // state.
        if (pauseStatus == false)
        {
            if (m_UIObject != null && m_UIObject.GetState() == GameUI.MENU_STATES.PAUSE)
            {
				m_UIObject.SetState (GameUI.MENU_STATES.COUNTDOWN);
            }
        }
		else
		{
			if (m_UIObject != null && m_UIObject.GetState() == GameUI.MENU_STATES.NONE)
			{
				m_UIObject.SetState (GameUI.MENU_STATES.PAUSE);
				TogglePause (true);
			}

			ChallengeManager.SaveChallengeData();
		}
    }

    /// <summary>
    /// Challenge progress is saved on quit, as it is when the game goes to the background.
    /// </summary>
    void OnApplicationQuit()
    {
        ChallengeManager.SaveChallengeData();
    }
	
	/// <summary>
	/// Saves UI data, leaves flags for the next scene load to read, and reloads the level scene by
	/// name.
	/// </summary>
	public void ReloadLevel(bool p_bShowMenu)
    {
        m_UIObject.SaveData();

		PlayerPrefs.SetString ("show_menu", (p_bShowMenu) ? "true" : "false");
        PlayerPrefs.SetString ("restarting_level", "true");
        Application.LoadLevel("endless_level");
    }

	public bool IsPaused()
	{
		return m_bPaused;
	}
	
	/// <summary>
	/// Pausing stops the cart audio and the wheel animation, and resuming restarts both. Update and
	/// OnGUI read m_bPaused to freeze everything else.
	/// </summary>
	public void TogglePause(bool p_bPause)
	{
		m_bPaused = p_bPause;
		if (p_bPause) 
		{
			if (m_UIObject && m_UIObject.IsSFXEnabled())
			{
				GetComponent<AudioSource>().Stop ();
			}
			GameObject.Find("cart_skinned_mesh").GetComponent<Animation>().Stop();
		} 
		else 
		{
			if (m_UIObject && m_UIObject.IsSFXEnabled())
			{
				GetComponent<AudioSource>().Play ();
			}
			GameObject.Find("cart_skinned_mesh").GetComponent<Animation>().Play("WheelSpin");
		}
	}
	
	/// <summary>
	/// Turbo doubles speed and shows the shield visuals. Invincibility comes from the boost being
	/// above 1, and the decay in Update ends it.
	/// </summary>
	public void ActivateTurboPowerup()
	{
		// disable powerup and weapons model
		m_pPlayerCharacter.GetComponent<PlayerController>().HideCharacterWeapons();

		m_fTurboSpeedBoost 				= 2.0f;
		// The duration is also stored in m_fPowerupDuration so GetCurrentPowerupTimerSeconds can
		// report turbo time from m_fTurboBoostTimer.
		m_fPowerupDuration 				= m_UIObject.GetTurboDuration ();
		m_fTurboBoostTimer 				= 0.0f;
        m_eCurrentPowerup 				= POWERUP_TYPES.eTURBO;
		m_fPowerupTimer 				= 0.0f;
		
		// set the shield to active
		ToggleShield(true);
		
		// enable the turbo PFX
		m_pTurboBoostPFX.GetComponent<ParticleSystem>().Play();
		Camera.main.GetComponent<FellowCamera>().IncreaseOffset(1.25f, 1.0f);
		
		if (m_UIObject.IsSFXEnabled()) {
			GetComponent<AudioSource>().PlayOneShot(m_lTurboActivatedSFX[Random.Range(0, m_lTurboActivatedSFX.Count)]);
		}
	}
	
	/// <summary>
	/// Starts the magnet for the UI's magnet duration and shows its effect. Update's magnet case
	/// does the pulling and the expiry.
	/// </summary>
	public void ActivateMagnetPowerup()
	{
		m_eCurrentPowerup 				= POWERUP_TYPES.eMAGNET;
		m_fPowerupDuration 				= m_UIObject.GetMagnetDuration();
		m_fPowerupTimer 				= 0.0f;
		
		// set the particle effect to active
		m_pMagnetEffectPrefab.GetComponent<Renderer>().enabled = true;
		
		if (m_UIObject.IsSFXEnabled()) {
			GetComponent<AudioSource>().PlayOneShot(m_pMagnetPickupSFX);
		}
	}
	
	/// <summary>
	/// Starts a shield for the UI's shield duration. IsCartInvinsible is true while it runs.
	/// </summary>
	public void ActivateShieldPowerup()
	{
		m_eCurrentPowerup 				= POWERUP_TYPES.eSHIELD;
		m_fPowerupDuration 				= m_UIObject.GetShieldDuration();
		m_fPowerupTimer 				= 0.0f;
		ToggleShield(true);
		
		if (m_UIObject.IsSFXEnabled()) {
			GetComponent<AudioSource>().PlayOneShot(m_pMagnetPickupSFX);
		}
	}

	/// <summary>
	/// A fixed 3-second shield, used by Revive so the cart is not hit again right after reviving.
	/// </summary>
	public void ActivateQuickShield()
	{
		m_eCurrentPowerup 				= POWERUP_TYPES.eSHIELD;
		m_fPowerupDuration 				= 3.0f;
		m_fPowerupTimer 				= 0.0f;
		ToggleShield (true);
		
		if (m_UIObject.IsSFXEnabled()) {
			GetComponent<AudioSource>().PlayOneShot(m_pMagnetPickupSFX);
		}
	}
	
	/// <summary>
	/// Explodes every living object tagged Zombie and returns true if at least one died. Kills
	/// count toward the wave but not the meter, and each use raises the meter goal by 130: 130,
	/// then 260, then 390.
	/// </summary>
	public bool ActivateZombiePowerup()
	{
        GameObject[]    zombies         = GameObject.FindGameObjectsWithTag("Zombie");

        if (zombies.Length == 0)
        {
            return false;
        }

        int             iZombieCount    = 0;

        foreach (GameObject zombie in zombies)
        {
            if (zombie.GetComponent<ZombieController>().IsAlive())
            {
                zombie.GetComponent<ZombieController>().ExplodeZobmie();
                AddZombieKill(15, false);
                iZombieCount++;
            }
        }

        if (iZombieCount > 0)
        {
            // For example, four living zombies give "+ 60".
            m_UIObject.DisplayQuickAlert("+ " + (iZombieCount * 15));
            m_iMeterZombieGoal += 130;

            if (m_UIObject.IsSFXEnabled()) {
                GetComponent<AudioSource>().PlayOneShot(m_lTurboActivatedSFX[Random.Range(0, m_lTurboActivatedSFX.Count)]);
            }

            return true;
        }

        return false;
	}

	/// <summary>
	/// Arms the machete for the duration given by the powerup manager's level reward and shows the
	/// swords. Lean swings use it while m_eCurrentPowerup is eMACHETE.
	/// </summary>
	public void ActivateMachetes() {
		m_eCurrentPowerup 	= POWERUP_TYPES.eMACHETE;
        m_fPowerupDuration  = SS_PowerupManager.Instance().GetPowerup((int)PowerupTypes.MACHETE).GetLevelStatReward();
        m_fPowerupTimer	    = 0.0f;
    
        m_pPlayerCharacter.GetComponent<PlayerController>().ShowCharacterSwords();

        if (m_UIObject.IsSFXEnabled()) {
			GetComponent<AudioSource>().PlayOneShot(m_pMagnetPickupSFX);
		}
	}

	/// <summary>
	/// Starts uzi fire for the powerup manager's level reward duration. In mid-jump the cart state
	/// is left JUMPING, and landing switches it to SHOOTING.
	/// </summary>
	public void ActivateZaUziYeah() {
		if (m_eCurrentCartState != CartStates.JUMPING) {
			m_eCurrentCartState         = CartStates.SHOOTING;
		}
		m_eCurrentPowerup 	            = POWERUP_TYPES.eUZI_AMMO;
		m_fPowerupDuration              = SS_PowerupManager.Instance().GetPowerup((int)PowerupTypes.UZI).GetLevelStatReward();
		m_fPowerupTimer	                = 0.0f;

        m_eCurrentAnimState             = CharacterAnimStates.SHOOTING;
        m_pPlayerCharacter.GetComponent<PlayerController>().FireUzi(true);
        m_pPlayerCharacter.GetComponent<Animation>().Play("fire_gun");
	}
	
	/// <summary>
	/// The equip flags are kept mutually exclusive: each equip clears the other two.
	/// </summary>
	public void EquipTurboPowerup()
	{
		m_bShieldEquipped = false;
		m_bMagnetEquipped = false;
		m_bTurboEquipped = true;
	}
	
	public void EquipShieldPowerup()
	{
		m_bTurboEquipped = false;
		m_bMagnetEquipped = false;
		m_bShieldEquipped = true;
	}
	
	public void EquipMagnetPowerup()
	{
		m_bTurboEquipped = false;
		m_bShieldEquipped = false;
		m_bMagnetEquipped = true;
	}
	
	/// <summary>
	/// Invincible while a shield powerup runs or the turbo boost is above 1, including the decay
	/// phase.
	/// </summary>
	public bool IsCartInvinsible()
	{
        if (m_eCurrentPowerup == POWERUP_TYPES.eSHIELD || m_fTurboSpeedBoost > 1.0f)
        {
            return true;
        }
        
		return false;
	}
	
	/// <summary>
	/// Switches the visible character and persists the choice, so the next Start picks the same
	/// model.
	/// </summary>
	public void ActivateCharacter(string p_strGender)
	{
		m_strPlayerGender = p_strGender;
		
		if (m_strPlayerGender == "male_character") {
			m_pFemaleCharacter.SetActive (false);
			m_pPlayerCharacter = m_pMaleCharacter;
		} else {
			m_pMaleCharacter.SetActive (false);
			m_pPlayerCharacter = m_pFemaleCharacter;
		}
		
		m_pPlayerCharacter.SetActive (true);
		
		m_pPlayerCharacter.GetComponent<PlayerController>().HideCharacterWeapons();
		PlayerPrefs.SetString ("gender", m_strPlayerGender);
	}
	
	public string GetActiveCharacter()
	{
		return m_strPlayerGender;
	}
	
	/// <summary>
	/// The revive offer is tied to the rigidbody being kinematic, which InvokeRunCompleteScreen
	/// sets and Revive clears.
	/// </summary>
	public bool IsSecondLifeVisible()
	{
		if (!GetComponent<Rigidbody>().isKinematic)
		{
			return false;
		}
		
		return true;
	}

	public void UseSecondLife()
	{
		// The gems taken are the cost checked in OnGUI, before UseSecondLife doubles it.
		m_UIObject.m_iNumSecondLifes -= ChallengeManager.GetReviveGemCost();
		// ChallengeManager.UseSecondLife runs after the deduction, so the cost taken is the one
		// the button checked.
		ChallengeManager.UseSecondLife();
		Revive();
	}
	
	/// <summary>
	/// Resumes the run from the waypoint the cart was parked on: live mode on, a 3-second shield,
	/// the offer hidden by clearing kinematic, and the body frozen so physics does not move it.
	/// </summary>
	public void Revive()
	{
		GameObject.Find("cart_skinned_mesh").GetComponent<Animation>().Play("WheelSpin");
		
		m_bTrackEndpointReached = false;
		ActivateQuickShield();
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		m_pPlayerCharacter.GetComponent<PlayerController>().EnableHands();
		m_pCartFirePFX.GetComponent<ParticleSystem>().Stop();
		
		PlayAchievementSFX ();
		
		// this should only be true if UI object is initialized in the Start function call
		if (m_UIObject && m_UIObject.IsSFXEnabled())
		{
			GetComponent<AudioSource>().Play ();
		}
	}

    public POWERUP_TYPES GetCurrentActivePowerup()
    {
        return m_eCurrentPowerup;
    }

    /// <summary>
    /// Whole seconds left, truncated. For example, a duration of 10 with a timer of 3.6 gives 6.
    /// Turbo uses its own timer.
    /// </summary>
    public int GetCurrentPowerupTimerSeconds()
    {
        if (m_eCurrentPowerup == POWERUP_TYPES.eTURBO)
        {
            return (int)(m_fPowerupDuration - m_fTurboBoostTimer);
        }
        else
        {
            return (int)(m_fPowerupDuration - m_fPowerupTimer);
        }
    }

	/// <summary>
	/// Clears every lesson flag. The tutorial restarts at step 0 only if this run has not travelled
	/// any meters yet.
	/// </summary>
	public void ResetTutorial()
	{
		PlayerPrefs.SetInt ("first_rock_passed", 0);
		PlayerPrefs.SetInt ("first_axe_passed", 0);
		PlayerPrefs.SetInt ("first_tiltleft_passed", 0);
		PlayerPrefs.SetInt ("first_tiltright_passed", 0);
		
		if (ChallengeManager.GetMetersTravelledThisRun () == 0) {
			m_bTutorialActive = true;
			m_iCurrentTutorialStateIndex = 0;
		}
	}
	
	public bool IsTutorialActive()
	{
		return m_bTutorialActive;
	}
	
	/// <summary>
	/// Shows or hides every object tagged shield. This is purely visual; invincibility is decided
	/// in IsCartInvinsible.
	/// </summary>
	private void ToggleShield(bool p_bActive)
	{
		GameObject[] pShieldObjects = GameObject.FindGameObjectsWithTag("shield");
		foreach (GameObject current in pShieldObjects) {
			current.GetComponent<Renderer>().enabled = p_bActive;
		}
	}

	public int GetSpeed()
	{
		return (int)m_fSpeed;
	}

    public int GetCurrentZombieWave()
    {
        // The counter starts at 1 and grows when a wave starts, so this is 0 before the first
        // wave.
        return m_iCurrentZombieWave - 1;
    }

    public int GetCurrentWaveZombieCount()
    {
        return m_iZombiesSpawnedThisWave;
    }

    public int GetCurrentWaveKillCount()
    {
        return m_iWaveZombieKillCount;
    }

    public int GetMeterZombieKillCount()
    {
        return m_iMeterZombie;
    }

    public int GetMeterZombieGoal()
    {
        return m_iMeterZombieGoal;
    }

    /// <summary>
    /// Counts a kill during a zombie wave outside the tutorial and optionally adds its points to
    /// the meter. Once wave kills reach the expected zombie count, a turbo boost starts.
    /// </summary>
    public void AddZombieKill(int p_iZombiePoints, bool p_bAddToZombieMeter = true)
    {
        if (IsTutorialActive())
            return;

        if (!m_bSpawnZombieTracks)
            return;

        m_iWaveZombieKillCount  += 1;

        if (p_bAddToZombieMeter)
        {
			m_UIObject.DisplayQuickAlert ("+ " + p_iZombiePoints.ToString());
            m_iMeterZombie      += p_iZombiePoints;

            // A full meter, at a ratio of 1 or more, prompts the double tap that DetectInput turns
            // into ActivateZombiePowerup.
            if ((float)GetMeterZombieKillCount() / (float)GetMeterZombieGoal() >= 1.0f)
            {
				if (m_bSpawnZombieTracks) {
					m_UIObject.DisplayAlertMessage("Double Tap The Screen");
				}
            }
        }

        // increase the cart speed with the extra zombie powerup
        if (GetCurrentWaveKillCount() >= GetCurrentWaveZombieCount())
        {
            // For example, wave 1 expects 16 zombies, so the 16th kill triggers the turbo.
            ActivateTurboPowerup();
        }  
    }

	public CharacterAnimStates GetCharacterAnimState()
	{
		return m_eCurrentAnimState;
	}
}
