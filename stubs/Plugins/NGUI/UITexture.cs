// Stand-in for NGUI's UITexture: a widget showing a texture, or its material's texture when it has none.
// Extra textures for the shader are kept by property name.
using System.Collections.Generic;
using UnityEngine;

public class UITexture : UIBasicSprite
{
	private Dictionary<string, Texture> m_dicTexture = new Dictionary<string, Texture>();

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
		m_dicTexture[propertyName] = texture;
	}
}
