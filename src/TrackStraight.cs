/*
 * Holds a track piece's end marker and its dynamic lights. It passes flicker and disable requests
 * to the DynamicLight component on each listed light, with the flag unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackStraight : MonoBehaviour 
{
	public GameObject m_pEndTarget;
	public List<GameObject> m_lDynamicLights;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void FlickerLights(bool p_bLightOffAfterFlicker)
	{
		foreach(GameObject obj in m_lDynamicLights)
		{
			obj.GetComponent<DynamicLight>().FlickerLight(p_bLightOffAfterFlicker);
		}
	}

	public void DisableLights()
	{
		foreach(GameObject obj in m_lDynamicLights)
		{
			obj.GetComponent<DynamicLight>().DisableLight();
		}
	}
}
