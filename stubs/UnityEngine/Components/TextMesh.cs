// Stand-in for Unity's TextMesh: 3D text kept as state.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; } = new Font("Arial");
		public int fontSize { get; set; }
	}
}
