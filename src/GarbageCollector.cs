/*
 * Destroys each object whose collider enters this trigger, except one tagged CartController, which
 * it logs a warning about and leaves alone.
 */
using UnityEngine;

public class GarbageCollector : MonoBehaviour
{
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}

	void OnTriggerEnter(Collider p_pCollider)
	{
		if(p_pCollider.transform.tag == "CartController")
		{
			Debug.LogWarning("The garbage collector is trying to eat the cart controller");
			return;
		}
		Destroy(p_pCollider.gameObject);
	}
}
