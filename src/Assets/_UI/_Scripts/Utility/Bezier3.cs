using UnityEngine;

///
/// Quadratic Bezier curve through a start, a middle (control) and an end point
///
public class Bezier3
{
	private const int GIZMO_SEGMENT_COUNT = 20;

	private Vector3 m_start;
	private Vector3 m_middle;
	private Vector3 m_end;

	public void Set(Vector3 start, Vector3 middle, Vector3 end)
	{
		m_start = start;
		m_middle = middle;
		m_end = end;
	}

	// Point at t (0..1)
	private Vector3 GetPoint(float t)
	{
		float u = 1.0f - t;
		return (u * u) * m_start + (2.0f * u * t) * m_middle + (t * t) * m_end;
	}

	public void OnDrawGizmos()
	{
		Vector3 prev = m_start;

		for (int i = 1; i <= GIZMO_SEGMENT_COUNT; i++)
		{
			Vector3 point = GetPoint((float)i / GIZMO_SEGMENT_COUNT);
			Gizmos.DrawLine(prev, point);
			prev = point;
		}
	}
}
