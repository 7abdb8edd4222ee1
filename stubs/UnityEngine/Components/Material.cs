// Stand-in for Unity's Material: a shader and named properties, state only.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}

		internal override Object CloneAsset() { return new Material(this); }

		public Shader shader { get; set; }

		// The geometry queue until set.
		public int renderQueue { get; set; } = 2000;

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		/// <summary>
		/// The value is only stored and never read back or drawn with, unlike Unity, where the
		/// material's shader uses it.
		/// </summary>
		public void SetFloat(string name, float value) { m_floats[name] = value; }

		public void SetTexture(string name, Texture value) { m_textures[name] = value; }

		public Texture GetTexture(string name)
		{
			Texture value;
			return m_textures.TryGetValue(name, out value) ? value : null;
		}
	}
}
