/*
 * Writes the serialized UV offset and scale to the renderer's material every time an object
 * renders, so animating those fields moves the texture. A zero scale component leaves the scale
 * unchanged. The renderer defaults to this object's MeshRenderer.
 */
using UnityEngine;


	public class UVAnimtaionObject : MonoBehaviour 
	{
		[SerializeField]
		Renderer        rendererObject;
	
		[SerializeField]
		Vector2         scale = Vector2.one;
		
		[SerializeField]
		Vector2         offset = Vector2.zero;

		void Awake()
		{
			if( rendererObject == null )
			{
				rendererObject = GetComponent<MeshRenderer>();
			}
		}

		void OnRenderObject ()
		{
			if( rendererObject != null )
			{
				rendererObject.material.mainTextureOffset = offset;
			
				if( scale.x != 0 && scale.y != 0 )
				{
					rendererObject.material.mainTextureScale = scale;
				}
			}
		}
		

	}
