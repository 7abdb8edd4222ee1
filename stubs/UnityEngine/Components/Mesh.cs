// Stand-in for Unity's Mesh: vertex, uv and triangle arrays, with CombineMeshes merging them for real.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private Vector2[] m_uv = new Vector2[0];
		private List<int[]> m_subMeshes = new List<int[]> { new int[0] };

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		// Every sub-mesh's triangles, one after another.
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] sub in m_subMeshes)
					all.AddRange(sub);
				return all.ToArray();
			}
			set
			{
				// No check of the indices is made here, unlike Unity, which reports an error for
				// indices past the vertex count.
				m_subMeshes = new List<int[]> { value != null ? (int[])value.Clone() : new int[0] };
			}
		}

		// Appends each instance's sub-mesh; the vertices moved by its matrix when useMatrices is set.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<int[]> subMeshes = new List<int[]>();
			List<int> merged = new List<int>();

			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null)
					continue;
				Mesh m = ci.mesh;
				int offset = vertices.Count;
				foreach (Vector3 v in m.m_vertices)
					vertices.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				for (int i = 0; i < m.m_vertices.Length; ++i)
					uv.Add(i < m.m_uv.Length ? m.m_uv[i] : Vector2.zero);

				// An out-of-range subMeshIndex is clamped here to the nearest sub-mesh, unlike
				// Unity, which reports an error.
				int[] source = m.m_subMeshes[Mathf.Clamp(ci.subMeshIndex, 0, m.m_subMeshes.Count - 1)];
				int[] shifted = new int[source.Length];
				for (int i = 0; i < source.Length; ++i)
					shifted[i] = source[i] + offset;
				if (mergeSubMeshes)
					merged.AddRange(shifted);
				else
					subMeshes.Add(shifted);
			}

			m_vertices = vertices.ToArray();
			m_uv = uv.ToArray();
			if (mergeSubMeshes)
				subMeshes.Add(merged.ToArray());
			if (subMeshes.Count == 0)
				subMeshes.Add(new int[0]);
			m_subMeshes = subMeshes;
		}

		internal override Object CloneAsset() { return Copy(); }

		internal Mesh Copy()
		{
			Mesh copy = new Mesh();
			copy.name = name;
			copy.m_vertices = (Vector3[])m_vertices.Clone();
			copy.m_uv = (Vector2[])m_uv.Clone();
			copy.m_subMeshes = new List<int[]>();
			foreach (int[] sub in m_subMeshes)
				copy.m_subMeshes.Add((int[])sub.Clone());
			return copy;
		}
	}
}
