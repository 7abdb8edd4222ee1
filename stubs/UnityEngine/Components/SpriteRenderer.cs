// Stand-in for Unity's SpriteRenderer: the sprite and its tint, state only.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
