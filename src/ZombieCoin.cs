/*
 * Draws a red-tinted coin icon that starts at the object's screen position and flies toward the
 * right edge, 80% of the way down. It shrinks by 3% and speeds up by 10% on each OnGUI call. Once
 * it passes 85% of the screen width, the object is destroyed.
 */
using UnityEngine;

public class ZombieCoin : MonoBehaviour 
{
	public Texture m_pZCoinTexture;

	private Vector2 m_vCoinPos;
	private Vector2 m_vCoinSize;
	private float m_fVelocity = 50;
	
	// Use this for initialization
	void Start () 
	{
		m_vCoinSize = new Vector2(Screen.width * Random.Range(0.02f, 0.05f), Screen.width * Random.Range(0.02f, 0.05f));
		m_vCoinPos = Camera.main.WorldToScreenPoint(transform.position);
		// WorldToScreenPoint measures y from the bottom but GUI measures it from the top, so y is
		// flipped.
		m_vCoinPos.y = Screen.height - m_vCoinPos.y;
	}

	// Update is called once per frame
	void Update () 
	{
		
	}

	void OnGUI()
	{
		// The direction is recomputed on each call from the current position, so the coin keeps
		// aiming at the fixed target.
		Vector2 Direction = new Vector2(Screen.width, Screen.height * 0.8f) - m_vCoinPos;
		Direction.Normalize();
		
		GUI.color = new Color(1,0,0,0.9f);
		GUI.DrawTexture(new Rect(m_vCoinPos.x, m_vCoinPos.y, m_vCoinSize.x, m_vCoinSize.y), m_pZCoinTexture);
		m_vCoinPos += new Vector2(Direction.x * m_fVelocity * Time.deltaTime, Direction.y * m_fVelocity * Time.deltaTime);
		m_vCoinSize *= 0.97f;
		m_fVelocity *= 1.1f;

		if(m_vCoinPos.x >= (Screen.width * 0.85f))
		{
			Destroy(this.gameObject);
		}
	}
}
