/*
 * Shows one or two splash images in turn, each fading from full opacity to nothing, then loads the
 * endless_level scene. OnGUI does all the work. It draws the current image and lowers the shared
 * alpha. At zero it resets the alpha and moves to the next state, and with no second texture it
 * goes straight to the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour 
{
	public Texture m_tSplash;
	public Texture m_tSplash02;

	private enum SPLASH_STATES{
		eSPLASH_01,
		eSPLASH_02,
		eNONE
	}

	private float m_fSplashAlpha;
	/// <summary>
	/// The state starts at eSPLASH_01 because that is the enum's zero value.
	/// </summary>
	private SPLASH_STATES m_eCurrentState;

	// Use this for initialization
	void Start () 
	{
		m_fSplashAlpha = 1.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnGUI()
	{
		switch(m_eCurrentState)
		{
			case SPLASH_STATES.eSPLASH_01:
			{
				if(m_fSplashAlpha > 0.0f)	
				{
					GUI.color = new Color(1,1,1,m_fSplashAlpha);
					// This draws a square as wide as the screen, centred vertically.
					GUI.DrawTexture(new Rect(0,Screen.height/2 - Screen.width/2, Screen.width, Screen.width ), m_tSplash, ScaleMode.StretchToFill);
					// Alpha drops 0.1 for each second of frame time on every OnGUI call. At one
					// call per frame, a fade takes about ten seconds.
					m_fSplashAlpha -= 0.1f * Time.deltaTime;
				}
				else
				{
					m_fSplashAlpha = 1.0f;
					// Resetting the alpha first means the second image starts fully opaque.
					if(m_tSplash02)
					{
						GUI.color = new Color(1,1,1,1);
						m_eCurrentState = SPLASH_STATES.eSPLASH_02;
					}
					else
					{
						m_eCurrentState = SPLASH_STATES.eNONE;
						GotoGame();
					}
				}
			}
			break;
			case SPLASH_STATES.eSPLASH_02:
			{
				if(m_fSplashAlpha > 0.0f)	
				{
					GUI.color = new Color(1,1,1,m_fSplashAlpha);
					GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_tSplash02, ScaleMode.StretchToFill);
					m_fSplashAlpha -= 0.1f * Time.deltaTime;
				}
				else
				{
					m_eCurrentState = SPLASH_STATES.eNONE;
					GUI.color = new Color(1,1,1,1);
					GotoGame();
				}
			}
			break;
		}
	}

	void GotoGame()
	{
		SceneManager.LoadScene("endless_level");
	}
}
