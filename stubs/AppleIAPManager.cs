// Stand-in for the app store's purchase manager, which is not rebuilt here: a purchase always answers unpaid and
// grants nothing.
using UnityEngine;

public class AppleIAPManager : MonoBehaviour
{
	/// <summary>The store answers unpaid here, so nothing is granted.</summary>
	public void BuyConsumable()
	{
		Debug.Log("AppleIAPManager: no purchase was made");
	}
}
