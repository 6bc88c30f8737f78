/*
 * Flickers a Light between white and dark grey for two seconds after FlickerLight is called,
 * toggling at a random interval of 0.1 to 0.5 seconds chosen in Start. At the end it leaves the
 * light white or dark grey, as the caller requested.
 */
using UnityEngine;

public class DynamicLight : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		m_fFlashTime = Random.Range( 0.1f, 0.5f ) ;

		m_pFlickerColorLow = new Color( 0.2f, 0.2f, 0.2f, 1.0f ) ;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Duration starts at 2, so nothing happens until FlickerLight resets it; DisableLight sets
		// it back to 2 to stop the flicker.
		if( m_fFlashDuration < 2.0f )
		{
			m_fFlashDuration += Time.deltaTime ;

			if( m_fFlashTimer < m_fFlashTime )
			{
				m_fFlashTimer += Time.deltaTime ;
			}
			else
			{
				m_fFlashTimer = 0.0f ;

				// Toggle between white and darkened color
				if( this.GetComponent<Light>().color == Color.white )
				{
					this.GetComponent<Light>().color = m_pFlickerColorLow ;
				}
				else
				{
					this.GetComponent<Light>().color = Color.white ;
				}
			}

			if( m_fFlashDuration >= 2.0f )
			{
				if( m_bLightsOffAfterFlicker )
				{
					this.GetComponent<Light>().color = m_pFlickerColorLow ;
				}
				else
				{
					this.GetComponent<Light>().color = Color.white ;
				}
			}
		}

	}

	public void FlickerLight( bool p_bLightOffAfterFlicker )
	{
		m_fFlashDuration = 0.0f ;

		m_bLightsOffAfterFlicker = p_bLightOffAfterFlicker ;
	}

	/// <summary>
	/// Stops any flicker in progress and turns the light black.
	/// </summary>
	public void DisableLight()
	{
		m_fFlashDuration = 2.0f ;

		this.GetComponent<Light>().color = Color.black ;
	}


	private float m_fFlashTimer ;
	private float m_fFlashTime ;
	private float m_fFlashDuration = 2.0f ;

	bool m_bLightsOffAfterFlicker = false ;

	Color m_pFlickerColorLow ;

}
