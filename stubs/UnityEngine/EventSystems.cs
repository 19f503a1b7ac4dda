// Stand-in for UnityEngine.EventSystems: pointer event data and handler interfaces. The host
// delivers presses to a chosen GameObject through EngineHost.Pointer (there is no raycasting).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }

		internal PointerEventData() { }
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace EngineHost
{
	/// <summary>Pointer presses on a GameObject: queued, handed out at the start of the next frame
	/// (with Input's mouse button 0 going down/up in that frame) to the first object up the
	/// parent chain that has an enabled handler. Up goes to the pressed object; Click follows
	/// when it is released on the object it was pressed on.</summary>
	public static class Pointer
	{
		static readonly List<object[]> queue = new List<object[]>();
		static GameObject pressed;
		static PointerEventData pressData;

		public static void Down(GameObject go, Vector2 position)
		{
			InputState.MouseMove(position);
			InputState.MouseButton(0, true);
			queue.Add(new object[] { true, go, position });
		}

		public static void Up(GameObject go, Vector2 position)
		{
			InputState.MouseMove(position);
			InputState.MouseButton(0, false);
			queue.Add(new object[] { false, go, position });
		}

		/// <summary>Down and Up on the object at the current mouse position.</summary>
		public static void Click(GameObject go)
		{
			Vector2 p = Input.mousePosition;
			Down(go, p);
			Up(go, p);
		}

		internal static void Dispatch()
		{
			object[][] items = queue.ToArray();
			queue.Clear();
			foreach (object[] item in items)
			{
				GameObject go = (GameObject)item[1];
				Vector2 pos = (Vector2)item[2];
				if ((bool)item[0])
				{
					pressed = go;
					pressData = new PointerEventData { position = pos, pressPosition = pos };
					Execute<IPointerDownHandler>(go, h => h.OnPointerDown(pressData));
					continue;
				}
				PointerEventData data = pressData ?? new PointerEventData { pressPosition = pos };
				data.position = pos;
				GameObject target = pressed ?? go;
				bool click = pressed != null && pressed == go;
				pressed = null;
				pressData = null;
				Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
				if (click)
					Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
			}
		}

		static void Execute<T>(GameObject go, Action<T> call) where T : class
		{
			if (go == null || !go.activeInHierarchy)
				return;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				bool found = false;
				foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
				{
					T handler = mb as T;
					if (handler == null || !mb.isActiveAndEnabled)
						continue;
					found = true;
					call(handler);
				}
				if (found)
					return;
			}
		}
	}
}
