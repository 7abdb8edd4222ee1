// Stand-in for Unity's immediate-mode GUI: nothing is drawn; a button returns true once after the host clicked its caption.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static readonly List<string> s_Clicks = new List<string>();

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		internal static void Click(string caption) { s_Clicks.Add(caption); }

		internal static void Clear()
		{
			s_Clicks.Clear();
			matrix = Matrix4x4.identity;
		}

		// True once for a caption the host clicked.
		internal static bool TakeClick(string caption) { return s_Clicks.Remove(caption); }

		public static bool Button(Rect position, string text) { return TakeClick(text); }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.TakeClick(text); }

		public static void Label(string text, params GUILayoutOption[] options) { }

		/// <summary>
		/// Gives back the text unchanged, as TextArea does, while Unity returns whatever the user
		/// typed into the field.
		/// </summary>
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }

		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }

		public static void Space(float pixels) { }

		public static void FlexibleSpace() { }

		public static void BeginHorizontal(params GUILayoutOption[] options) { }

		public static void EndHorizontal() { }

		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption
	{
	}
}
