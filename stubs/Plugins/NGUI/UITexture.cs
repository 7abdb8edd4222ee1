// Stand-in for NGUI's UITexture: a widget showing a texture, or its material's texture when it has none.
// Extra textures for the shader are set by property name on the material it is drawn with.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public override Texture mainTexture
	{
		get
		{
			if (base.mainTexture != null) return base.mainTexture;
			return material != null ? material.mainTexture : null;
		}
		set { base.mainTexture = value; }
	}

	public void SetTexture(string propertyName, Texture texture)
	{
		if (material != null) material.SetTexture(propertyName, texture);
	}
}
