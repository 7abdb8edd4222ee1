// Stand-in for Unity's Gizmos: editor drawing, counted only.
namespace UnityEngine
{
	public static class Gizmos
	{
		internal static int s_LinesDrawn;

		public static void DrawLine(Vector3 from, Vector3 to) { s_LinesDrawn++; }
	}
}
