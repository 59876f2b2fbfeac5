using UnityEngine;

public static class ButtonSound
{
	/// <summary>
	/// Plays the clip on the click sound source when the button was pressed, and returns pressed.
	/// </summary>
	public static bool Play(this bool pressed, AudioClip clip)
	{
		if (pressed)
		{
			SoundManager.ClickSoundSource.clip = clip;
			SoundManager.ClickSoundSource.Play();
		}
		return pressed;
	}
}
