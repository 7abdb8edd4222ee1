// Stand-in for NGUI's UIWidget: a rectangle of the interface (centred on its transform)
// with colour, alpha, size and depth. Nothing is drawn; the state is kept for the game to read.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	private Color m_color = Color.white;
	private int m_width = 100;
	private int m_height = 100;
	private int m_depth = 0;
	private Material m_material;
	private Texture m_mainTexture;
	private Shader m_shader;

	protected virtual void Awake()
	{
	}

	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	public float alpha
	{
		get { return m_color.a; }
		set { m_color.a = value; }
	}

	public int width
	{
		get { return m_width; }
		set { m_width = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return m_height; }
		set { m_height = Mathf.Max(2, value); }
	}

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	// The batch this widget is drawn in (none: nothing is drawn)
	public UIDrawCall drawCall
	{
		get { return null; }
	}

	public virtual Material material
	{
		get { return m_material; }
		set { m_material = value; }
	}

	public virtual Texture mainTexture
	{
		get { return m_mainTexture; }
		set { m_mainTexture = value; }
	}

	public virtual Shader shader
	{
		get { return m_shader; }
		set { m_shader = value; }
	}

	public virtual Vector4 border
	{
		get { return Vector4.zero; }
		set { }
	}

	// Left, bottom, right, top of the widget in its own space
	public virtual Vector4 drawingDimensions
	{
		get { return new Vector4(-m_width * 0.5f, -m_height * 0.5f, m_width * 0.5f, m_height * 0.5f); }
	}

	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
	}

	// The widget's rectangle in the local space of relativeParent
	public Bounds CalculateBounds(Transform relativeParent)
	{
		Vector4 d = drawingDimensions;
		Vector3 min = NGUIMath.Relative(transform, relativeParent, new Vector3(d.x, d.y, 0f));
		Vector3 max = NGUIMath.Relative(transform, relativeParent, new Vector3(d.z, d.w, 0f));
		Vector3 lo = new Vector3(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Min(min.z, max.z));
		Vector3 hi = new Vector3(Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y), Mathf.Max(min.z, max.z));
		return new Bounds((lo + hi) * 0.5f, hi - lo);
	}
}
