// Stand-in for UnityEngine Sprite, Font and Material (blank assets with a name; material values
// are kept), SpriteRenderer and TextMesh (hold what they would draw; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		internal Sprite() { }
	}

	public class Font : Object
	{
		internal Font() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector4> values = new Dictionary<string, Vector4>();

		internal Material() { }

		public void SetFloat(string name, float value) { values[name] = new Vector4(value, 0f, 0f, 0f); }
		public void SetVector(string name, Vector4 value) { values[name] = value; }
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool enabled { get; set; } = true;
		public Vector2 size { get; set; } = Vector2.one;
	}

	public class TextMesh : Component
	{
		string txt = "";

		public string text { get { return txt; } set { txt = value ?? ""; } }
	}
}
