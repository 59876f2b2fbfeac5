// Engine stand-in, not Unity: immediate-mode GUI calls that draw nothing but record what each OnGUI drew for
// the host, and answer the host's button presses and slider values.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public float fixedHeight;
		public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState(), hover = new GUIStyleState();

		public float lineHeight { get { return fontSize; } }
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle(), box = new GUIStyle(), button = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle();
	}

	public class GUILayoutOption
	{
	}

	public enum FontStyle { Normal }

	public enum TextAnchor { LowerCenter }

	public static class GUIUtility
	{
		public static int hotControl;
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Host.Button(text);
		}
	}

	public static class GUILayout
	{
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return Host.Button(text);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return Host.Button(text);
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			Host.Label(text);
		}

		public static void Box(string text, params GUILayoutOption[] options)
		{
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return Host.Slider(value, leftValue, rightValue);
		}

		public static void Space(float pixels)
		{
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}
	}
}
