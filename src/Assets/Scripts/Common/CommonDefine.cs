/*
 * Holds the game's enums, its tunable numbers and the ball, collection and power tables. The
 * numbers are public static fields, not const, which lets SetDefine overwrite any of them by name
 * through reflection. Load reads the three tables as CSV from Resources; LoadFromGameServer then
 * overwrites constants and any table the server sent. Lookups go through dictionaries keyed by id
 * or level and return null for unknown keys, while the lists keep table order for iteration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

public static class CommonDefine
{
	#region 열거형
	//! 판정 (작을수록 좋은 판정)
	public enum JUDGMENT
	{
		PERFECT = 0,
		NORMAL,
		MISS_EARLY,
		MISS_LATE,
		TOO_EARLY,
		TOO_LATE,
		NONE,
	}

	//! 공 상태 (goStateEffects, goStateColors 의 인덱스)
	public enum BALLSTATE
	{
		/// <summary>
		/// NONE is -1 so READY indexes 0; GameScene sizes goStateEffects as all seven values minus
		/// one, giving six slots.
		/// </summary>
		NONE = -1,
		READY = 0,
		ATK,
		EXH,
		FIRE,
		BOOST,
		SLOW,
	}

	//! 벽 종류 (벽 스프라이트 배열의 인덱스)
	public enum WALLTYPE
	{
		/// <summary>
		/// NONE takes index 0, so the wall sprite arrays get all seven values and WALL1 sits at
		/// index 1.
		/// </summary>
		NONE = 0,
		WALL1,
		WALL2,
		WALL3,
		WALL4,
		WALL5,
		BOSS,
	}

	//! 벽 이펙트 (WALL_EFFECT_BIRTH_RATE 의 인덱스)
	public enum WALLEFFECTTYPE
	{
		/// <summary>
		/// COUNT is 1, a single real effect; of the four birth rates only index 0, GLUE, is
		/// nonzero.
		/// </summary>
		NONE = -1,
		GLUE = 0,
		COUNT,
	}

	//! 아이템 (ITEM_BRITHRATE, 아이템 풀의 인덱스)
	public enum ITEMTYPE
	{
		/// <summary>
		/// COUNT is 3, matching the three rates in ITEM_BRITHRATE and the three item pools
		/// GameScene builds in this order: fire ball, wall stop, coin.
		/// </summary>
		FIREBALL = 0,
		WALLSTOP,
		COINS,
		COUNT,
	}

	//! 컬렉션 보너스 스킬 (BALL_COLLECTION_SKILL_TYPE_RATE, BALL_COLLECTION_SKILL_VALUE 의 인덱스)
	public enum BALLCOLLECTIONSKILLTYPE
	{
		/// <summary>
		/// NONE is -1 and left out of GameScene's icon and colour arrays, which get four entries;
		/// this order must match both skill arrays below.
		/// </summary>
		NONE = -1,
		JUDGMENTNORMALPLUS = 0,
		JUDGMENTPERFECTPLUS,
		ITEMRATEPLUS,
		BALLDAMAGEPLUS,
	}

	//! 공 등급
	public enum BALLGRADETYPE
	{
		/// <summary>
		/// Ball rows name the grade as text, parsed ignoring case, so "rare" and "RARE" both give
		/// RARE.
		/// </summary>
		NORMAL = 0,
		RARE,
		LEGEND,
	}

	//! 언어 (언어 선택 버튼 순서, 현지화 파일의 열 이름)
	public enum LANGUAGE
	{
		/// <summary>
		/// Invalid is left out of the count, so the language panel gets two buttons, one for
		/// English and one for Korean.
		/// </summary>
		Invalid = -1,
		English = 0,
		Korean,
	}
	#endregion

	#region 태그, 레이어
	/// <summary>
	/// These must match tags and layers defined in the project; GameScene tags balls and the dead
	/// line and layers coins with them.
	/// </summary>
	public static string TAG_BALL = "Ball";
	public static string TAG_DEADLINE = "DeadLine";
	public static string TAG_MYBAR = "MyBar";
	public static string LAYER_COIN = "Coin";
	#endregion

	#region 화면, 시스템
	/// <summary>
	/// Also the ball's base speed: PlayBallInfo moves a ball one screen height, 1136 units, a
	/// second.
	/// </summary>
	public static float SCREEN_HEIGHT = 1136.0f;
	/// <summary>
	/// The map runs from -320 to -320 + 640 = 320, centred on zero.
	/// </summary>
	public static float MAP_POS_X_MIN = -320.0f;
	public static float MAP_WIDTH = 640.0f;
	public static int MAKE_RANDOM_POSITION_TRY_COUNT = 10;

	public static int FRAME_RATE = 60;
	public static int FRAME_RATE_LOWSPEC = 30;
	/// <summary>
	/// Each fixed step matches its frame rate: 1/60 s at 60 fps, 1/30 s in low-spec mode.
	/// </summary>
	public static float FIXED_UPDATE_DELTA_TIME = 1.0f / 60.0f;
	public static float FIXED_UPDATE_DELTA_TIME_LOWSPEC = 1.0f / 30.0f;
	//! 이 fps 이하면 저사양 모드를 권한다
	public static int LOWSPEC_CHECK_FRAME = 20;

	public static float AUDIO_BGA_VOLUME = 0.7f;
	public static float AUDIO_EFFECT_VOLUME = 1.0f;

	public static bool IS_SHOW_CAMERA_SHAKE = true;
	public static bool IS_SHOW_BACKGROUND_BLINK = true;
	public static bool IS_PLAY_FRAMESTOP_EFFECT = true;

	public static string MARKET_URL = "market://details?id=com.gamebox.bouncingball";
	public static string FEEDBACK_URL = "https://play.google.com/store/apps/details?id=com.gamebox.bouncingball";
	#endregion

	#region 계정
	public static int ACCOUNT_INIT_COIN = 300;
	public static int ACCOUNT_INIT_GEM = 30;
	public static int ACCOUNT_INIT_BOOST = 3;
	public static int DEFAULT_BALL_ID = 101;

	public static int COIN_WIN_A_PRIZE = 500;
	public static int COIN_EARN_VIDEO_AD = 100;
	public static int GEM_CONTINUE = 20;
	public static int GEM_GACHA = 50;
	public static int GEM_COLLECTION_EXTEND_TIME = 10;

	//! 광고 재시청 대기 시간 (초)
	public static int RESULT_EARN_VIDEO_AD_LIMIT = 1800;
	/// <summary>
	/// Also seconds: 600 is ten minutes, against half an hour for the result screen's video.
	/// </summary>
	public static int CONTINUE_VIDEO_AD_LIMIT_TIME = 600;

	//! 결과 화면 코인 메뉴
	public static int RESULT_COINMENU_SHOW_LEVEL = 3;
	public static float RESULT_COINMENU_RATE = 0.3f;

	//! 평가 팝업 (일, 플레이 수)
	public static int RATE_FIRST_DAY_COUNT = 1;
	public static int RATE_FIRST_PLAY_COUNT = 10;
	public static int RATE_YES_DAY_COUNT = 30;
	public static int RATE_YES_PLAY_COUNT = 100;
	public static int RATE_NO_DAY_COUNT = 3;
	public static int RATE_NO_PLAY_COUNT = 20;

	public static int INVITE_FRIEND_MAX_COUNT = 5;
	public static int INVITE_SHOW_HOUR = 24;
	#endregion

	#region 공
	public static float BALL_SIZE = 40.0f;
	/// <summary>
	/// GameScene pools five times this many balls, 100, and this many coins, 20.
	/// </summary>
	public static int BALL_COUNT_MAX = 20;
	//! 각도 (수직에서, 도)
	public static float BALL_START_ANGLE_MIN = 10.0f;
	public static float BALL_START_ANGLE_MAX = 30.0f;
	public static float BALL_NEWBALL_ANGLE_MIN = 20.0f;
	public static float BALL_NEWBALL_ANGLE_MAX = 45.0f;
	//! 튕길 때 회전 각도에 곱하는 값
	public static float BALL_ROTATE_SPEED = 10.0f;
	//! 판정 부스터 속도 (0.5 = 150%)
	public static float BALL_JUDGMENT_SPEED_BOOST = 0.5f;
	public static float BALL_JUDGMENT_SPEED_BOOST_TIME = 0.5f;
	//! 벽과 판정선 거리가 이보다 가까우면 부스터 없음, SLOW 까지는 줄어든 부스터
	public static float BALL_BOOST_NO_DELTA_Y = 200.0f;
	public static float BALL_BOOST_SLOW_DELTA_Y = 500.0f;
	public static float BALL_JUDGMENT_STOPANDGO_TIME = 0.05f;
	//! 퍼펙트시 다음 공 생성 시간
	public static float BALL_DIVIDE_DELAY = 0.1f;
	//! 스와이프 (초, 화면 속도에 곱해 회전 각도로)
	public static float BALL_SWING_CHECK_TIME_MAX = 0.3f;
	public static float BALL_SWING_MOVE_ANGLE_TIME = 0.2f;
	public static float BALL_SWING_MOVE_POWER_VALUE = 0.02f;

	//! 조절기용 보너스 (속도는 초당 거리, 공격력은 벽 체력)
	public static int TEMP_BALL_START_SPEED_BONUS = 0;
	public static int TEMP_BALL_DAMAGE_BONUS = 0;

	//! 공 강화
	public static int BALL_POWER_START_LEVEL = 1;
	/// <summary>
	/// Power rows are looked up by level; GetBallPower returns null for a level with no row.
	/// </summary>
	public static int BALL_POWER_MAX_LEVEL = 20;
	public static int BALL_GRADE_NORMAL_TO_BALL_LEVEL = 1;
	public static int BALL_GRADE_RARE_TO_BALL_LEVEL = 2;
	public static int BALL_GRADE_LEGEND_TO_BALL_LEVEL = 3;
	#endregion

	#region 컬렉션
	public static int BALL_COLLECTION_REWARD_COIN = 500;
	public static int BALL_COLLECTION_REWARD_BOOST = 3;
	//! 공을 얻을 때, 컬렉션을 완성할 때 보너스 스킬이 나올 확률
	public static float BALL_COLLECTION_SKILL_ADD_BALL_RATE = 0.1f;
	public static float BALL_COLLECTION_SKILL_COLLECTION_RATE = 1.0f;
	public static int BALL_COLLECTION_SKILL_COUNT_MAX = 3;
	public static int BALL_COLLECTION_SKILL_EXTEND_COUNT_MAX = 3;
	/// <summary>
	/// Four weights, one per skill type in enum order, all equal here.
	/// </summary>
	public static float[] BALL_COLLECTION_SKILL_TYPE_RATE = new float[] { 1.0f, 1.0f, 1.0f, 1.0f };
	//! 지속 시간 (초)과 그 확률
	public static int[] BALL_COLLECTION_SKILL_TIME = new int[] { 600, 1200, 1800 };
	/// <summary>
	/// Paired by index with the durations above: 600 s at 0.6, 1200 s at 0.3, 1800 s at 0.1,
	/// summing to 1.
	/// </summary>
	public static float[] BALL_COLLECTION_SKILL_TIME_RATE = new float[] { 0.6f, 0.3f, 0.1f };
	//! 스킬 수치 범위 (판정 범위 추가, 퍼펙트 범위 추가, 아이템 확률 추가, 공격력 보너스)
	public static Vector2[] BALL_COLLECTION_SKILL_VALUE = new Vector2[] { new Vector2(5.0f, 15.0f), new Vector2(2.0f, 6.0f), new Vector2(0.05f, 0.15f), new Vector2(1.0f, 3.0f) };
	#endregion

	#region 판정
	public static float JUDGMENT_NORMAL_DELTA = 60.0f;
	public static float JUDGMENT_NORMAL_DELTA_MIN = 20.0f;
	public static float JUDGMENT_PERFECT_DELTA = 15.0f;
	public static float JUDGMENT_SURELY_DELTA = 30.0f;
	//! 헛터치 감점 (판정 범위의 비율), 유지 시간, 초당 회복
	public static float JUDGMENT_PENALRY = 0.3f;
	public static float JUDGMENT_PENALRY_TIME = 1.0f;
	public static float JUDGMENT_PENALRY_RECOVERY = 0.5f;
	public static int JUDGMENT_PENALTY_COMBO_MAX = 3;
	public static float JUDGMENT_PENALTY_COMBO_BREAK_TIME = 1.5f;
	public static float JUDGMENT_MISS_VIEW_TIME = 1.0f;
	#endregion

	#region 벽
	/// <summary>
	/// GameScene's wall pool holds this plus two, 12 walls.
	/// </summary>
	public static int WALL_MAX_VIEW_COUNT = 10;
	//! 체력 = (벽 번호^2 / WALL_HP_VALUE) + WALL_HP_ADD
	public static int WALL_HP_VALUE = 10;
	public static int WALL_HP_ADD = 1;
	public static int BOSS_WALL_ORDER = 10;
	public static int BOSS_WALL_HP_ADD = 10;
	public static int WALL_TOP_COIN_COUNT = 1;

	//! 초당 거리
	public static float WALL_DOWN_SPEED = 15.0f;
	public static float WALL_DOWN_BOOST_SPEED = 300.0f;
	/// <summary>
	/// GameScene places the walls' start point this far above the manager's default wall height.
	/// </summary>
	public static float WALL_DOWN_BOOST_DELTA_Y = 300.0f;
	//! 벽이 이 높이 아래로 오면 판정선에 가까울수록 느려진다
	public static float WALL_DOWN_SLOW_DELTA_Y = -150.0f;
	public static float WALL_DOWN_SLOW_SPEED = -10.0f;
	public static float WALL_DOWN_SPEED_LAST_SHOT = 300.0f;
	public static float WALL_DOWN_SPEED_LAST_SHOT_DELTA_Y = 500.0f;

	/// <summary>
	/// Indexed by WALLEFFECTTYPE, with the wall counts below at the same indexes.
	/// </summary>
	public static float[] WALL_EFFECT_BIRTH_RATE = new float[] { 0.2f, 0.0f, 0.0f, 0.0f };
	public static int[] WALL_EFFECT_BIRTH_WALLCOUNT = new int[] { 5, 0, 0, 0 };
	public static float WALL_EFFECT_NOBIRTH_RATE = 0.8f;
	public static int WALL_EFFECT_NOBIRTH_WALLCOUNT = 3;
	public static float WALL_EFFECT_GLUE_SPEEDBONUS = 1.5f;
	public static float WALL_EFFECT_GLUE_SPEEDBONUS_TIME = 1.5f;
	public static float WALL_EFFECT_GLUE_DAMAGEBONUS = 1.0f;

	public static float BOOST_BLINK_SHOW_WALL_BOTTOM = -100.0f;
	public static float BOOST_GAME_COOLTIME = 5.0f;

	public static float CONTINUE_CAN_PLAY_DELTA_Y = 100.0f;
	public static float CONTINUE_WALL_MOVE_TIME = 1.0f;
	#endregion

	#region 아이템
	//! 벽을 칠 때 아이템이 나올 확률
	public static float ITEM_RATE = 0.2f;
	/// <summary>
	/// Indexed by ITEMTYPE: fire ball 0.4, wall stop 0.3, coins 0.3, summing to 1.
	/// </summary>
	public static float[] ITEM_BRITHRATE = new float[] { 0.4f, 0.3f, 0.3f };
	public static float COINITEM_BRITHRATE = 0.3f;
	public static float ITEM_PLAY_DELTA_Y = 300.0f;
	/// <summary>
	/// 60 inside each edge of the map at ±320.
	/// </summary>
	public static float ITEM_POS_X_MIN = -260.0f;
	public static float ITEM_POS_X_MAX = 260.0f;
	//! 코인을 끌어당기는 속도, 시작 대기 시간 범위
	public static float COINBLACKHOLE_POWER = 1000.0f;
	public static float COINBLOCKHOLE_WAITTIME = 0.5f;
	#endregion

	#region 피버
	public static float FEVER_GAUGE_PER_HITBALL = 30.0f;
	public static float FEVER_GAUGE_MISSBALL_FOR_MULTY_HITBALL = 3.0f;
	public static float FEVER_GAUGE_MINUS_FROM_FEVERMODE = 0.05f;
	public static float FEVER_MODE_BALL_SPEED = 1.3f;
	public static float FEVER_MODE_BALL_POWER = 2.0f;
	public static float FEVER_MODE_BGA_SPEED = 1.2f;
	#endregion

	#region 데이터 클래스
	/// <summary>
	/// Each field is filled from the Ball table column of the same name.
	/// </summary>
	public class Ball
	{
		public int id;
		public string name;
		public string assetId;
		public int collectionId;
		public BALLGRADETYPE ballGradeType;
		public float drawrate;
		public string iapId = string.Empty;
		public string iapPay = string.Empty;
	}

	public class BallCollection
	{
		public int id;
		public string name;
		public float drawrate;
		/// <summary>
		/// Not a column: LoadBallTable fills it from each ball's collectionId, in Ball table order.
		/// </summary>
		public List<int> vBallId = new List<int>();
	}

	public class BallPower
	{
		public int level;
		public int upgradeCost;
		public string tex;
		public string texFill;
	}
	#endregion

	#region 데이터
	/// <summary>
	/// Each name serves both as a Resources asset and as a key in the server's reference data; the
	/// Define key holds a map of constant names to values.
	/// </summary>
	private const string TABLE_BALL = "Ball";
	private const string TABLE_BALLCOLLECTION = "BallCollection";
	private const string TABLE_BALLPOWER = "BallPower";
	private const string REF_DEFINE = "Define";

	/// <summary>
	/// Lists keep table order, dictionaries serve lookups; each pair is cleared and refilled
	/// together so they stay in step.
	/// </summary>
	private static List<Ball> m_vBall = new List<Ball>();
	private static Dictionary<int, Ball> m_dictBall = new Dictionary<int, Ball>();
	private static List<BallCollection> m_vBallCollection = new List<BallCollection>();
	private static Dictionary<int, BallCollection> m_dictBallCollection = new Dictionary<int, BallCollection>();
	private static Dictionary<int, BallPower> m_dictBallPower = new Dictionary<int, BallPower>();

	//! 리소스의 표를 읽는다
	public static void Load()
	{
		string ball = Resources.Load<TextAsset>(TABLE_BALL).text;
		string ballCollection = Resources.Load<TextAsset>(TABLE_BALLCOLLECTION).text;
		string ballPower = Resources.Load<TextAsset>(TABLE_BALLPOWER).text;

		LoadBallTable(ball, ballCollection);
		LoadBallPowerTable(ballPower);
	}

	//! 게임 서버가 보낸 표와 상수로 바꾼다 (없으면 그대로)
	public static void LoadFromGameServer()
	{
		// Without server data every table and constant stays as loaded.
		Dictionary<string, object> refData = MonoSingletonNoCreate<PlatformManager>.Instance.RefData;
		if (refData == null)
		{
			return;
		}

		object value;
		// Only a map of names to values is applied, entry by entry; SetDefine ignores names it
		// doesn't know.
		if (refData.TryGetValue(REF_DEFINE, out value) && value is Dictionary<string, object>)
		{
			foreach (KeyValuePair<string, object> define in (Dictionary<string, object>)value)
			{
				SetDefine(define.Key, define.Value);
			}
		}

		string ball = ToCsvFromServer(refData, TABLE_BALL);
		string ballCollection = ToCsvFromServer(refData, TABLE_BALLCOLLECTION);
		// Balls and collections are parsed together, so a server copy of only one is paired with
		// the local text of the other.
		if (ball != null || ballCollection != null)
		{
			LoadBallTable(ball ?? Resources.Load<TextAsset>(TABLE_BALL).text, ballCollection ?? Resources.Load<TextAsset>(TABLE_BALLCOLLECTION).text);
		}

		string ballPower = ToCsvFromServer(refData, TABLE_BALLPOWER);
		if (ballPower != null)
		{
			LoadBallPowerTable(ballPower);
		}
	}

	/// <summary>
	/// Returns null, never throws, for an unknown id.
	/// </summary>
	public static Ball GetBall(int id)
	{
		Ball ball = null;
		m_dictBall.TryGetValue(id, out ball);
		return ball;
	}

	public static List<Ball> GetBallList()
	{
		// The same list object is cleared and refilled by every reload, so a held reference sees
		// the new rows.
		return m_vBall;
	}

	public static BallCollection GetBallCollection(int id)
	{
		BallCollection ballCollection = null;
		m_dictBallCollection.TryGetValue(id, out ballCollection);
		return ballCollection;
	}

	public static List<BallCollection> GetBallCollectionList()
	{
		return m_vBallCollection;
	}

	/// <summary>
	/// A scan in table order; for a collection with no balls it returns an empty list, never null.
	/// </summary>
	public static List<Ball> GetBallListFromCollection(int collectionId)
	{
		List<Ball> vBall = new List<Ball>();
		foreach (Ball ball in m_vBall)
		{
			if (ball.collectionId == collectionId)
			{
				vBall.Add(ball);
			}
		}
		return vBall;
	}

	public static BallPower GetBallPower(int level)
	{
		BallPower ballPower = null;
		m_dictBallPower.TryGetValue(level, out ballPower);
		return ballPower;
	}
	#endregion

	#region 파싱
	private static void LoadBallTable(string ballCsv, string ballCollectionCsv)
	{
		// Collections load first so each ball row below can find its collection and add its id.
		m_vBallCollection.Clear();
		m_dictBallCollection.Clear();
		foreach (Dictionary<string, string> row in ReadCsv(ballCollectionCsv))
		{
			BallCollection ballCollection = new BallCollection
			{
				id = ToInt(row["id"]),
				name = row["name"],
				drawrate = ToFloat(row["drawrate"])
			};
			m_vBallCollection.Add(ballCollection);
			// A repeated id makes Add throw, ending the load part-way with the row already in the
			// list.
			m_dictBallCollection.Add(ballCollection.id, ballCollection);
		}

		m_vBall.Clear();
		m_dictBall.Clear();
		foreach (Dictionary<string, string> row in ReadCsv(ballCsv))
		{
			// The grade text parses ignoring case; text that names no grade makes Enum.Parse
			// throw.
			Ball ball = new Ball
			{
				id = ToInt(row["id"]),
				name = row["name"],
				assetId = row["assetId"],
				collectionId = ToInt(row["collectionId"]),
				ballGradeType = (BALLGRADETYPE)Enum.Parse(typeof(BALLGRADETYPE), row["ballGradeType"], true),
				drawrate = ToFloat(row["drawrate"]),
				iapId = row["iapId"],
				iapPay = row["iapPay"]
			};
			m_vBall.Add(ball);
			m_dictBall.Add(ball.id, ball);

			// 컬렉션에 공을 묶는다
			BallCollection ballCollection = GetBallCollection(ball.collectionId);
			// A ball whose collection has no row is still listed, only in no collection.
			if (ballCollection != null)
			{
				ballCollection.vBallId.Add(ball.id);
			}
		}
	}

	private static void LoadBallPowerTable(string ballPowerCsv)
	{
		// Cleared first, so a reload replaces every level rather than adding to them.
		m_dictBallPower.Clear();
		foreach (Dictionary<string, string> row in ReadCsv(ballPowerCsv))
		{
			BallPower ballPower = new BallPower
			{
				level = ToInt(row["level"]),
				upgradeCost = ToInt(row["upgradeCost"]),
				tex = row["tex"],
				texFill = row["texFill"]
			};
			m_dictBallPower.Add(ballPower.level, ballPower);
		}
	}

	//! 헤더 한 줄, 그 뒤 한 줄에 하나의 레코드 (열 이름 -> 값)
	private static List<Dictionary<string, string>> ReadCsv(string csv)
	{
		List<Dictionary<string, string>> vRow = new List<Dictionary<string, string>>();
		// Carriage returns are removed so CRLF and LF files split alike.
		string[] lines = csv.Replace("\r", string.Empty).Split('\n');
		// The first line is always the header; its names are trimmed below.
		string[] header = lines[0].Split(',');

		for (int i = 1; i < lines.Length; i++)
		{
			// Blank lines are skipped, including the empty one after a final newline.
			if (string.IsNullOrEmpty(lines[i].Trim()))
			{
				continue;
			}

			string[] items = lines[i].Split(',');
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int j = 0; j < header.Length; j++)
			{
				// A short row gets empty strings for missing columns and cells beyond the header
				// are dropped: header level,upgradeCost,tex,texFill with line "2,100,a" gives
				// texFill "".
				row[header[j].Trim()] = j < items.Length ? items[j].Trim() : string.Empty;
			}
			vRow.Add(row);
		}
		return vRow;
	}

	private static string ToCsvFromServer(Dictionary<string, object> refData, string table)
	{
		object value;
		// Null for a missing key, a value that isn't a string, or an empty string.
		if (refData.TryGetValue(table, out value) && value is string && !string.IsNullOrEmpty((string)value))
		{
			return (string)value;
		}
		return null;
	}

	//! 상수 이름의 static 필드에 값을 넣는다 (long, double, string, 그 목록)
	private static void SetDefine(string name, object value)
	{
		// Only this class's public static fields can be set.
		FieldInfo field = typeof(CommonDefine).GetField(name, BindingFlags.Public | BindingFlags.Static);
		if (field == null || value == null)
		{
			return;
		}

		// GetElementType is null for a field that isn't an array.
		Type elementType = field.FieldType.GetElementType();
		// Arrays of primitives or strings take a list; a Vector2 array such as
		// BALL_COLLECTION_SKILL_VALUE keeps its value, as does an array field sent a non-list
		// value.
		if (elementType != null && (elementType.IsPrimitive || elementType == typeof(string)) && value is List<object>)
		{
			List<object> vValue = (List<object>)value;
			Array array = Array.CreateInstance(elementType, vValue.Count);
			for (int i = 0; i < vValue.Count; i++)
			{
				// Each element converts with the invariant culture, so a long 5 becomes int 5 and
				// a double 0.2 float 0.2.
				array.SetValue(Convert.ChangeType(vValue[i], elementType, CultureInfo.InvariantCulture), i);
			}
			field.SetValue(null, array);
		}
		else if (elementType == null)
		{
			// A scalar converts to the field's type, for example a double 0.3 sent for ITEM_RATE
			// becomes a float.
			field.SetValue(null, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
		}
	}

	private static int ToInt(string value)
	{
		// The invariant culture keeps parsing the same on any device locale.
		return Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	private static float ToFloat(string value)
	{
		return Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}
	#endregion
}
