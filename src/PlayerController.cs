/*
 * Shows and hides the player's hands and weapons, and spawns bullets while firing. FireUzi shows
 * the gun and turns firing on, and Update then launches a bullet prefab from the gun about every
 * 0.05 seconds. PauseShooting stops the fire and its sound. HideCharacterWeapons does the same and
 * also hides both swords and the gun.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour 
{
	public GameObject m_pLeftHand;
	public GameObject m_pRightHand;
	public GameObject m_pLeftHandSword;
	public GameObject m_pRightHandSword;
	public GameObject m_pUziGun;
	public GameObject m_pBulletPrefab;

	private bool m_bFiring;
	private float m_fFireTimer;

	// Use this for initialization
	void Start () 
	{
		// This is a hack because the player starts out backwards in the game and the camera 
		// puts itself facing forwards.
		transform.Rotate(0,180,0);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_bFiring)
		{
			if(m_fFireTimer < 0.05f)
			{
				m_fFireTimer += Time.deltaTime;
			}
			else
			{
				m_fFireTimer = 0;

				// The sideways push is random within plus or minus 2000 and the vertical push is
				// zero. The forward push is 100000 times the z part of the player's facing, so it
				// changes sign when the player faces backward along z.
				Vector3 force = new Vector3(Random.Range(-2000f,2000f), 0, 100000 * transform.forward.z);
				GameObject ball = (GameObject)Instantiate(m_pBulletPrefab, m_pUziGun.transform.position, Quaternion.identity);
				ball.GetComponent<Rigidbody>().AddForce(force);
			}
		}
	}

	public void HideCharacterWeapons()
	{
		m_pLeftHandSword.SetActive(false);
		m_pRightHandSword.SetActive(false);
		m_pUziGun.SetActive(false);
		GetComponent<AudioSource>().Stop();
		m_bFiring = false;
	}

	public void ShowCharacterSwords()
	{
		m_pLeftHandSword.SetActive(true);
		m_pRightHandSword.SetActive(true);
	}

	public void DisableHands()
	{
		m_pLeftHand.SetActive(false);
		m_pRightHand.SetActive(false);
	}

	public void EnableHands()
	{
		m_pLeftHand.SetActive(true);
		m_pRightHand.SetActive(true);
	}

	/// <summary>
	/// The flag lets a caller resume firing without restarting the sound.
	/// </summary>
	public void FireUzi(bool p_bPlayUziAudio)
	{
		if(p_bPlayUziAudio)
		{
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().volume = 0.1f;
		}
		m_pUziGun.SetActive(true);
		m_bFiring = true;
	}

	/// <summary>
	/// The gun stays visible here. Only HideCharacterWeapons hides it.
	/// </summary>
	public void PauseShooting()
	{
		GetComponent<AudioSource>().Stop();
		m_bFiring = false;
	}
}
