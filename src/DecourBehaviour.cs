/*
 * Holds whether a decoration is drawn behind or in front.
 */
using UnityEngine;

public class DecourBehaviour : MonoBehaviour
{
	public enum DecorationType { Background, Foreground }

	public DecorationType type;
}
