using UnityEngine;

/// <summary>
/// Holds a rotation value for this waypoint; it has no behaviour.
/// </summary>
public class track_waypoint : MonoBehaviour 
{
	public Vector3 m_vRotation;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
