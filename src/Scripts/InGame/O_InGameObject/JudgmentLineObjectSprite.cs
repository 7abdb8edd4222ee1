using UnityEngine;

///
/// Look of the judgment line: its zone size, power level, miss color and break state
///
public class JudgmentLineObjectSprite : MonoBehaviourObject
{
	#region Variables
	[SerializeField]
	private Transform trScale;

	[SerializeField]
	private SpriteRenderer spriteTop;

	[SerializeField]
	private SpriteRenderer spriteBottom;

	[SerializeField]
	private SpriteRenderer spriteFill;

	[SerializeField]
	private GameObject objBreak;

	[SerializeField]
	private Color normalColor = Color.white;

	[SerializeField]
	private Color missColor = Color.red;
	#endregion

	#region Public methods
	// Zone height (1 = full judgment delta)
	public void SetScale(float scale)
	{
		trScale.localScale = new Vector3(1.0f, scale, 1.0f);
	}

	// Textures of the ball power level
	public void SetLevel(int level)
	{
		CommonDefine.BallPower power = CommonDefine.GetBallPower(level);

		if (power == null)
			return;

		Texture2D texTopBottom = null;
		Texture2D texFill = null;
		ResourceManager.LoadJudgmentLine(power.tex, power.texFill, out texTopBottom, out texFill);

		Utility.ChangeSpriteRendererTexture(spriteTop, texTopBottom);
		Utility.ChangeSpriteRendererTexture(spriteBottom, texTopBottom);
		Utility.ChangeSpriteRendererTexture(spriteFill, texFill);
	}

	// Miss color (0 = normal, 1 = miss)
	public void Miss(float dur01)
	{
		Color color = Color.Lerp(normalColor, missColor, dur01);

		spriteTop.color = color;
		spriteBottom.color = color;
		spriteFill.color = color;
	}

	public void Break(bool isBreak)
	{
		objBreak.SetActive(isBreak);
	}
	#endregion
}
