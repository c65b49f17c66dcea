// Stand-in for the engine's input (UnityEngine), not the engine: the host (or a test) sets what the
// player does through the public Set* methods before a frame; the frame loop calls Input.EndFrame()
// at the end of each frame, which clears the one-frame state (button down/up, touches, axes).
// Only the left mouse button (0) exists.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;

		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.deltaPosition = deltaPosition;
			this.phase = phase;
		}
	}

	public static class Input
	{
		static Vector3 mouse;
		static bool held, pressed, released;
		static Touch[] touchList = new Touch[0];
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }

		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		// Moves the pointer (screen pixels) and sets the left button; a change of the button makes
		// GetMouseButtonDown / GetMouseButtonUp true until the end of the next frame.
		public static void SetMouse(Vector3 position, bool buttonHeld)
		{
			mouse = position;
			if (buttonHeld && !held) pressed = true;
			if (!buttonHeld && held) released = true;
			held = buttonHeld;
		}

		// The touches of the next frame.
		public static void SetTouches(params Touch[] touches)
		{
			touchList = (Touch[])touches.Clone();
		}

		// An axis value for the next frame, e.g. SetAxis("Mouse ScrollWheel", 0.1f).
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		internal static void EndFrame()
		{
			pressed = released = false;
			touchList = new Touch[0];
			axes.Clear();
		}

		internal static void ResetState()
		{
			EndFrame();
			mouse = Vector3.zero;
			held = false;
		}
	}
}
