/*
 * Holds the scene's audio sources behind static properties that read through the instance set in
 * Awake. Other classes can then call, for example, SoundManager.NinjaSound.Play() without holding
 * a reference.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
	public static SoundManager instance;
	
	[SerializeField] AudioSource fallingSound, explodeSound, bounceSound, clickSoundSource, extendSoundSource, hookedSound, lifeGiverSound, disarmedSound, ninjaSound;
	
	public static AudioSource FallingSound { get { return instance.fallingSound; } }
	public static AudioSource ExplodeSound { get { return instance.explodeSound; } }
	public static AudioSource BounceSound { get { return instance.bounceSound; } }
	
	public static AudioSource ClickSoundSource { get { return instance.clickSoundSource; } }
	public static AudioSource ExtendSoundSource { get { return instance.extendSoundSource; } }
	public static AudioSource HookedSound { get { return instance.hookedSound; } }
	public static AudioSource LifeGiverSound { get { return instance.lifeGiverSound; } }
	public static AudioSource DisarmedSound { get { return instance.disarmedSound; } }
	public static AudioSource NinjaSound { get { return instance.ninjaSound; } }
	// Use this for initialization
	
	
	void Awake () 
	{
		// Every static property reads through this field, so they work only after this Awake has
		// run; a later SoundManager replaces it.
		instance = this;
	}
}
