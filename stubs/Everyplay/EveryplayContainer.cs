// Recording service stand-in: the scene object that holds the recording service.
using UnityEngine;

public class EveryplayContainer : MonoBehaviour
{
}
