// Stand-in for UnityEngine.Input: touches and key releases fed by the host (EngineHost / the start program).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;

		public Touch(Vector2 position, TouchPhase phase, int fingerId = 0, Vector2 deltaPosition = default)
		{
			this.position = position; this.phase = phase; this.fingerId = fingerId; this.deltaPosition = deltaPosition;
		}
	}

	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static readonly HashSet<KeyCode> s_PendingUp = new HashSet<KeyCode>(), s_FrameUp = new HashSet<KeyCode>();

		public static Touch[] touches => (Touch[])s_Touches.Clone();
		public static int touchCount => s_Touches.Length;
		// The accelerometer; a device lying flat reads (0, 0, -1) when nothing tilts it.
		public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
		public static bool GetKeyUp(KeyCode key) => s_FrameUp.Contains(key);
		public static void ResetInputAxes() { s_FrameUp.Clear(); }

		// Host side: touches persist until changed; a key release shows during the next frame only.
		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }
		public static void PressKeyUp(KeyCode key) { s_PendingUp.Add(key); }

		internal static void BeginFrame() { s_FrameUp.Clear(); s_FrameUp.UnionWith(s_PendingUp); s_PendingUp.Clear(); }
		internal static void EndFrame() { s_FrameUp.Clear(); }
		internal static void Reset() { s_Touches = new Touch[0]; acceleration = new Vector3(0f, 0f, -1f); s_PendingUp.Clear(); s_FrameUp.Clear(); }
	}
}
