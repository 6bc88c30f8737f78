using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Player level class
namespace AssemblyCSharp
{
    public class Player
    {
        public int coins;

        public Player()
        {
            coins = 0;
        }
    }
}

// Asset Bundle Load Operation

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public abstract bool Update();

		public abstract bool IsDone();


	    public object Current
	    {
	        get { return null; }
	    }

	    /// <summary>
	    /// A coroutine yielding this operation resumes each frame until IsDone is true; Current is
	    /// null so each step waits one frame.
	    /// </summary>
	    public bool MoveNext()
	    {
	        return !IsDone();
	    }

	    public void Reset()
	    {
	    }
	}

	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		public abstract T GetAsset<T>() where T : UnityEngine.Object;
	}

	public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
	{
		private UnityEngine.Object					m_SimulatedObject;

		public AssetBundleLoadAssetOperationSimulation (UnityEngine.Object simulatedObject)
		{
			m_SimulatedObject = simulatedObject;
		}

		/// <summary>
		/// Done at once, so a yield on it never waits.
		/// </summary>
		public override bool Update()
		{
			return false;
		}

		public override bool IsDone()
		{
			return true;
		}

		public override T GetAsset<T>()
		{
			return m_SimulatedObject as T;
		}
	}

	public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
	{
		protected string				m_AssetBundleName;
		protected string				m_AssetName;
		protected System.Type			m_Type;
		protected AssetBundleRequest	m_Request = null;

		public AssetBundleLoadAssetOperationFull (string bundleName, string assetName, System.Type type)
		{
			m_AssetBundleName = bundleName;
			m_AssetName = assetName;
			m_Type = type;
		}

		/// <summary>
		/// Starts loading the asset once its bundle is loaded; true while it must be polled again.
		/// </summary>
		public override bool Update()
		{
			if (m_Request != null)
				return false;

			LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName);
			if (bundle != null)
			{
				m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
				return false;
			}

			return true;
		}

		public override bool IsDone()
		{
			return m_Request != null && m_Request.isDone;
		}

		public override T GetAsset<T>()
		{
			return m_Request != null && m_Request.isDone ? m_Request.asset as T : null;
		}
	}

	public class AssetBundleManager
	{
		public static AssetBundleManifest AssetBundleManifestObject;

		public static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();

		public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName)
		{
			LoadedAssetBundle bundle = null;
			m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
			return bundle;
		}
	}

	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
	{
		public AssetBundleLoadManifestOperation (string bundleName, string assetName, System.Type type)
			: base(bundleName, assetName, type)
		{
		}

		/// <summary>
		/// Returns true while work remains; once the request finishes, the manifest is published
		/// and false ends the polling.
		/// </summary>
		public override bool Update()
		{
			base.Update();

			if (m_Request != null && m_Request.isDone)
			{
				AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
				return false;
			}

			return true;
		}
	}	

	public class LoadedAssetBundle
	{
		public AssetBundle m_AssetBundle;
		public int m_ReferencedCount;

		public LoadedAssetBundle(AssetBundle assetBundle)
		{
            m_AssetBundle = assetBundle;
			// The count starts at 1, counting the caller that loaded the bundle.
			m_ReferencedCount = 1;
		}
	}
} // Namespace

// Zombie Controller
public class ZombieController : MonoBehaviour
{
	public float 			m_fMovementSpeed; // Movement speed

	// State flags
	private bool 			m_bCollided; 	// Has the zombie collided with the player
	private bool 			m_bCollidedWithArm; // Has the zombie collided with the player's arm
	private bool			m_bShot; 		// Has the zombie been shot
	private bool			m_bMoving;  	// Is the zombie moving
	private float			m_fAnimationStartTimer;

	// UI Sounds
	public AudioClip 		m_pCartCollisionSFX;		// Zombie hits our cart SFX
	public AudioClip 		m_pCartCollision2SFX;		// Zombie hits our cart 2 SFX
	public AudioClip 		m_pMacheteCollisionSFX;		// Zombie hits our machete SFX
	public AudioClip 		m_pHandCollisionSFX;		// Zombie hits our hands SFX
	public AudioClip 		m_pZombieMoan;				// Zombie moan SFX
	public AudioClip 		m_pBloodSpraySFX;			// Blood spray SFX

	private CartControllor	m_pCart; // Pointer to player cart
	private GameUI			m_pUI; // Game UI

