// Ad network stand-in: the AdColony messenger, pointed at the scene's ad interface object.
using UnityEngine;

public class LP_AdColony : LP_AdsMessager
{
	public GameObject AdInterface;
}
