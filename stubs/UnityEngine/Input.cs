// Stand-in for Unity's engine types Input, Touch, TouchPhase and KeyCode.
// Nothing reads a device here: the host (the Player, or a test) feeds pointer, touches and keys through the
// feeding members at the bottom, before it runs a frame with Engine.Step; Engine.Step calls Input.EndFrame()
// at the end of the frame, so every Down/Up flag and every Began/Ended touch phase lasts exactly one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		const int MouseButtons = 3;

		static Vector3 mouse;
		static readonly bool[] mouseHeld = new bool[MouseButtons];
		static readonly bool[] mouseDown = new bool[MouseButtons];
		static readonly bool[] mouseUp = new bool[MouseButtons];

		static readonly List<Touch> touchList = new List<Touch>();

		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		// On a device the first touch also drives the mouse (position and button 0).
		public static bool simulateMouseWithTouches { get; set; } = true;

		public static Vector3 mousePosition { get { return mouse; } }

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < MouseButtons && mouseDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < MouseButtons && mouseUp[button];
		}

		public static int touchCount { get { return touchList.Count; } }

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		#region host feeding (the Player and tests)

		// Moves the mouse pointer (screen pixels, origin bottom left) and sets button 0: a change of
		// `pressed` gives GetMouseButtonDown(0) or GetMouseButtonUp(0) for the next frame.
		public static void SetMouse(Vector3 position, bool pressed)
		{
			SetMouse(position, 0, pressed);
		}

		public static void SetMouse(Vector3 position, int button, bool pressed)
		{
			mouse = position;
			if (mouseHeld[button] == pressed)
			{
				return;
			}
			mouseHeld[button] = pressed;
			if (pressed)
			{
				mouseDown[button] = true;
			}
			else
			{
				mouseUp[button] = true;
			}
		}

		// A finger goes down (phase Began for the next frame, then Stationary).
		public static void BeginTouch(int fingerId, Vector2 position)
		{
			int i = IndexOf(fingerId);
			Touch t = new Touch();
			t.fingerId = fingerId;
			t.position = position;
			t.phase = TouchPhase.Began;
			if (i < 0)
			{
				touchList.Add(t);
			}
			else
			{
				touchList[i] = t;
			}
			if (simulateMouseWithTouches && touchList.Count == 1)
			{
				SetMouse(position, true);
			}
		}

		// The finger moves (phase Moved for the next frame; it stays Began if it went down this frame).
		public static void MoveTouch(int fingerId, Vector2 position)
		{
			int i = IndexOf(fingerId);
			if (i < 0)
			{
				BeginTouch(fingerId, position);
				return;
			}
			Touch t = touchList[i];
			t.position = position;
			if (t.phase != TouchPhase.Began)
			{
				t.phase = TouchPhase.Moved;
			}
			touchList[i] = t;
			if (simulateMouseWithTouches && i == 0)
			{
				mouse = position;
			}
		}

		// The finger lifts (phase Ended for the next frame; then the touch is gone).
		public static void EndTouch(int fingerId, Vector2 position)
		{
			FinishTouch(fingerId, position, TouchPhase.Ended);
		}

		// A key is pressed: GetKeyDown for the next frame.
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		// Drops every held button, touch and key (a new scene, a new test).
		public static void ResetInputAxes()
		{
			for (int b = 0; b < MouseButtons; b++)
			{
				mouseHeld[b] = false;
				mouseDown[b] = false;
				mouseUp[b] = false;
			}
			touchList.Clear();
			keysDown.Clear();
		}

		#endregion

		// Called by Engine.Step at the end of every frame.
		internal static void EndFrame()
		{
			for (int b = 0; b < MouseButtons; b++)
			{
				mouseDown[b] = false;
				mouseUp[b] = false;
			}

			for (int i = touchList.Count - 1; i >= 0; i--)
			{
				Touch t = touchList[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					touchList.RemoveAt(i);
					continue;
				}
				t.phase = TouchPhase.Stationary;
				touchList[i] = t;
			}

			keysDown.Clear();
		}

		static int IndexOf(int fingerId)
		{
			for (int i = 0; i < touchList.Count; i++)
			{
				if (touchList[i].fingerId == fingerId)
				{
					return i;
				}
			}
			return -1;
		}

		static void FinishTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			int i = IndexOf(fingerId);
			if (i < 0)
			{
				return;
			}
			Touch t = touchList[i];
			t.position = position;
			t.phase = phase;
			touchList[i] = t;
			if (simulateMouseWithTouches && i == 0)
			{
				SetMouse(position, false);
			}
		}
	}
}
