// Stand-in for Unity's RenderTexture: a pixel buffer a Camera's Render clears to its background colour.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		internal Color[] m_pixels;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
		}

		public static RenderTexture active { get; set; }
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Default = 7
	}
}
