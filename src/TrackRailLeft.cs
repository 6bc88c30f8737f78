using UnityEngine;

/// <summary>
/// Holds the end target of a left rail piece.
/// </summary>
public class TrackRailLeft : MonoBehaviour 
{
	public GameObject m_pEndTarget;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
