// Stand-in for UnityEngine.UI Graphic, MaskableGraphic, Text and Image: they hold what they would
// draw (text, sprite, colour, fill); nothing is drawn. EngineHost.Texts lists what the screen shows.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		Color col = Color.white;
		Material mat;

		public Color color { get { return col; } set { col = value; } }
		public Material material { get { return mat ?? (mat = new Material { name = name }); } set { mat = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		internal override void OnAdded() { RectTransform.Ensure(gameObject); base.OnAdded(); }
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		string txt = "";

		public string text { get { return txt; } set { txt = value ?? ""; } }
		public Font font { get; set; }
	}

	public class Image : MaskableGraphic
	{
		float fill = 1f;

		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}
}

namespace EngineHost
{
	public static class Texts
	{
		/// <summary>Every active, enabled Text and TextMesh as (object path, text),.</summary>
		public static List<KeyValuePair<string, string>> All()
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			foreach (Text t in Object.FindObjectsOfType<Text>())
				if (t.isActiveAndEnabled)
					list.Add(new KeyValuePair<string, string>(Path(t.transform), t.text));
			foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>())
				list.Add(new KeyValuePair<string, string>(Path(t.transform), t.text));
			return list;
		}

		public static string Path(Transform t)
		{
			return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
		}
	}
}