	public GameObject 		m_pBloodSprayPFX;			// Blood spray PFX
	public GameObject 		m_pFirePFX;					// Zombie fire PFX
	public GameObject 		m_pFire02PFX;				// Zombie fire PFX
	public GameObject 		m_pZombieSlicedPrefab; 		// Zombie sliced in half version
	public GameObject 		m_pRenderer;				// Used to disable the main mesh when instantiating a sliced mesh
	public GameObject 		m_pZombieCoin;				// Zombie coin/star
	

	private bool			m_bZombieOnTrack;			// Is the zombie at the end of the track
	private bool			m_bFireZombie;				// Is the zomeble on fire

	private float 			m_fMoanTimer; 				// Current time passed
	private float 			m_fMoanTimerMax;			// Random min/max
	private bool			m_bSFXEnabled;
	
	// Use this for initialization
	void Awake () 
	{
		// Each zombie waits a random 0 to 1 seconds before walking; Update counts this down only
		// while no hit flag is set.
		m_fAnimationStartTimer = Random.Range(0000.0f, 1.0f);

		// This disables collisions between layer 8 objects for the whole physics scene, not just
		// this zombie.
		Physics.IgnoreLayerCollision(8, 8);

		m_pCart = GameObject.FindGameObjectWithTag("CartController").GetComponent<CartControllor>();

		m_pUI = GameObject.Find("UI").GetComponent<GameUI>();

		m_fMoanTimerMax = Random.Range(3.0f, 10.0f);

		// Read once on Awake, so a later setting change leaves existing zombies as they are.
		m_bSFXEnabled = PlayerPrefs.GetInt("sfx_enabled", 1) == 1 ? true : false;
	}

