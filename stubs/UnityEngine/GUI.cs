// Stand-in for the Unity engine (not Unity): GUI elements, textures, fonts and Resources. Nothing is rendered;
// sizes are worked out from the settings, and what is drawn is recorded.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect() { return new Rect(); }

		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public float lineSpacing = 1;
		public Vector2 pixelOffset;

		// Each character is taken as half the font size wide, each line as the font size times the spacing high.
		public override Rect GetScreenRect()
		{
			string[] lines = text.Split('\n');
			return new Rect(transform.position.x * Screen.width + pixelOffset.x, transform.position.y * Screen.height + pixelOffset.y,
				lines.Max(l => l.Length) * fontSize / 2f, lines.Length * fontSize * lineSpacing);
		}

		public override string ToString() { return "text \"" + text + "\" font " + (font ? font.name : "none") + " size " + fontSize; }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		public override Rect GetScreenRect()
		{
			return new Rect(transform.position.x * Screen.width + pixelInset.x, transform.position.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}

		public override string ToString() { return "texture " + (texture ? texture.name : "none"); }
	}

	public class GUIStyle
	{
		public static GUIStyle none = new GUIStyle();
	}

	public static class GUI
	{
		internal static readonly List<string> drawn = new List<string>();

		public static bool Button(Rect position, Texture image, GUIStyle style = null) { return Button(position, "texture " + (image ? image.name : "none")); }

		// True when the mouse button went up inside the rectangle; GUI space has y down from the top.
		public static bool Button(Rect position, string text)
		{
			drawn.Add("button " + text + " " + position);
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }

		// A PNG keeps its width and height in bytes 16 to 23, big-endian.
		internal void ReadPngSize(byte[] png)
		{
			width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
			height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Font : Object
	{
		public string[] fontNames;
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		// A file under the host's resources folder, whatever its extension; null when there is none.
		public static Object Load(string path)
		{
			string dir = Path.Combine(Engine.resources, Path.GetDirectoryName(path));
			string name = Path.GetFileName(path);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
			if (file == null)
				return null;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
					Texture2D texture = new Texture2D(0, 0) { name = name };
					texture.ReadPngSize(File.ReadAllBytes(file));
					return texture;
				case ".ttf":
				case ".otf":
					return new Font { name = name, fontNames = new[] { name } };
				default:
					return new TextAsset { name = name, text = File.ReadAllText(file) };
			}
		}
	}
}
