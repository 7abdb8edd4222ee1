/*
 * Copies the sprite renderer's sorting layer and order to the particle renderer on the same
 * GameObject once at Start, so the particles draw in the sprite's layer.
 */
using UnityEngine;

// Spriteの上にParticleを表示させるためにスプライトにアタッチしておかないとダメ
[RequireComponent(typeof(SpriteRenderer))] 
[RequireComponent(typeof(ParticleSystem))] 
/// <summary>
/// スプライトレンダラーとパーティクルレンダラーのレイヤー調整スクリプト
/// </summary>
public class SetParticleRenderLayerFromSprite : MonoBehaviour
{
	void Start()
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		ParticleSystemRenderer psr = GetComponent<ParticleSystem>().GetComponent<ParticleSystemRenderer>();
		psr.sortingLayerID = sr.sortingLayerID;
		psr.sortingOrder = sr.sortingOrder;
	}
}
