// Stand-in for the app store's purchase manager, which is not rebuilt here: a purchase always answers unpaid and
// grants nothing. Only a test's own call may set it to answer paid.
using UnityEngine;

public class AppleIAPManager : MonoBehaviour
{
	public static bool s_bAnswerPaid = false;

	/// <summary>Returns whether the store says the purchase was paid; unpaid here, so nothing is granted.</summary>
	public bool BuyConsumable()
	{
		if (!s_bAnswerPaid)
			Debug.Log("AppleIAPManager: no purchase was made");
		return s_bAnswerPaid;
	}
}
