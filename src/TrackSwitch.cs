/*
 * Holds the waypoints of a track switch and, at Start, may activate one of its two blockers at
 * random.
 */
using UnityEngine;

public class TrackSwitch : MonoBehaviour 
{
	public GameObject m_pSwitchTarget;
	public GameObject m_pSwitchTargetLeft;
	public GameObject m_pSwitchTargetLeft02;
	public GameObject m_pSwitchTargetLeft03;
	public GameObject m_pSwitchTargetLeftEnd;
	public GameObject m_pSwitchTargetRight;
	public GameObject m_pSwitchTargetRight02;
	public GameObject m_pSwitchTargetRight03;
	public GameObject m_pSwitchTargetRight04;
	public GameObject m_pSwitchTargetRightEnd;
	public GameObject m_pBlockerLeft;
	public GameObject m_pBlockerRight;

	// Use this for initialization
	void Start () 
	{
		// Half the time no blocker appears. Otherwise left or right each gets even odds, so each
		// side is blocked about a quarter of the time.
		float rand = Random.Range(0f, 1f);

		if(rand > 0.5f)
		{
			rand = Random.Range(0f, 1f);
			if(rand > 0.5f)
			{
				m_pBlockerLeft.SetActive(true);
			}
			else
			{
				m_pBlockerRight.SetActive(true);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void TunnelCollapsing()
	{
		
	}
}
