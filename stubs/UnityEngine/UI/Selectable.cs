// Stand-in for UnityEngine.UI Selectable, Button, InputField and Dropdown. Pointer events come from
// EngineHost.Pointer; a click on an active, enabled Button invokes onClick.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }

		internal override void OnAdded() { RectTransform.Ensure(gameObject); base.OnAdded(); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent click = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return click; } set { click = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled)
				onClick.Invoke();
		}
	}

	public class InputField : Selectable
	{
		string txt = "";

		public string text { get { return txt; } set { txt = value ?? ""; } }
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text { get; set; }

			public OptionData(string text) { this.text = text; }
		}

		List<OptionData> list = new List<OptionData>();
		int index;
		Text caption;

		public List<OptionData> options { get { return list; } set { list = value; } }

		/// <summary>The label showing the chosen option: a child "Label" Text made on first use.</summary>
		public Text captionText
		{
			get
			{
				if (caption == null)
				{
					GameObject label = new GameObject("Label");
					label.transform.SetParent(transform, false);
					caption = label.AddComponent<Text>();
				}
				return caption;
			}
			set { caption = value; }
		}

		/// <summary>Index of the chosen option, kept inside the options; setting it shows that option.</summary>
		public int value
		{
			get { return index; }
			set
			{
				index = Mathf.Clamp(value, 0, Mathf.Max(0, list.Count - 1));
				if (list.Count > 0)
					captionText.text = list[index].text;
			}
		}
	}
}
