// Ad network stand-in: the base of the ad networks' messengers.
using UnityEngine;

public class LP_AdsMessager : MonoBehaviour
{
}
