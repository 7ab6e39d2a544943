// Stand-in for the Unity engine: Input (touches, mouse, keys) as set by the host, Touch and KeyCode.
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
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public int tapCount;
		public TouchPhase phase;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			deltaPosition = Vector2.zero;
			tapCount = 1;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Mouse0 = 323, Mouse1, Mouse2
	}

	// Only the type: no on-screen keyboard here.
	public class TouchScreenKeyboard
	{
	}

	public static class Input
	{
		static Touch[] currentTouches = new Touch[0];
		static Vector3 mouse = Vector3.zero;
		static readonly bool[] buttons = new bool[3];
		static readonly bool[] buttonsDown = new bool[3];
		static readonly bool[] buttonsUp = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static Touch[] touches {
			get { return (Touch[])currentTouches.Clone(); }
		}

		public static int touchCount {
			get { return currentTouches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return currentTouches[index];
		}

		// As Unity's simulateMouseWithTouches (on by default): a touch also holds the left button at its position.
		public static bool simulateMouseWithTouches = true;

		public static Vector3 mousePosition {
			get { return simulateMouseWithTouches && !buttons[0] && currentTouches.Length > 0 ? (Vector3)currentTouches[0].position : mouse; }
		}

		public static bool GetMouseButton(int button)
		{
			return button >= 0 && button < 3 && (buttons[button] || (button == 0 && simulateMouseWithTouches && currentTouches.Length > 0));
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < 3 && buttonsDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < 3 && buttonsUp[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}

		// Host side: the touches from this frame on. At each frame end Began and Moved become
		// Stationary and Ended or Canceled touches go, as on a device; set them again to move.
		public static void SetTouches(params Touch[] touches)
		{
			currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
		}

		// Host side: mouse position (pixels, origin bottom left) and left button; a change of the
		// button gives Down or Up for one frame.
		public static void SetMouse(Vector3 position, bool button0)
		{
			mouse = position;
			SetMouseButton(0, button0);
		}

		public static void SetMouseButton(int button, bool pressed)
		{
			if (buttons[button] == pressed)
				return;
			buttons[button] = pressed;
			if (pressed)
				buttonsDown[button] = true;
			else
				buttonsUp[button] = true;
		}

		// Host side: a key held from now on (GetKeyDown true for this frame).
		public static void PressKey(KeyCode key)
		{
			if (keys.Add(key))
				keysDown.Add(key);
		}

		// Host side: the key let go (GetKeyUp true for this frame).
		public static void ReleaseKey(KeyCode key)
		{
			if (keys.Remove(key))
				keysUp.Add(key);
		}

		// Host side: back to no touches, mouse at the origin, nothing held.
		public static void ResetInput()
		{
			currentTouches = new Touch[0];
			mouse = Vector3.zero;
			for (int i = 0; i < 3; i++)
				buttons[i] = false;
			keys.Clear();
			EndFrame();
		}

		/// Called by the frame loop at the end of each frame: Down/Up flags last one frame.
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) {
				buttonsDown[i] = false;
				buttonsUp[i] = false;
			}
			keysDown.Clear();
			keysUp.Clear();
			List<Touch> kept = new List<Touch>();
			foreach (Touch t in currentTouches) {
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					continue;
				Touch k = t;
				k.phase = TouchPhase.Stationary;
				k.deltaPosition = Vector2.zero;
				kept.Add(k);
			}
			currentTouches = kept.ToArray();
		}
	}
}
