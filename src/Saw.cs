/*
 * Spins the saw 200 degrees a second about x. On Awake it enables the parent's audio only if UI
 * sound effects are on.
 */
using UnityEngine;

public class Saw : MonoBehaviour 
{
	void Awake () 
	{
		if(!GameObject.Find("UI").GetComponent<GameUI>().IsSFXEnabled())
		{
			transform.parent.GetComponent<AudioSource>().enabled = false;
		}
		else
		{
			transform.parent.GetComponent<AudioSource>().enabled = true;
		}
	}

	void Update () 
	{
		float revsPerSecond = 200;
		transform.Rotate(Vector3.right, revsPerSecond * Time.deltaTime);
	}
}
