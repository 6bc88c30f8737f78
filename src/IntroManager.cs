/*
 * Plays the intro. StartIntro shows the starting horde, puts the camera behind the player and
 * turns the background white. Update then activates the listed explosions in order, about one
 * every tenth of a second. One tick after the last explosion, the background turns black, the
 * camera moves in front of the player and the cart starts its run.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroManager : MonoBehaviour 
{
	public List<GameObject> m_lExplosions;
	public GameObject m_pStartingHorde;
	public GameObject m_pCart;

	private int m_iCurrentExplosionIndex;
	private float m_fExplosionIndexTimer;
	private bool m_bIntroRunning;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_bIntroRunning)
		{
			// The reset frame adds no time, so each explosion waits at least 0.1 seconds plus one
			// frame.
			if(m_fExplosionIndexTimer < 0.1f)
			{
				m_fExplosionIndexTimer += Time.deltaTime;
			}
			else
			{
				m_fExplosionIndexTimer = 0;
				BlowCurrentExplosionIndex();
			}
		}
	}

	public void StartIntro()
	{
		m_bIntroRunning = true;
		m_pStartingHorde.SetActive(true);
		Camera.main.GetComponent<FellowCamera>().ViewBehindPlayer();
		Camera.main.GetComponent<Camera>().backgroundColor = Color.white;
	}

	void BlowCurrentExplosionIndex()
	{
		// This branch runs one tick after the last explosion, so three explosions end the intro on
		// the fourth firing.
		if(m_iCurrentExplosionIndex >= m_lExplosions.Count)
		{
			Camera.main.GetComponent<Camera>().backgroundColor = Color.black;
			Camera.main.GetComponent<FellowCamera>().ViewInFrontOfPlayer();
			m_pCart.GetComponent<CartControllor>().StartRun();
			m_bIntroRunning = false;
		}
		else
		{
			m_lExplosions[m_iCurrentExplosionIndex].SetActive(true);
			m_iCurrentExplosionIndex++;
		}
	}
}
