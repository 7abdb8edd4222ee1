// Stand-in for Unity's Sprite: named after the texture it is cut from; draws nothing.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite sprite = new Sprite();
			sprite.name = texture != null ? texture.name : "";
			return sprite;
		}
	}
}
