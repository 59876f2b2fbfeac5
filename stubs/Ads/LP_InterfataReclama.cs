// Ad network stand-in: the scene's ad interface object. No ad network is here, so no ad is shown and no
// points are paid.
using UnityEngine;

public class LP_InterfataReclama : MonoBehaviour
{
	public string adValue = "0";

	public void OnClickYes()
	{
		Debug.Log("Ads: no ad network here, so no ad is shown and no points are paid");
	}

	public void OnClickNo()
	{
		Debug.Log("Ads: the ad was declined");
	}
}
