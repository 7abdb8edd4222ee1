// Stand-in for Unity's Camera: renders nothing; maps between screen, viewport and world as an orthographic camera (its transform, orthographicSize and the screen size).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private float m_aspect = -1f;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera cam in FindObjectsOfType<Camera>())
					if (cam.enabled && cam.CompareTag("MainCamera"))
						return cam;
				return null;
			}
		}

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public float aspect
		{
			get { return m_aspect > 0f ? m_aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
			set { m_aspect = value; }
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float half = orthographicSize;
			Vector3 local = new Vector3((p.x * 2f - 1f) * half * aspect, (p.y * 2f - 1f) * half, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float half = orthographicSize;
			return new Vector3((local.x / (half * aspect) + 1f) * 0.5f, (local.y / half + 1f) * 0.5f, local.z);
		}

		private Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
		private Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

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