	// Update is called once per frame
	void Update () 
	{
		// Hit flags are set in the collision and trigger callbacks but scored only here, and only
		// while moving. Each branch clears m_bMoving, so a hit is handled once and the start
		// countdown never runs again.
		if(m_bMoving)
		{
			// Only have the zombie look at the player if they are not on fire
			// This then prevents them from teleporting around the screen
			if(!m_bFireZombie)
			{
				transform.LookAt(m_pCart.transform.position);
			}
			
			this.transform.Translate(0,0, m_fMovementSpeed * Time.deltaTime );
		
			if(m_bSFXEnabled)
			{
                // The moan timer advances only while the game is unpaused and the UI audio source
                // is playing.
                if (!m_pCart.IsPaused() && m_pUI.GetComponent<AudioSource>().isPlaying)
				{
					if(m_fMoanTimer < m_fMoanTimerMax)
					{
						m_fMoanTimer += Time.deltaTime;
					}
					else
					{
						m_fMoanTimer = 0.0f;

						// When a 3 to 10 second check comes due, a moan plays only 10% of the
						// time, so about one check in ten is heard.
						if(Random.Range (0.0f, 1.0f) > 0.9f)
						{
							GetComponent<AudioSource>().PlayOneShot(m_pZombieMoan);
						}
					}
				}	// if(m_pUI.GetComponent<AudioSource>().isPlaying)
			}

			// Cart collision
			if(m_bCollided && m_bZombieOnTrack)
			{
				GetComponent<Animation>().Stop();
				m_bMoving = false;
			
				// Achievement
				SpawnZombieUIBoolEffect(3);

				// Tutorial hits give effects and sounds but no kill credit. Points: cart 2, hand
				// 4, machete or bullet 6, or 20 for a fire zombie.
				if(!m_pCart.IsTutorialActive())
				{
					m_pCart.AddZombieKill(2, true);// killed without shooting from cart
					ChallengeManager.AddZombieKill(2);
				}

				if(Random.Range (0.0f, 1.0f) > 0.5f)
				{
					GetComponent<Animation>().Play("hit");

					if(m_bSFXEnabled)
					{
						GetComponent<AudioSource>().PlayOneShot(m_pCartCollisionSFX);
					}
				}
				else
				{
					if(m_bSFXEnabled)
					{
						GetComponent<AudioSource>().PlayOneShot(m_pCartCollision2SFX);
					}
				}
			}
			else if(m_bCollidedWithArm && !m_bZombieOnTrack)
			{
				GetComponent<Animation>().Stop();
				m_bMoving = false;

				if(m_pCart.GetCurrentActivePowerup() == POWERUP_TYPES.eMACHETE)
				{
					// Achievement
					SpawnZombieUIBoolEffect(6);

					if(!m_pCart.IsTutorialActive())
					{
						if(m_bFireZombie)
						{
							m_pCart.AddZombieKill(20, true);// killed with machete
							ChallengeManager.AddZombieKill(20);
						}
						else
						{
							m_pCart.AddZombieKill(6, true);// killed with machete
							ChallengeManager.AddZombieKill(6);
						}
					}

					m_pBloodSprayPFX.GetComponent<ParticleSystem>().Play();
					
					if(m_bSFXEnabled)
					{
						GetComponent<AudioSource>().PlayOneShot(m_pMacheteCollisionSFX, 0.5f);
					}

					// Half the time spawn the sliced zombie/cracked lava
					if(Random.Range (0.0f, 1.0f) > 0.5f)
					{
						m_pRenderer.GetComponent<Renderer>().enabled = false;
						
						// Replace with sliced top half of object twisted
						GameObject tmpModel = (GameObject)GameObject.Instantiate(m_pZombieSlicedPrefab, new Vector3(this.transform.position.x + 40, this.transform.position.y, this.transform.position.z), Quaternion.identity);
					}
				}
				else
				{
					// Achievement
					SpawnZombieUIBoolEffect(3);

					// An unprotected hand slap on a fire zombie crashes the player and scores no
					// kill.
					if(m_bFireZombie && !m_pCart.IsCartInvinsible())
					{
						m_pCart.PlayerCrashed("FireZombie", this.transform.position);
					}
					else
					{
						if(!m_pCart.IsTutorialActive())
						{
							m_pCart.AddZombieKill(4, true);// hit with hand
							ChallengeManager.AddZombieKill(4);	
						}
					}
					
					if(m_bSFXEnabled)
					{
						GetComponent<AudioSource>().PlayOneShot(m_pHandCollisionSFX);
					}
				}
			}
			else if(m_bShot)
			{
				SpawnZombieUIBoolEffect(3);
				m_bMoving = false;

				// A shot spawns one coin here on top of the three scattered effect coins.
				GameObject.Instantiate(m_pZombieCoin, this.transform.position, Quaternion.identity);

				// Achievement
				if(!m_pCart.IsTutorialActive())
				{	
					if(m_bFireZombie)
					{
						m_pCart.AddZombieKill(20, true);// killed while shooting
						ChallengeManager.AddZombieKill(20);
					}
					else
					{
						m_pCart.AddZombieKill(6, true);// killed while shooting
						ChallengeManager.AddZombieKill(6);
					}
				}
				
				if(m_bFireZombie)
				{
					m_pFirePFX.SetActive(false);
				}

				if(Random.Range (0.0f, 1.0f) > 0.5f)
				{
					GetComponent<Animation>().Play("shot");
				}
				else
				{
					m_pRenderer.GetComponent<Renderer>().enabled = false;
					
					// Replace with sliced top half of object twisted
					GameObject tmpModel = (GameObject)GameObject.Instantiate(m_pZombieSlicedPrefab, new Vector3(this.transform.position.x + 40, this.transform.position.y, this.transform.position.z), Quaternion.identity);
				}
			}
		}
		else if(!m_bCollided && !m_bShot && !m_bCollidedWithArm)
		{
			if(m_fAnimationStartTimer > 0.0f)
			{
				m_fAnimationStartTimer -= Time.deltaTime;
			}
			else
			{
				m_bMoving = true;
			}
		}
	}

	// Spawn a set number of UI star/coins in the scene for effect
	void SpawnZombieUIBoolEffect(int p_iSize)
	{
		for(int i=0; i < p_iSize; i++)
		{
			// Random star spawning
			Vector3 tmpPos = transform.position + new Vector3(Random.Range(-15.0f, 15.0f), Random.Range(-50.0f, 50.0f), 0.0f);
			GameObject.Instantiate(m_pZombieCoin, tmpPos, Quaternion.identity);
		}
	}

