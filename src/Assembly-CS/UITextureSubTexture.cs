/*
 * On start, assigns subTexture to the named shader property of this object's UITexture when both
 * are set.
 */
using UnityEngine;

public class UITextureSubTexture : MonoBehaviour 
{
	public Texture      subTexture;
	public string       propertyName = "_Alpha";

	void Start()
	{
		if( !string.IsNullOrEmpty( propertyName) && subTexture != null )
		{
			UITexture   ut = GetComponent<UITexture>();
			
						ut.shader = Shader.Find( ut.material.shader.name ); 
						ut.SetTexture( propertyName, subTexture );
		}
	}
}
