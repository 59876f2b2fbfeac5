using UnityEngine;

/// <summary>
/// The death summary panel: the score text, the panel's own camera, and the sprites whose bounds place its
/// four buttons.
/// </summary>
public class DeathPannelContainer : MonoBehaviour
{
	public TextMesh scoreMesh;
	public Camera myCamera;
	public Renderer closeButton, watchReplayButton, watchvidsButton, shareButton;
}
