//////////////////////////////
public static class GPGSIds
{
	
	//////////////////////////////
	public const string leaderboard_bestscore = "LEADERBOARD_BESTSCORE_ID";
	/// <summary>
	/// Each value spells the constant's name in upper case with an _ID suffix. Const strings are
	/// copied into referencing code at compile time, so changing one means rebuilding every caller.
	/// </summary>
	public const string achievement_powerup_30 = "ACHIEVEMENT_POWERUP_30_ID";
	public const string achievement_powerup_90 = "ACHIEVEMENT_POWERUP_90_ID";
	public const string achievement_curveball = "ACHIEVEMENT_CURVEBALL_ID";
	public const string achievement_faceball = "ACHIEVEMENT_FACEBALL_ID";
	/// <summary>
	/// The powerup constants cover 10, 30, 50, 70, 90 and 100 but are declared out of that order;
	/// declaration order affects no value.
	/// </summary>
	public const string achievement_powerup_100 = "ACHIEVEMENT_POWERUP_100_ID";
	public const string achievement_oh_how_wonderful = "ACHIEVEMENT_OH_HOW_WONDERFUL_ID";
	public const string achievement_ballieve_me = "ACHIEVEMENT_BALLIEVE_ME_ID";
	public const string achievement_vunderballs = "ACHIEVEMENT_VUNDERBALLS_ID";
	public const string achievement_powerup_70 = "ACHIEVEMENT_POWERUP_70_ID";
	public const string achievement_rich = "ACHIEVEMENT_RICH_ID";
	public const string achievement_make_it_rain = "ACHIEVEMENT_MAKE_IT_RAIN_ID";
	public const string achievement_millionaire = "ACHIEVEMENT_MILLIONAIRE_ID";
	public const string achievement_slimer = "ACHIEVEMENT_SLIMER_ID";
	public const string achievement_bullseye = "ACHIEVEMENT_BULLSEYE_ID";
	public const string achievement_vortex = "ACHIEVEMENT_VORTEX_ID";
	public const string achievement_meteors = "ACHIEVEMENT_METEORS_ID";
	public const string achievement_powerup_50 = "ACHIEVEMENT_POWERUP_50_ID";
	/// <summary>
	/// split_2 to split_8 cover the even counts 2 through 8, with wonderballs declared between 6
	/// and 8.
	/// </summary>
	public const string achievement_split_2 = "ACHIEVEMENT_SPLIT_2_ID";
	public const string achievement_split_4 = "ACHIEVEMENT_SPLIT_4_ID";
	public const string achievement_split_6 = "ACHIEVEMENT_SPLIT_6_ID";
	public const string achievement_wonderballs = "ACHIEVEMENT_WONDERBALLS_ID";
	public const string achievement_split_8 = "ACHIEVEMENT_SPLIT_8_ID";
	public const string achievement_powerup_10 = "ACHIEVEMENT_POWERUP_10_ID";
	public const string achievement_powerball = "ACHIEVEMENT_POWERBALL_ID";

	
}
