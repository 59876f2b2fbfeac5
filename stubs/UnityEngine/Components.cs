// Engine stand-in, not Unity: cameras, renderers, sound, animators and text, with no rendering, animation
// playback or audio output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Array.Find(FindObjectsOfType<Camera>(), c => c.gameObject.tag == "MainCamera"); }
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Screen pixels from the bottom left to world units, for an orthographic view over the whole screen.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (point.x / Screen.width * 2 - 1) * orthographicSize * aspect,
				centre.y + (point.y / Screen.height * 2 - 1) * orthographicSize, centre.z + point.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 centre = transform.position;
			return new Vector3(((point.x - centre.x) / (orthographicSize * aspect) + 1) * Screen.width / 2,
				((point.y - centre.y) / orthographicSize + 1) * Screen.height / 2, point.z - centre.z);
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		/// <summary>The sprite's bounds, placed at the position and sized by the lossy scale.</summary>
		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				Vector3 scale = transform.lossyScale;
				Vector3 size = Vector3.Scale(sprite.bounds.size, scale);
				return new Bounds(transform.position + Vector3.Scale(sprite.bounds.center, scale), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		/// <summary>Logs the clip (or, with none, the object) for the host.</summary>
		public void Play()
		{
			isPlaying = true;
			Host.sounds.Add(clip != null ? clip.name : name);
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		/// <summary>The triggers set, in order.</summary>
		public List<string> triggers;

		public void SetTrigger(string name)
		{
			if (triggers == null)
				triggers = new List<string>();
			triggers.Add(name);
		}
	}

	public class RuntimeAnimatorController : Object
	{
		AnimationClip[] clips;

		public RuntimeAnimatorController(params AnimationClip[] clips)
		{
			this.clips = clips;
		}

		/// <summary>The clips that play, overrides applied.</summary>
		public virtual AnimationClip[] animationClips { get { return clips; } }
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		Dictionary<AnimationClip, AnimationClip> overrides = new Dictionary<AnimationClip, AnimationClip>();
		public RuntimeAnimatorController runtimeAnimatorController;

		/// <summary>The clips of the base controller.</summary>
		public AnimationClipPair[] clips
		{
			get { return Array.ConvertAll(runtimeAnimatorController.animationClips, c => new AnimationClipPair { originalClip = c }); }
		}

		public AnimationClip this[AnimationClip original]
		{
			get { return overrides.ContainsKey(original) ? overrides[original] : null; }
			set { overrides[original] = value; }
		}

		public override AnimationClip[] animationClips
		{
			get { return Array.ConvertAll(runtimeAnimatorController.animationClips, c => this[c] ?? c); }
		}
	}

	public class AnimationClipPair
	{
		public AnimationClip originalClip;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Font font;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Sprite : Object
	{
		public Bounds bounds;

		/// <summary>A blank sprite of this size in world units, centred on its pivot.</summary>
		public Sprite(string name, float width, float height)
		{
			this.name = name;
			bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
		}
	}

	public class Texture2D : Object
	{
		public int width, height;
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixels(Color[] colors)
		{
			pixels = (Color[])colors.Clone();
		}

		public void Apply()
		{
		}

		/// <summary>The block's pixels, row by row from the bottom.</summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int i = 0; i < block.Length; i++)
				block[i] = pixels[(y + i / blockWidth) * width + x + i % blockWidth];
			return block;
		}
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AnimationClip : Object
	{
		public float length;

		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public void SetVector(string propertyName, Vector4 vector)
		{
			vectors[propertyName] = vector;
		}
	}
}
