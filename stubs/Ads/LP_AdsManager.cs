// Ad network stand-in: takes the ad networks' messengers in turn and offers each one's rewarded ad through
// the game's own question screen.
using UnityEngine;

public class LP_AdsManager : MonoBehaviour
{
	public static LP_AdsManager instance;
	public LP_AdsMessager[] adMessagers;
	public int lastMessengerID;

	void Awake()
	{
		instance = this;
		adMessagers = GetComponentsInChildren<LP_AdsMessager>();
	}

	public void ShowAd_Cyclic()
	{
		lastMessengerID = (lastMessengerID + 1) % adMessagers.Length;
		EnvironmentManager.instance.CurrentMenu = EnvironmentManager.Menu.AdInterface;
	}
}
