// Stand-in for Unity's Renderer: draws nothing; keeps its materials and sorting state.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] m_sharedMaterials = new Material[0];
		private int m_materialOwner;   // the instance id of the renderer that made its own copy

		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }

		public Material sharedMaterial
		{
			get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
			set
			{
				m_sharedMaterials = new Material[] { value };
				m_materialOwner = 0;
			}
		}

		// The renderer's own copy of its first material, made on first use as Unity does (a clone makes its own).
		public Material material
		{
			get
			{
				if (m_materialOwner != GetInstanceID())
				{
					Material source = sharedMaterial;
					Material own = source != null ? new Material(source) : new Material(Shader.Find("Standard"));
					if (m_sharedMaterials.Length == 0)
						m_sharedMaterials = new Material[1];
					m_sharedMaterials[0] = own;
					m_materialOwner = GetInstanceID();
				}
				return m_sharedMaterials[0];
			}
			set
			{
				sharedMaterial = value;
				m_materialOwner = GetInstanceID();
			}
		}
	}
}
