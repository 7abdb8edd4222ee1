// Stand-in for Unity's Input: the one touch (as the mouse and touch 0) and the keys the host feeds, per frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool s_HostDown, s_Down, s_WasDown;
		static Vector2 s_HostPos, s_Pos;
		static readonly HashSet<KeyCode> s_HostKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_LastKeys = new HashSet<KeyCode>();

		internal static void Feed(bool down, Vector2 pos)
		{
			s_HostDown = down;
			s_HostPos = pos;
		}

		internal static void FeedKey(KeyCode key, bool down)
		{
			if (down) s_HostKeys.Add(key);
			else s_HostKeys.Remove(key);
		}

		internal static void Clear()
		{
			s_HostDown = s_Down = s_WasDown = false;
			s_HostPos = s_Pos = Vector2.zero;
			s_HostKeys.Clear();
			s_Keys.Clear();
			s_LastKeys.Clear();
		}

		// Takes the host's input as this frame's state.
		internal static void BeginFrame()
		{
			s_WasDown = s_Down;
			s_Down = s_HostDown;
			s_Pos = s_HostPos;
			s_LastKeys = s_Keys;
			s_Keys = new HashSet<KeyCode>(s_HostKeys);
		}

		public static Vector3 mousePosition { get { return new Vector3(s_Pos.x, s_Pos.y, 0f); } }

		/// <summary>
		/// Only button 0 ever reads as held here. Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down && !s_WasDown; }

		public static int touchCount { get { return s_Down || s_WasDown ? 1 : 0; } }

		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key) && !s_LastKeys.Contains(key); }
	}
}
