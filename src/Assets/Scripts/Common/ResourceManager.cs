/*
 * Static helpers that load ball and judgment line textures from Resources by building each path
 * from an asset id plus a fixed suffix.
 */
using UnityEngine;

public class ResourceManager
{
	public static Texture2D LoadBallIcon(string assetId)
	{
		return Resources.Load<Texture2D>("Ball/" + assetId + "_bsc1_lrg");
	}

	/// <summary>
	/// Loads the three small ball sprites for one id; any texture that is not found comes back as
	/// null from Resources.Load rather than throwing.
	/// </summary>
	public static void LoadBall(string assetId, out Texture2D texDefault, out Texture2D texAttack, out Texture2D texGroggy)
	{
		texDefault = Resources.Load<Texture2D>("Ball/" + assetId + "_bsc1_sml");
		texAttack = Resources.Load<Texture2D>("Ball/" + assetId + "_atk_sml");
		texGroggy = Resources.Load<Texture2D>("Ball/" + assetId + "_gry_sml");
	}

	public static Texture2D LoadBallGroggy(string assetId)
	{
		return Resources.Load<Texture2D>("Ball/" + assetId + "_gry_sml");
	}

	public static void LoadJudgmentLine(string topBottomAssetId, string fillAssetId, out Texture2D texTopBottom, out Texture2D texFill)
	{
		texTopBottom = Resources.Load<Texture2D>("JudgmentLine/" + topBottomAssetId);
		texFill = Resources.Load<Texture2D>("JudgmentLine/" + fillAssetId);
	}
}
