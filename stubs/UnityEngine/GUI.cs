// Stand-in for the Unity engine: immediate-mode GUI without drawing; each frame's calls are recorded and queued presses answered.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum ScaleMode { ScaleToFit = 2 }

	[System.Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
	}

	[System.Serializable]
	public class GUIStyle
	{
		public string name = "";
		public RectOffset padding = new RectOffset();
		public float fixedWidth;
		public float fixedHeight;

		public GUIStyle() { }

		public GUIStyle(string name) { this.name = name; }
	}

	public class GUISkin
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle button = new GUIStyle("button");
		public GUIStyle label = new GUIStyle("label");
		public GUIStyle window = new GUIStyle("window");

		public GUIStyle GetStyle(string styleName)
		{
			if (customStyles != null)
				foreach (GUIStyle style in customStyles)
					if (style != null && style.name == styleName) return style;
			return new GUIStyle(styleName);
		}
	}

	[System.Serializable]
	public class GUIContent
	{
		public string text = "";
		public Texture image;

		public GUIContent() { }

		public GUIContent(string text) { this.text = text; }

		public GUIContent(string text, Texture image)
		{
			this.text = text;
			this.image = image;
		}
	}

	public class GUILayoutOption { }

	public static class GUIUtility
	{
		/// <summary>
		/// Always 0 in this stub, while Unity returns the id of the control that currently holds
		/// the mouse.
		/// </summary>
		public static int hotControl { get { return 0; } }
	}

	public static class Screen
	{
		/// <summary>
		/// This stub gives a fixed 1024 by 768 screen; Unity reports the real size of the screen or
		/// game view.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	// One recorded GUI call of a frame.
	public class GUIRecord
	{
		public string kind;
		public string text;
		public string image;
		public string style;
		public bool enabled;

		public override string ToString()
		{
			StringBuilder line = new StringBuilder(kind);
			if (text != null) line.Append(" [").Append(text).Append(']');
			if (!string.IsNullOrEmpty(image)) line.Append(" image=").Append(image);
			if (!string.IsNullOrEmpty(style)) line.Append(" style=").Append(style);
			if (kind == "button" && !enabled) line.Append(" (off)");
			return line.ToString();
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		class Press
		{
			public string text;
			public int n;
			public int seen;
			public bool done;
			public bool hit;
		}

		public static bool enabled = true;
		static readonly GUISkin defaultSkin = new GUISkin();
		static GUISkin currentSkin = defaultSkin;

		// Setting null goes back to the default skin, as in Unity.
		public static GUISkin skin
		{
			get { return currentSkin; }
			set { currentSkin = value ?? defaultSkin; }
		}

		public static List<GUIRecord> lastFrame = new List<GUIRecord>();
		static List<GUIRecord> current = new List<GUIRecord>();
		static List<Press> queued = new List<Press>();
		static List<Press> active = new List<Press>();

		// Engine hooks.

		public static void BeginFrame()
		{
			current = new List<GUIRecord>();
			active = queued;
			queued = new List<Press>();
		}

		public static void BeginOnGUI()
		{
			enabled = true;
			skin = defaultSkin;
		}

		public static void EndFrame()
		{
			lastFrame = current;
			current = new List<GUIRecord>();
			foreach (Press press in active)
				if (!press.hit) System.Console.WriteLine("press: no enabled button " + press.text);
			active = new List<Press>();
		}

		public static void QueuePress(string text, int n = 1)
		{
			queued.Add(new Press { text = text, n = n });
		}

		public static string Describe()
		{
			List<string> lines = new List<string>();
			foreach (GUIRecord record in lastFrame) lines.Add(record.ToString());
			return string.Join("\n", lines);
		}

		// Recording.

		internal static void Record(string kind, string text, Texture image, GUIStyle style)
		{
			current.Add(new GUIRecord {
				kind = kind,
				text = text,
				image = image != null ? image.name : null,
				style = style != null ? style.name : null,
				enabled = enabled
			});
		}

		internal static bool RecordButton(string text, Texture image, GUIStyle style)
		{
			Record("button", text, image, style);
			GUIRecord record = current[current.Count - 1];
			bool pressed = false;
			foreach (Press press in active)
			{
				if (press.done) continue;
				if (press.text != record.text && press.text != record.image && press.text != record.style) continue;
				press.seen++;
				if (press.seen < press.n) continue;
				press.done = true;
				if (enabled)
				{
					press.hit = true;
					pressed = true;
				}
			}
			return pressed;
		}

		// Calls made by the scripts.

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			// Nothing is drawn and the position is ignored. The result is true only when a press
			// queued through QueuePress matches this button's text, image name or style name on
			// its nth match in the frame. Unity returns true when the user clicks the button.
			return RecordButton(text, null, style);
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return RecordButton(content != null ? content.text : "", content != null ? content.image : null, style);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("label", text, null, style);
		}

		public static void Label(Rect position, Texture image)
		{
			Record("label", "", image, skin.label);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("texture", null, image, null);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			Record("texture", null, image, null);
		}

		/// <summary>
		/// Calls func straight away and returns clientRect unchanged, while Unity runs the window
		/// function in its own pass and returns the rect as moved by dragging.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Record("window", text, null, style);
			func(id);
			return clientRect;
		}

		/// <summary>
		/// Does nothing here; in Unity it lets the user drag the window.
		/// </summary>
		public static void DragWindow() { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }

		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }

		/// <summary>
		/// Returns the position it was given, while Unity returns it as changed by the user's
		/// scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			return scrollPosition;
		}

		public static void EndScrollView() { }

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Record("label", text, null, GUI.skin.label);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record("label", text, null, style);
		}

		public static void Label(Texture image, params GUILayoutOption[] options)
		{
			GUI.Record("label", "", image, GUI.skin.label);
		}

		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record("label", "", image, style);
		}

		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record("label", content != null ? content.text : "", content != null ? content.image : null, style);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.RecordButton(text, null, GUI.skin.button);
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.RecordButton(text, null, style);
		}

		public static bool Button(Texture image, params GUILayoutOption[] options)
		{
			return GUI.RecordButton("", image, GUI.skin.button);
		}

		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.RecordButton("", image, style);
		}

		public static bool Button(GUIContent content, params GUILayoutOption[] options)
		{
			return Button(content, GUI.skin.button, options);
		}

		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.RecordButton(content != null ? content.text : "", content != null ? content.image : null, style);
		}

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			return GUI.Window(id, screenRect, func, text, GUI.skin.window);
		}
	}
}
