// Stand-in for Unity's Camera: renders nothing; a render clears the target texture to the background colour.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }

		// Nothing is drawn: the target is cleared to the background colour.
		public void Render()
		{
			if (targetTexture == null)
				return;
			Color[] pixels = targetTexture.m_pixels;
			for (int i = 0; i < pixels.Length; ++i)
				pixels[i] = backgroundColor;
		}
	}
}
