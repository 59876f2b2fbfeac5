using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every asset of the theme. SpriteColliders maps each sprite that the game sizes to the theme's reference
/// collider for it: each reference collider sits on an object whose SpriteRenderer shows that sprite. It is
/// built by Init the first time it is read.
/// </summary>
public class ThemeContainer : MonoBehaviour
{
	public Sprite PlayerSprite, playerHookedSprite, hookArmSprite, WallSprite, FloorSprite, backgroundSprite, statsPannel32x32Background;
	public List<Sprite> targetSprites, statsIcons;
	public List<AnimationClip> hookedAnimations, targetIdleAnimations;
	public AnimationClip playerAnimation, explosiveDeathClip;
	public AudioClip wallHitSoundClip, disarmTimerSoundClip, explodeSoundClip, fallingSoundClip, extendSoundClip, hookedSoundClip, lifeGiverSoundClip, agilityTimerSoundClip, clickSoundClip, musicSoundClip;
	public List<Texture2D> buttonTextures;
	public Texture2D titleTexture;
	public Font font;
	public GameObject decorationsPrefab, deathSummaryPannel, adPrefab;
	public float targetSizeBias = 1, wallHitClipHeight = 1, screenWidthToFontSizeRation = 20;
	public List<Collider2D> referenceColliders;

	private Dictionary<Sprite, Collider2D> spriteColliders;

	public Dictionary<Sprite, Collider2D> SpriteColliders
	{
		get
		{
			if (spriteColliders == null)
				Init();
			return spriteColliders;
		}
	}

	public void Init()
	{
		spriteColliders = new Dictionary<Sprite, Collider2D>();
		foreach (Collider2D reference in referenceColliders)
		{
			spriteColliders[reference.GetComponent<SpriteRenderer>().sprite] = reference;
		}
	}
}
