// Stand-in for UnityEngine.Input, KeyCode, Touch, TouchPhase. The host sets mouse, keys, wheel and
// touches through EngineHost.InputState; a press or release shows as Down/Up during the next frame
// only. As on a device, the first touch also drives mouse button 0.
using System;
using System.Collections.Generic;
using EngineHost;
using UnityEngine;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get { return InputState.mouse; } }
		public static int touchCount { get { return multiTouchEnabled ? InputState.touches.Length : Math.Min(1, InputState.touches.Length); } }

		public static Touch GetTouch(int index) { return InputState.touches[index]; }
		public static bool GetMouseButton(int button) { return InputState.mouseButtons.Held(button); }
		public static bool GetMouseButtonDown(int button) { return InputState.mouseButtons.down.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return InputState.mouseButtons.up.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return InputState.keys.down.Contains((int)key); }

		public static float GetAxis(string axisName)
		{
			// Any other axis name yields 0 here. Unity returns the value of a configured axis such
			// as Horizontal, and throws ArgumentException for a name not set up in its Input
			// Manager.
			return axisName == "Mouse ScrollWheel" ? InputState.scroll : 0f;
		}
	}
}

namespace EngineHost
{
	public static class InputState
	{
		internal sealed class Switches
		{
			readonly HashSet<int> held = new HashSet<int>();
			readonly List<KeyValuePair<int, bool>> pending = new List<KeyValuePair<int, bool>>();
			internal readonly HashSet<int> down = new HashSet<int>();
			internal readonly HashSet<int> up = new HashSet<int>();

			internal void Set(int code, bool press) { pending.Add(new KeyValuePair<int, bool>(code, press)); }
			internal bool Held(int code) { return held.Contains(code) || down.Contains(code); }

			internal void Begin()
			{
				foreach (KeyValuePair<int, bool> p in pending)
				{
					if (p.Value && held.Add(p.Key))
						down.Add(p.Key);
					else if (!p.Value && held.Remove(p.Key))
						up.Add(p.Key);
				}
				pending.Clear();
			}

			internal void End() { down.Clear(); up.Clear(); }
		}

		sealed class Finger
		{
			internal int id;
			internal Vector2 pos, last;
			internal bool began, ended;
		}

		internal static readonly Switches mouseButtons = new Switches();
		internal static readonly Switches keys = new Switches();
		internal static Vector3 mouse;
		internal static float scroll;
		internal static Touch[] touches = new Touch[0];
		static float pendingScroll;
		static readonly List<Finger> fingers = new List<Finger>();

		public static void MouseMove(Vector2 position) { mouse = new Vector3(position.x, position.y, 0f); }
		public static void MouseButton(int button, bool down) { mouseButtons.Set(button, down); }
		public static void Key(KeyCode key, bool down) { keys.Set((int)key, down); }
		public static void Scroll(float amount) { pendingScroll += amount; }

		public static void TouchDown(int finger, Vector2 position)
		{
			fingers.Add(new Finger { id = finger, pos = position, last = position, began = true });
			if (fingers.Count == 1)
			{
				MouseMove(position);
				MouseButton(0, true);
			}
		}

		public static void TouchMove(int finger, Vector2 position)
		{
			Finger f = fingers.Find(x => x.id == finger && !x.ended);
			f.pos = position;
			if (f == fingers[0])
				MouseMove(position);
		}

		public static void TouchUp(int finger)
		{
			Finger f = fingers.Find(x => x.id == finger && !x.ended);
			f.ended = true;
			if (f == fingers[0])
				MouseButton(0, false);
		}

		internal static void BeginFrame()
		{
			mouseButtons.Begin();
			keys.Begin();
			scroll = pendingScroll;
			pendingScroll = 0f;
			touches = new Touch[fingers.Count];
			for (int i = 0; i < fingers.Count; i++)
			{
				Finger f = fingers[i];
				TouchPhase phase = f.began ? TouchPhase.Began : f.ended ? TouchPhase.Ended : f.pos != f.last ? TouchPhase.Moved : TouchPhase.Stationary;
				touches[i] = new Touch { position = f.pos, deltaPosition = f.pos - f.last, phase = phase };
				f.began = false;
				f.last = f.pos;
			}
		}

		internal static void EndFrame()
		{
			mouseButtons.End();
			keys.End();
			scroll = 0f;
			fingers.RemoveAll(f => f.ended);
			touches = new Touch[0];
		}
	}

	public static partial class Loop
	{
		static partial void InputBeginFrame()
		{
			InputState.BeginFrame();
			Pointer.Dispatch();
		}

		static partial void InputEndFrame()
		{
			InputState.EndFrame();
		}
	}
}
