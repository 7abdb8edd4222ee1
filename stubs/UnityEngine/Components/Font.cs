// Stand-in for Unity's Font: a named font asset with its material, drawing nothing.
namespace UnityEngine
{
	public class Font : Object
	{
		public Font(string name) { this.name = name; }

		public Material material { get; set; }
	}
}
