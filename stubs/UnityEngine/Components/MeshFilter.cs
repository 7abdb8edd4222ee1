// Stand-in for Unity's MeshFilter: holds the mesh a MeshRenderer would draw.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		private Mesh m_sharedMesh;
		private int m_meshOwner;   // the instance id of the filter that made its own copy

		public Mesh sharedMesh
		{
			get { return m_sharedMesh; }
			set
			{
				m_sharedMesh = value;
				m_meshOwner = 0;
			}
		}

		// The filter's own copy of its mesh, made on first use as Unity does (a new mesh when there is none; a clone makes its own).
		public Mesh mesh
		{
			get
			{
				if (m_meshOwner != GetInstanceID() || m_sharedMesh == null)
				{
					m_sharedMesh = m_sharedMesh != null ? m_sharedMesh.Copy() : new Mesh();
					m_meshOwner = GetInstanceID();
				}
				return m_sharedMesh;
			}
			set
			{
				m_sharedMesh = value;
				m_meshOwner = GetInstanceID();
			}
		}
	}
}
