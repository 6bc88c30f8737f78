using UnityEngine;

public class Coin : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only the render child spins, at 100 degrees per second around its forward axis.
		if( m_pCoinRender != null )
			m_pCoinRender.transform.Rotate( Vector3.forward, 100.0f * Time.deltaTime ) ;
	}

	void OnPFXFinished()
	{
		Destroy( this.gameObject, 0.0f ) ;
	}

	/// <summary>
	/// Plays the sparkle and then destroys the whole object. Coin-tagged objects wait 0.15 s and
	/// others wait 0.3 s so the effect can show. Without a spark object, nothing is destroyed.
	/// </summary>
	public void PlayCoinPFX()
	{
		// Make sparkle effect active
		if( m_pCoinSparkObj != null )
		{
			m_pCoinSparkObj.GetComponent<ParticleSystem>().Play() ;

			if( this.tag == "Coin" )
			{
				// Invoke looks the method up by name, so renaming OnPFXFinished breaks this
				// silently.
				Invoke( "OnPFXFinished", 0.15f ) ;
			}
			else // Powerup
			{
				Invoke( "OnPFXFinished", 0.3f ) ;
			}
		}
	}

	public GameObject m_pCoinSparkObj ;
	public Renderer m_pCoinRender ;
}
