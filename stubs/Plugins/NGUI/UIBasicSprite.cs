// Stand-in for NGUI's UIBasicSprite: the base of sprites and textures, with the fill amount
// and the plain quad fill a drawn widget would hand to its batch.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	private float m_fillAmount = 1f;

	public float fillAmount
	{
		get { return m_fillAmount; }
		set { m_fillAmount = Mathf.Clamp01(value); }
	}

	public virtual bool premultipliedAlpha
	{
		get { return false; }
	}

	// One quad over the drawing dimensions, UVs from the outer rectangle
	protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer, Rect inner)
	{
		Vector4 v = drawingDimensions;
		verts.Add(new Vector3(v.x, v.y, 0f));
		verts.Add(new Vector3(v.x, v.w, 0f));
		verts.Add(new Vector3(v.z, v.w, 0f));
		verts.Add(new Vector3(v.z, v.y, 0f));

		uvs.Add(new Vector2(outer.x, outer.y));
		uvs.Add(new Vector2(outer.x, outer.y + outer.height));
		uvs.Add(new Vector2(outer.x + outer.width, outer.y + outer.height));
		uvs.Add(new Vector2(outer.x + outer.width, outer.y));

		Color c = color;
		Color32 c32 = new Color32((byte)(c.r * 255f), (byte)(c.g * 255f), (byte)(c.b * 255f), (byte)(c.a * 255f));
		for (int i = 0; i < 4; ++i)
		{
			cols.Add(c32);
		}
	}
}
