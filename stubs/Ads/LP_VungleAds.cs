// Ad network stand-in: the Vungle messenger, pointed at the scene's ad interface object.
using UnityEngine;

public class LP_VungleAds : LP_AdsMessager
{
	public GameObject AdInterface;
}
