/*
 * Turns the shield pickup about its up axis at 100 degrees a second.
 */
using UnityEngine;

public class ShieldPowerup : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
		transform.Rotate(Vector3.up, 100 * Time.deltaTime);
	}
}
