// Stand-in for Unity's MeshFilter: holds the mesh a MeshRenderer would draw.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		private Mesh m_mesh;
		private int m_meshOwner;   // the instance id of the filter that made its own copy

		// The filter's own copy of its mesh, made on first use as Unity does (a new mesh when there is none; a clone makes its own).
		public Mesh mesh
		{
			get
			{
				if (m_meshOwner != GetInstanceID() || m_mesh == null)
				{
					m_mesh = m_mesh != null ? m_mesh.Copy() : new Mesh();
					m_meshOwner = GetInstanceID();
				}
				return m_mesh;
			}
			set
			{
				m_mesh = value;
				m_meshOwner = GetInstanceID();
			}
		}
	}
}