	// Collider with something
	void OnCollisionEnter(Collision other)
	{
		// Once any hit flag is set, later cart contacts only play a collision sound.
		if(!m_bCollided && !m_bShot && !m_bCollidedWithArm)
		{
			if(other.transform.tag == "CartController")
			{
				// Zombie is not on the track so it may collided with one of the arms
				if(!m_bZombieOnTrack)
				{
					// Zombie used to skit the left and right hand colliders but 
					// the hand was always right of the the cart collider which meant 
					// only the right hand collider did any damage
					// Zombie is going to get skitted using the main cart collider only for now
					// and will check the state of the characters hand
					
					// First thing is to check what we are doing with our hands
					// If we are not reaching out we just collided with the cart
					if(m_pCart.GetCharacterAnimState() == CartControllor.CharacterAnimStates.REACH_RIGHT)
					{
						// We are reaching so was it with our weapon or our hand
						m_bCollidedWithArm = true; // Has the zombie collided with the player's arm
					}
					else if(m_pCart.GetCharacterAnimState() == CartControllor.CharacterAnimStates.REACH_LEFT)
					{
						// We are reaching so was it with our weapon or our hand
						m_bCollidedWithArm = true; // Has the zombie collided with the player's arm
					}
					else
					{
						m_bCollided = true; // Has the zombie collided with the player
					}
				}
				else
				{
					m_bCollided = true; // Has the zombie collided with the player
				}
			}
			else if(other.transform.tag == "RightHandCollider")
			{
				if(m_pCart.GetCharacterAnimState() == CartControllor.CharacterAnimStates.REACH_RIGHT)
				{
					m_bCollidedWithArm = true; // Has the zombie collided with the player's arm
				}
			}
			else if(other.transform.tag == "LeftHandCollider")
			{
				if(m_pCart.GetCharacterAnimState() == CartControllor.CharacterAnimStates.REACH_LEFT)
				{
						m_bCollidedWithArm = true; // Has the zombie collided with the player's arm
				}
			}
		}
		else
		{
			// Just play a collions SFX
			if(other.transform.tag == "CartController")
			{
				if(m_bSFXEnabled)
				{
					if(Random.Range (0.0f, 1.0f) > 0.5f)
					{
						GetComponent<AudioSource>().PlayOneShot(m_pCartCollisionSFX);
					}
					else
					{
						GetComponent<AudioSource>().PlayOneShot(m_pCartCollision2SFX);
					}
				}
			}
		}
	}

	// Used for shooting the zombie
	void OnTriggerEnter(Collider other)
	{
		// A bullet still counts after an arm hit, but Update has already stopped, so it is never
		// scored.
		if(m_bCollided || m_bShot)
		{
			return;
		}

		if(other.transform.tag == "Bullet")
		{
			m_bShot = true;
		}
	}

	// Signal the zombie is at the end of the track
	public void	SetZombieOnTrack()
	{
		m_bZombieOnTrack = true;
	}

	// Zombie hit with a gas star for instant explosive kill
	public void ExplodeZobmie()
	{
		m_pFirePFX.GetComponent<ParticleSystem>().Play();

		GetComponent<Animation>().Stop();
		m_bMoving = false;

		// Setting m_bShot makes IsAlive false and blocks later bullets. With m_bMoving cleared,
		// Update's shot branch never scores this kill again.
		m_bShot = true;
		m_pBloodSprayPFX.GetComponent<ParticleSystem>().Play();

		// Explosion kills go only to ChallengeManager, with no cart kill and no tutorial check.
		ChallengeManager.AddZombieKill(15);

		if(Random.Range (0.0f, 1.0f) > 0.7f)
		{
			if(m_bSFXEnabled)
			{
				GetComponent<AudioSource>().PlayOneShot(m_pBloodSpraySFX);
			}
		}

		if(Random.Range (0.0f, 1.0f) > 0.5f)
		{
			GetComponent<Animation>().Play("shot");
		}
		else
		{
			m_pRenderer.GetComponent<Renderer>().enabled = false;
			
			// Replace with sliced top half of object twisted
			GameObject tmpModel = (GameObject)GameObject.Instantiate(m_pZombieSlicedPrefab, new Vector3(this.transform.position.x + 25, this.transform.position.y, this.transform.position.z), Quaternion.identity);
		}
	}

	// Set the zombile particles
	public void SetFireZombie()
	{
		m_pFire02PFX.SetActive(true);

		m_bFireZombie = true;
	}

	// Used to check if this zombie is alive or not
	public bool IsAlive()
	{
		// Any hit, by the cart, an arm or a shot, counts as not alive.
		return !m_bShot && !m_bCollided && !m_bCollidedWithArm;
	}
}
