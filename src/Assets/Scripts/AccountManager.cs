/*
 * Keeps the player's account state: currencies, scores, owned balls, selected ball, upgrade level,
 * timed bonus skills, ad cooldowns, rating prompts and last-week rewards. Almost every value is
 * read from and written straight back to the SaveData singleton on each access, so the properties
 * reflect storage rather than cached fields. The exceptions are the owned-ball list with its
 * per-collection grouping and grade counters, and the active bonus skills; Load must run before
 * these are used. Changes are reported through the public Action fields, and most spending or
 * earning is also reported to PlatformManager and AnalyticsManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class AccountManager : MonoSingletonNoCreate<AccountManager> {

	/// <summary>
	/// Listeners receive the bool passed to the private SetCoin, SetGem and SetBoost overloads:
	/// true when a value was set outright (public Set* or the last-week reward), false when it was
	/// added to or spent from.
	/// </summary>
	public Action<bool> eventChangeCoin;
	public Action<bool> eventChangeGem;
	public Action<bool> eventChangeBoost;
	public Action eventChangeBall;
	public Action eventChangeRandomBallMode;
	public Action eventChangeBallUpgradeLevel;
	public Action<int> eventAddBall;
	public Action<int> eventCollectedSet;
	public Action<PlayedBallCollectionBonusSkill> eventChangePlayedBallCollectionBonusSkill;
	public Action<int, bool> eventDrawBall;
	public Action eventEarnVideoAd;

	#region ResultProperty

	/// <summary>
	/// Filled by EndGame and cleared by ResetAll; it stays null until the first game ends.
	/// </summary>
	PlayedDataInfo				m_lastPlayedDataInfo;	//직전 플레이 정보

	/// <summary>
	/// Reset to zero by PlayGame and increased by AddGameCoin, so during a game it holds only that
	/// game's earnings.
	/// </summary>
	int							m_lastGameCoin;			//직전 게임에서 획득한 게임 코인

	#endregion

	#region Properties

	public int PlayCount {
		get {return Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.PlayCount, 0);}
		private set {Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.PlayCount, value);}
	}

	public int MaxUpgradeLevel {
		// The cap grows with the owned ball grades and is clamped to BALL_POWER_MAX_LEVEL. For
		// example, with per-grade weights of 1, 2 and 5, three normal, one rare and no legend
		// balls give 3 + 2 + 0 = 5.
		get {return Mathf.Min(CommonDefine.BALL_POWER_MAX_LEVEL, NormalBallCount * CommonDefine.BALL_GRADE_NORMAL_TO_BALL_LEVEL + RareBallCount * CommonDefine.BALL_GRADE_RARE_TO_BALL_LEVEL + LegendBallCount * CommonDefine.BALL_GRADE_LEGEND_TO_BALL_LEVEL);}
	}

	public int NextShowEarnVideoAdTime {
		// The saved value is when the last earn ad was shown, in UTC seconds, so adding the limit
		// gives the earliest time the next one may be shown.
		get {return Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.ShowEarnVideoAdTime, 0) + CommonDefine.RESULT_EARN_VIDEO_AD_LIMIT;}
	}

	public int NextShowContinueVideoAdTime {
		get {return Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.ShowContinueVideoAdTime,0) + CommonDefine.CONTINUE_VIDEO_AD_LIMIT_TIME;}
	}

	#region TimeSpanProperty

	public TimeSpan RemainShowEarnVideoAdTime {
		// Clamped at zero, so once the next show time has passed this is TimeSpan.Zero rather than
		// a negative span.
		get {return TimeSpan.FromSeconds(Mathf.Max(0,NextShowEarnVideoAdTime - Utility.CurrentUtcTime()));}
	}

	public TimeSpan RemainShowContinueVideoAdTime {
		get {return TimeSpan.FromSeconds(Mathf.Max(0, NextShowContinueVideoAdTime - Utility.CurrentUtcTime()));}
	}

	#endregion

	public int Coin {get {return Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.Coin, CommonDefine.ACCOUNT_INIT_COIN);}}
	public int ServerCoin {
		// In the Result phase the coins from the game just played are already in Coin, so
		// subtracting m_lastGameCoin gives the balance from before that game.
		get {
			if ( MonoSingletonNoCreate<PhaseManager>.Instance.CurrentPhase == (int)PhaseManager.Phase.Result ) {
				return Coin - m_lastGameCoin;
			}
			return Coin;
		}
	}
	public int Boost {get {return Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.Boost, CommonDefine.ACCOUNT_INIT_BOOST);}}
	public int Gem {get {return Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.Gem, CommonDefine.ACCOUNT_INIT_GEM);}}

	public int WeeklyBestScore {
		// The high score is tied to the time it was saved. If the current week started after that
		// time, both keys are zeroed here and 0 is returned, so even a read can write to storage.
		get {
			var savedTime = Utility.FromUtcTime(Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.WeeklyHighScoreTime, 0));
			if ( MonoSingletonNoCreate<PlatformManager>.Instance.CurrentWeeklyStartTime > savedTime ) {
				Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.WeeklyHighScoreTime, 0);
				Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.WeeklyHighScore, 0);
				return 0;
			}
			return Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.WeeklyHighScore, 0);
		}
		// Setting the score also stamps the current UTC time, which the getter later compares with
		// the week start.
		set {
			Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.WeeklyHighScoreTime, Utility.CurrentUtcTime());
			Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.WeeklyHighScore, value);
		}
	}
	public int BestScore {
		get {return Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.HighScore, 0);}
		private set {Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.HighScore, value);}
	}

	public int LastGameCoin {get {return m_lastGameCoin;}}
	public PlayedDataInfo LastPlayedDataInfo {get {return m_lastPlayedDataInfo;}}

	public int CurrentBallId {get {return Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.BallID_New, CommonDefine.DEFAULT_BALL_ID);}}		//현재 선택한 공

	/// <summary>
	/// Owned ball ids in the order they were added. UpdateMyBall replaces this instance, so callers
	/// holding BallList may keep an old list.
	/// </summary>
	List<int>   m_vBall = new List<int>();												//내가 뽑은 공 리스트
	public List<int> BallList {get {return m_vBall;}}				//리스트 열기

	/// <summary>
	/// Maps a collection id to the owned balls in it; AddBall and UpdateMyBall keep it in step with
	/// m_vBall and the grade counters.
	/// </summary>
	Dictionary<int, List<int>> m_dictBallCollection = new Dictionary<int, List<int>>();	//내가 뽑은 리트스를 컬렉션으로 그룹한 컬렉션

	int							m_collectionSetCount;		//완성한 컬렉션 수
	public int CollectionSetCount {get {return m_collectionSetCount;}}

	int							m_legendBallCount;			//전설 공 수
	public int LegendBallCount {get {return m_legendBallCount;}}

	int							m_rareBallCount;			//레어 공 수
	public int RareBallCount {get {return m_rareBallCount;}}

	int							m_normalBallCount;			//일반 공 수
	public int NormalBallCount {get {return m_normalBallCount;}}

	/// <summary>
	/// Both the setter and the stored flag are written on every set, and eventChangeRandomBallMode
	/// fires even when the value does not change.
	/// </summary>
	public bool IsRandomBallMode { get {return Singleton<SaveData>.Instance.LoadBool(SaveData.SaveType.IsRandomBallMode, false);} private set { Singleton<SaveData>.Instance.SaveBool(SaveData.SaveType.IsRandomBallMode, value); Utility.SafeInvoke(eventChangeRandomBallMode);}}

	// 공 강화레벨
	public int BallUpgradeLevel {get {return Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.BallUpgradeLevel, CommonDefine.BALL_POWER_START_LEVEL);}}


	List<PlayedBallCollectionBonusSkill> m_vPlayedBallCollectionBonusSkill = new List<PlayedBallCollectionBonusSkill>();
	public List<PlayedBallCollectionBonusSkill> PlayedBallCollectionBonusSkillList {get {return m_vPlayedBallCollectionBonusSkill;}}

	//공 강화에 사용할 골드
	public int CoinPowerUp {
		get {
			// The cost is that of the next level; when GetBallPower returns no entry for it, such
			// as past the last defined level, the cost is 0.
			var ballPower = CommonDefine.GetBallPower(BallUpgradeLevel + 1);
			if (ballPower == null) {
				return 0;
			}
			return ballPower.upgradeCost;
		}
	}

	//튜토리얼 상황 체크
	public bool IsPlayTutorial {get {return PlayCount == 0 && BestScore == 0 && CurrentBallId == CommonDefine.DEFAULT_BALL_ID;}}

	//지난 주 명예의 전당 보드 보상 관련 로드된 데이터 사용가능 여부
	bool m_isGetLastWeekReward = false;
	/// <summary>
	/// True only after SetLastWeekReward loaded a real rank and before GotLastWeekReward has paid
	/// it out in this session.
	/// </summary>
	public bool IsGetLastWeekReward {get {return m_isGetLastWeekReward && !m_isGotLastWeekReward;}}

	bool m_isGotLastWeekReward = false;

	//지난 주 순위
	int m_lastWeekRank = -1;
	public int LastWeekRank {get {return m_lastWeekRank;}}

	//지난 주 순위에 따라 받을 코인
	int m_lastWeekRewardCoin;
	public int LastWeekRewardCoin {get {return m_lastWeekRewardCoin;}}

	//지난 주 순위에 따라 받을 젬
	int m_lastWeekRewardGem;
	public int LastWeekRewardGem {get {return m_lastWeekRewardGem;}}

	//지난 주 순위에 따라 받을 물약
	int m_lastWeekRewardBoost;
	public int LastWeekRewardBoost {get {return m_lastWeekRewardBoost;}}

	//지난 주 명예의 전당 보상플레이어의 친구수
	int m_lastWeekFriend;
	public int LastWeekFriend {get {return m_lastWeekFriend;}}

	/// <summary>
	/// Shown only when invitable friends are loaded and more than INVITE_SHOW_HOUR hours have
	/// passed since ShowInvite last stamped the time; with nothing stamped the saved time is 0, so
	/// the gap is large.
	/// </summary>
	public bool IsShowInvite { get { return MonoSingletonNoCreate<PlatformManager>.Instance.IsLoadedInvitableFriend && TimeSpan.FromSeconds(Utility.CurrentUtcTime() - Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.InviteShowTime, 0)).TotalHours > CommonDefine.INVITE_SHOW_HOUR; } }

	#endregion

	#region PlayedInfoClass

	//직전 플레이 정보
	public class PlayedDataInfo{
		public int							score;				//떨어트린 갯수
		public bool							isBestScore;		//명예의 전당 기록 경신여부
		public bool							isWeeklyBestScore;	//주간 기록 경신여부

	}
	
	/// <summary>
	/// One active timed bonus, stored as JSON by SavePlayedBallCollectionBonusSkill. Times are UTC
	/// seconds from Utility.CurrentUtcTime.
	/// </summary>
	public class PlayedBallCollectionBonusSkill {
		public CommonDefine.BALLCOLLECTIONSKILLTYPE	skillType = CommonDefine.BALLCOLLECTIONSKILLTYPE.NONE;			//보너스 스킬 타입
		public int									startTime;				//버프 시작 시간
		public int									durationTime;			//지속 시간
		public float								value;					//보너스 스킬 계산 배율
		public int									extendCount;			//지속 시간 확장 횟수 (횟수 제한 때문에 저장해둠)

		public PlayedBallCollectionBonusSkill(CommonDefine.BALLCOLLECTIONSKILLTYPE _skillType, int _startTime, int _durationTime, float _value) {
			skillType		= _skillType;
			startTime		= _startTime;
			durationTime	= _durationTime;
			value			= _value;
			extendCount		= 0;
		}

		public PlayedBallCollectionBonusSkill(CommonDefine.BALLCOLLECTIONSKILLTYPE _skillType, int _startTime, int _durationTime, float _value, int _extendCount) {
			skillType		= _skillType;
			startTime		= _startTime;
			durationTime	= _durationTime;
			value			= _value;
			extendCount		= _extendCount;
		}

		/// <summary>
		/// Lengthens the original duration instead of restarting it, and counts the use against the
		/// extend limit.
		/// </summary>
		public void ExtendTime(int extendTime) {
			durationTime += extendTime;
			extendCount++;
		}

		public bool IsPlaying {
			get {return RemainTime > 0;} 
		}

		/// <summary>
		/// Ends at startTime + durationTime. If the clock now reads earlier than startTime, the
		/// result is 0, so the skill counts as expired and UpdateBallCollectionBonusSkill drops it.
		/// For example, start 1000 with duration 300 at time 1100 gives 200.
		/// </summary>
		public int RemainTime {
			get {
				int curTime = Utility.CurrentUtcTime();
				if (curTime < startTime) {	//수정된 시간을 체크
					return 0;
				}
				return Mathf.Max(0,startTime + durationTime - curTime);
			} 
		}

		public bool IsExtendPossible {
			get {
				return extendCount < CommonDefine.BALL_COLLECTION_SKILL_EXTEND_COUNT_MAX;
			}
		}
	}

	#endregion

	#region InitUserInfo

	//유저 정보에 대한 데이타 초기화
	public void Load() {
		// The ball list is loaded first; the skill load then prunes expired skills and saves the
		// result.
		LoadBallList();
		LoadPlayedBallCollectionBonusSkill();
	}

	//내가 가지고 있는 공 리스트 로드
	void LoadBallList() {
		m_vBall.Clear();
		m_dictBallCollection.Clear();

		// With no saved list the player owns only the selected ball, which defaults to
		// DEFAULT_BALL_ID.
		var savedBallList = Singleton<SaveData>.Instance.LoadString(SaveData.SaveType.BallList_New, string.Empty);
		List<int> willAddBallList = new List<int>();
		if (string.IsNullOrEmpty(savedBallList)) {
			willAddBallList.Add(CurrentBallId);
		}
		else {
			// Convert.ToInt32 accepts whatever numeric type the JSON parser returns for each
			// entry.
			var ballList = Json.Deserialize(savedBallList) as List<object>;
			foreach (var one in ballList) {
				willAddBallList.Add(Convert.ToInt32(one));
			}
		}

		// This rebuilds the grade counters and collection groups, reselects the current ball and
		// saves the list back.
		UpdateMyBall(willAddBallList, CurrentBallId);
	}

	//내가 가지고 있는 공 리스트 저장
	void SaveBallList() {
		var serializeList = Json.Serialize(m_vBall);
		Singleton<SaveData>.Instance.SaveString(SaveData.SaveType.BallList_New, serializeList); 
	}

	//스킬 처리까지
	void AddBall(int ballId, bool isPlaySkill, bool isSave, bool isNotify) {
		// The bonus roll comes before the ownership check, so a duplicate ball can still grant a
		// skill even though nothing is added.
		if(isPlaySkill)
			PlayBallCollectionSkill(CommonDefine.BALL_COLLECTION_SKILL_ADD_BALL_RATE);

		if (IsMyBall(ballId)) {
			return;
		}

		m_vBall.Add(ballId);
			
		CommonDefine.Ball ballInfo = CommonDefine.GetBall(ballId);
		switch (ballInfo.ballGradeType) {
			case CommonDefine.BALLGRADETYPE.LEGEND:		m_legendBallCount++;	break;
			case CommonDefine.BALLGRADETYPE.RARE:		m_rareBallCount++;		break;
			case CommonDefine.BALLGRADETYPE.NORMAL:		m_normalBallCount++;	break;
		}
		List<int> list;
		if (!m_dictBallCollection.TryGetValue(ballInfo.collectionId, out list)) {
			list = new List<int>();
			m_dictBallCollection.Add(ballInfo.collectionId, list);
		}

		list.Add(ballId);

		if (isNotify) {
			Utility.SafeInvoke(eventAddBall, ballId);
		}

		//컬렉션 모두 완료!
		if (CommonDefine.GetBallCollection(ballInfo.collectionId).vBallId.Count == list.Count) {
			BallCollectionComplete(ballInfo.collectionId, isPlaySkill);
		}

		if(isSave)
			SaveBallList();

		MonoSingletonNoCreate<AnalyticsManager>.Instance.AddBall(ballId);
	}

	//컬렉션 완료시
	void BallCollectionComplete(int collectionId, bool isPlaySkill) {
		m_collectionSetCount++;

		if(isPlaySkill)
			PlayBallCollectionSkill(CommonDefine.BALL_COLLECTION_SKILL_COLLECTION_RATE);

		Utility.SafeInvoke(eventCollectedSet, collectionId);
		MonoSingletonNoCreate<AnalyticsManager>.Instance.Collected(collectionId);
	}

	//확률에 대한 스킬 처리 체크
	void PlayBallCollectionSkill(float rate) {
		// Expired skills are pruned first so that they neither fill a slot nor block their type in
		// MakeBallCollectionSkill.
		UpdateBallCollectionBonusSkill();
		var skill = MakeBallCollectionSkill(rate);
		if (skill != null) {
			// The new skill is saved straight away, so a restart keeps its start time and
			// duration.
			m_vPlayedBallCollectionBonusSkill.Add(skill);
			Utility.SafeInvoke(eventChangePlayedBallCollectionBonusSkill, skill);
			SavePlayedBallCollectionBonusSkill();
		}
	}

	//보너스 스킬 받을 수 있는지 체크 및 무슨 타입의 스킬인지 체크해서 PlayedBallCollectionBonusSkill클래스 타입에 데이터 기록
	PlayedBallCollectionBonusSkill MakeBallCollectionSkill(float rate) {

		//보너스 슬롯이 다 차있는 경우 null반환
		if (m_vPlayedBallCollectionBonusSkill.Count >= CommonDefine.BALL_COLLECTION_SKILL_COUNT_MAX) {
			return null;
		}

		//확률 계산
		var cur = UnityEngine.Random.Range(0f, 1f);
		// Random.Range(0f, 1f) can return 1, so a rate of 1 always passes and a rate of 0 passes
		// only on an exact 0.
		if (cur > rate) {
			return	null;
		}

		//현재 발동하지 않은 보너스 타입의 리스트
		var skillTypeRateList = new float[CommonDefine.BALL_COLLECTION_SKILL_TYPE_RATE.Length];
		for (int typeIndex = 0; typeIndex < 4; typeIndex++) {
			var bFind = false;
			foreach (var check in m_vPlayedBallCollectionBonusSkill) {
				if ((int)check.skillType == typeIndex) {
					bFind = true;
					break;
				}
			}
			// Types that are already active get weight 0, so RandomFromRate can never pick a
			// second copy of one.
			skillTypeRateList[typeIndex] = bFind ? 0 : CommonDefine.BALL_COLLECTION_SKILL_TYPE_RATE[typeIndex];
		}
		
		//스킬 타입의 리스트 중 현재는 아이템을 획득한 보너스 타입이 나왔는지 체크
		var skillTypeIndex = Utility.RandomFromRate(skillTypeRateList);
		CommonDefine.BALLCOLLECTIONSKILLTYPE skillType = (CommonDefine.BALLCOLLECTIONSKILLTYPE)skillTypeIndex;
		//없다면 null 반환
		if (skillType == CommonDefine.BALLCOLLECTIONSKILLTYPE.NONE) {
			return null;
		}

		//보너스 지속 타임 계산

		var skillTimeIndex = Utility.RandomFromRate(CommonDefine.BALL_COLLECTION_SKILL_TIME_RATE);
		// The duration comes from a weighted pick over BALL_COLLECTION_SKILL_TIME_RATE, which
		// indexes into BALL_COLLECTION_SKILL_TIME.
		int skillTimeSec = CommonDefine.BALL_COLLECTION_SKILL_TIME[skillTimeIndex];

		//스킬 수치
		float skillValue = UnityEngine.Random.Range(CommonDefine.BALL_COLLECTION_SKILL_VALUE[(int)skillType].x, CommonDefine.BALL_COLLECTION_SKILL_VALUE[(int)skillType].y);
		
		return new PlayedBallCollectionBonusSkill(skillType, Utility.CurrentUtcTime(), skillTimeSec, skillValue);
	}

	//받은 보너스 타입에 대한 데이터 저장 
	void SavePlayedBallCollectionBonusSkill() {
		// The keys written here are the keys LoadPlayedBallCollectionBonusSkill reads, so both
		// must change together.
		var skillList = new List<object>();
		foreach (var one in m_vPlayedBallCollectionBonusSkill) {
			var skillInfo = new Dictionary<string, object>();
			skillInfo.Add("skillType", (int)one.skillType);
			skillInfo.Add("startTime", one.startTime);
			skillInfo.Add("durationTime", one.durationTime);
			skillInfo.Add("value", one.value);
			skillInfo.Add("extendCount", one.extendCount);
			skillList.Add(skillInfo);
		}
		var serializeSkill = Json.Serialize(skillList);
		Singleton<SaveData>.Instance.SaveString(SaveData.SaveType.PlayedBallCollectionSkill, serializeSkill); 
	}

	//받은 보너스 타입에 대한 데이터 로드
	void LoadPlayedBallCollectionBonusSkill() {
		m_vPlayedBallCollectionBonusSkill.Clear();

		var savedPlayedBallCollectionSkillInfo = Singleton<SaveData>.Instance.LoadString(SaveData.SaveType.PlayedBallCollectionSkill, string.Empty);
		if (!string.IsNullOrEmpty(savedPlayedBallCollectionSkillInfo)) {
			var savedSkillList = Json.Deserialize(savedPlayedBallCollectionSkillInfo) as List<object>;
			foreach (var one in savedSkillList) {
				var skillInfo = one as Dictionary<string, object>;
				var skillType = (CommonDefine.BALLCOLLECTIONSKILLTYPE)Convert.ToInt32(skillInfo["skillType"]);
				var startTime = Convert.ToInt32(skillInfo["startTime"]);
				var durationTime = Convert.ToInt32(skillInfo["durationTime"]);
				var value = Convert.ToSingle(skillInfo["value"]);
				var extendCount = Convert.ToInt32(skillInfo["extendCount"]);
				m_vPlayedBallCollectionBonusSkill.Add(new PlayedBallCollectionBonusSkill(skillType, startTime, durationTime, value, extendCount));
			}
		}

		// Skills that ran out while the app was closed are removed, and the list is saved again
		// whenever one is dropped.
		UpdateBallCollectionBonusSkill();
	}

	#endregion

	#region PrivateFunction

	void SetCoin(int coin, bool isFromSet) {
		Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.Coin, coin);
		Utility.SafeInvoke(eventChangeCoin, isFromSet);
	}
	void SetGem(int gem, bool isFromSet) {
		Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.Gem, gem);
		Utility.SafeInvoke(eventChangeGem, isFromSet);
	}
	void SetBoost(int boost, bool isFromSet) {
		Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.Boost, boost);
		Utility.SafeInvoke(eventChangeBoost, isFromSet);
	}

	void SelectBall(int ballId, bool isCallNotify) {
		//서버 체크 2가지(1.가지고 있지 않은 공이면 skip  2.서버나 상단 foreach의 중복체크)
		if (!IsMyBall(ballId)) {
			return;
		}
		Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.BallID_New, ballId);
		if (isCallNotify) {
			Utility.SafeInvoke(eventChangeBall);
		}
	}

	void SetBallUpgradeLevel(int level, bool isCallNotify) {
		Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.BallUpgradeLevel, level);
		// Each level change is passed to GameCenterManager, both from upgrades and from direct
		// sets.
		MonoSingletonNoCreate<GameCenterManager>.Instance.UpgradeLevel(level);

		if (isCallNotify) Utility.SafeInvoke(eventChangeBallUpgradeLevel);
	}
	#endregion


    public void ResetAll()
    {
        // Deleting the keys makes the getters fall back to their defaults, such as
        // ACCOUNT_INIT_COIN and DEFAULT_BALL_ID.
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.WeeklyHighScore);
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.WeeklyHighScoreTime);
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.HighScore);
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.Stage);

        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.BallID_New);
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.BallList_New);
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.IsRandomBallMode);
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.PlayedBallCollectionSkill);
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.BallUpgradeLevel);

        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.Coin);
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.Gem);
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.Boost);

        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.ShowEarnVideoAdTime);
        Singleton<SaveData>.Instance.DeleteData(SaveData.SaveType.ShowContinueVideoAdTime);

        //리셋후에 정보 로드
        LoadBallList();
        LoadPlayedBallCollectionBonusSkill();

        //게임플레이 정보 리셋
        m_lastPlayedDataInfo = null;
        // Clearing this makes ServerCoin and LastGameCoin stop subtracting the earnings of the
        // game that was in progress.
        m_lastGameCoin = 0;

        //만약 게임 플레이 중이었다면, 메인 화면으로 강제 이동
        MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Main);
    }


	#region MoneyAction

	public bool TryUseCoin(int coin) {
		if (Coin < coin) {
			return false;
		}

		// The platform is told before the local balance drops; nothing is reported if the balance
		// is short.
		MonoSingletonNoCreate<PlatformManager>.Instance.UseCoin(coin);
		SetCoin(Coin - coin, false);

		return true;
	}
	// 젬은 보상받지 않는 방법에 한해서 사용
	public bool TryUseGem(int gem) {
		if (Gem < gem) {
			return false;
		}

		MonoSingletonNoCreate<PlatformManager>.Instance.UseGem(gem);
		SetGem(Gem - gem, false);
		return true;
	}

	public bool TryUseBoost() {
		// A boost is used one at a time and is refused at zero or below.
		if (Boost <= 0) {
			return false;
		}

		SetBoost(Boost - 1, false);
		MonoSingletonNoCreate<PlatformManager>.Instance.UseBoost(1);

		return true;
	}

	#endregion

	#region PublicFunction

	//시간체크(다른시간으로 접속해도 값변경 불가)
	public void UpdateBallCollectionBonusSkill() {
		//만료시간이 지난 스킬은 배열에서 지운다
		int index = 0;
		// The index advances only when the current entry is kept, because RemoveAt shifts the next
		// entry into the same slot.
		while (index < m_vPlayedBallCollectionBonusSkill.Count) {
			if (m_vPlayedBallCollectionBonusSkill[index].IsPlaying == false) {
				m_vPlayedBallCollectionBonusSkill.RemoveAt(index);
				// A null argument tells listeners that a skill was removed rather than added or
				// extended.
				Utility.SafeInvoke(eventChangePlayedBallCollectionBonusSkill, null);

				SavePlayedBallCollectionBonusSkill(); 
			}
			else {
				index++;
			}
		}
	}

	//보너스 타임 확장(젬으로 구매)
	public void ExtendBallCollectionBonusSkillTime(PlayedBallCollectionBonusSkill playedSkill) {
		// The gem cost is charged only if the extend limit has not been reached and the balance
		// covers it.
		if (CommonDefine.BALL_COLLECTION_SKILL_EXTEND_COUNT_MAX > playedSkill.extendCount && TryUseGem(CommonDefine.GEM_COLLECTION_EXTEND_TIME)) {
			// The extra time uses the same weighted table as a new skill's duration.
			var skillTimeRateList = CommonDefine.BALL_COLLECTION_SKILL_TIME_RATE;
			var skillTimeIndex = Utility.RandomFromRate(skillTimeRateList);
			int skillTimeSec = CommonDefine.BALL_COLLECTION_SKILL_TIME[skillTimeIndex];

			if (CommonDefine.BALL_COLLECTION_SKILL_EXTEND_COUNT_MAX > playedSkill.extendCount) {
				playedSkill.ExtendTime(skillTimeSec);
				Utility.SafeInvoke(eventChangePlayedBallCollectionBonusSkill, playedSkill);
			}

			// Saved even when the inner check fails, which keeps storage matched to the list.
			SavePlayedBallCollectionBonusSkill();
		}
	}

	//보상받지않는 코인을 획득한 경우
	public void GainCoin(int coin) {
		SetCoin(Coin + coin, false);
		MonoSingletonNoCreate<PlatformManager>.Instance.GainCoin(coin);
	}
	//광고보고 받은 코인을 획득
	public void GainCoinFromAd(int coin) {
		SetCoin(Coin + coin, false);
		MonoSingletonNoCreate<PlatformManager>.Instance.GainCoinFromVideo(coin);
	}

	public void AddGameCoin(int add) {
		SetCoin(Coin + add, false);
		// Also added to the saved Coin at once, so coins earned in a game survive a quit mid-game.
		m_lastGameCoin += add;
	}

	public void BuyCoin(int coin) {
		SetCoin(Coin + coin, false);
		MonoSingletonNoCreate<PlatformManager>.Instance.BuyCoin(coin);
	}

	public void BuyBoost(int boost) {
		SetBoost(Boost + boost, false);
		MonoSingletonNoCreate<PlatformManager>.Instance.BuyBoost(boost);
	}

	public void AddBoost(int boost) {
		SetBoost(Boost + boost, false);
		MonoSingletonNoCreate<PlatformManager>.Instance.GainBoost(boost);
	}

	public void SetCoin(int coin) {
		SetCoin(coin, true);
	}
	public void BuyGem(int gem) {
		SetGem(Gem + gem, false);
		MonoSingletonNoCreate<PlatformManager>.Instance.BuyGem(gem);
	}

	public void GainGem(int gem) {
		SetGem(Gem + gem, false);
		MonoSingletonNoCreate<PlatformManager>.Instance.GainGem(gem);
	}
		
	public void SetGem(int gem) {
		SetGem(gem, true);
	}

	public void SetBoost(int boost) {
		SetBoost(boost, true);
	}

	public void SetBallUpgradeLevel(int level) {
		SetBallUpgradeLevel(level, true);
	}
	
	#endregion

	#region PublicMemberFunction

	//서버 체크후 내가 가지고 있는 공 세팅
	public void UpdateMyBall(List<int> ballIds, int selectBallId) {
		// Rebuilds all derived state from scratch: the ball list, the collection groups, the grade
		// counters and the completed-set count.
		m_vBall.Clear();
		m_dictBallCollection.Clear();

		m_collectionSetCount = 0;
		m_legendBallCount = 0;
		m_rareBallCount = 0;
		m_normalBallCount = 0;

		// A copy is taken, so later changes to the caller's list do not reach m_vBall.
		m_vBall = new List<int>(ballIds);

		foreach (var ballId in m_vBall) {
			var ballInfo = CommonDefine.GetBall(ballId);
			switch (ballInfo.ballGradeType) {
			case CommonDefine.BALLGRADETYPE.LEGEND:		m_legendBallCount++;	break;
			case CommonDefine.BALLGRADETYPE.RARE:		m_rareBallCount++;		break;
			case CommonDefine.BALLGRADETYPE.NORMAL:		m_normalBallCount++;	break;
			}
			List<int> list;
			if (!m_dictBallCollection.TryGetValue(ballInfo.collectionId, out list)) {
				list = new List<int>();
				m_dictBallCollection.Add(ballInfo.collectionId, list);
			}

			list.Add(ballId);
			// Counted when a group reaches its definition's size. With duplicate ids in ballIds
			// the group can overshoot, and the equality then holds only once.
			if (CommonDefine.GetBallCollection(ballInfo.collectionId).vBallId.Count == list.Count) {
				m_collectionSetCount++;
			}
		}

		// If selectBallId is not in the list the saved selection is left unchanged, but
		// eventChangeBall fires only when the selection is made.
		SelectBall(selectBallId, true);

		SaveBallList();
	}

	public void AddBall(int ballId, bool isFromServer = false) {
		// Only new balls added locally are reported to the platform; server-sourced balls are
		// already known there.
		if (isFromServer == false && !IsMyBall(ballId)) {
			MonoSingletonNoCreate<PlatformManager>.Instance.AddBall(ballId);
		}
		
		// Server-sourced balls skip the bonus roll and the eventAddBall notice but are still
		// saved.
		AddBall(ballId, !isFromServer, true, !isFromServer);
	}

	public void DrawBall() {
		DrawBall(-1);
	}

	public void DrawBall(int collectionId) {
		// -1 means a coin draw from a random collection; any other value means a gem draw from
		// that collection.
		bool isGem = collectionId != -1;
		if (collectionId == -1) {
			if (TryUseCoin(CommonDefine.COIN_WIN_A_PRIZE)) {
				var collectionList = CommonDefine.GetBallCollectionList();
				var drawrateList = new float[collectionList.Count];
				
				int index = 0;
				foreach (var currentBallCollection in collectionList) {
					drawrateList[index] = currentBallCollection.drawrate;
					index++;
				}
				
				// The collection is picked by each collection's drawrate weight; for example,
				// weights 3 and 1 pick the first about 75% of the time.
				int collectionIndex = Utility.RandomFromRate(drawrateList);
				collectionId = collectionList[collectionIndex].id;
			}
			else {
				return;
			}
		}
		else if (!TryUseGem(CommonDefine.GEM_GACHA)) {
			return;
		}
		
		List<CommonDefine.Ball> list = CommonDefine.GetBallListFromCollection(collectionId);
		float[] ballDrawrateList = new float[list.Count];
		int ballIndex = 0;
		foreach (var currentBall in list) {
			// In a gem draw every ball with a positive drawrate gets weight 1, which makes them
			// equally likely; balls with weight 0 stay out of the draw.
			ballDrawrateList[ballIndex] = isGem && currentBall.drawrate > 0 ? 1 : currentBall.drawrate;
			ballIndex++;
		}
		
		int drawBallIndex = Utility.RandomFromRate(ballDrawrateList);
		var findball = list[drawBallIndex];
		// Read before AddBall, which would otherwise make every drawn ball count as owned.
		bool isNew = !IsMyBall(findball.id);
		// Uses the public overload with isFromServer false, so a new ball is reported to the
		// platform and a bonus skill roll happens even for duplicates.
		AddBall(findball.id);
		
		Utility.SafeInvoke(eventDrawBall, findball.id, isNew);
		MonoSingletonNoCreate<AnalyticsManager>.Instance.DrawBall(isGem);

	}

	[ContextMenu("TryMakeRandomSaleBall")]
	void TestMakeRandomSaleBall() {
		// A context-menu test that runs the sale pick a thousand times and ignores the results.
		for (int i = 0; i < 1000; i++) {
			int ballId = 0;
			TryMakeRandomSaleBall(out ballId);
		}
	}

	public bool TryMakeRandomSaleBall(out int ballId) {
		int winBall = -1;
		// The total ball count is the shared divisor of every collection weight below.
		int ballSize = CommonDefine.GetBallList().Count;

		//세일로 나가는 ID는 컬렉션에 포함되어야 하지만, 보유하고 있지 않아야 한다.
		//컬렉션으로 등급당 보유하고 있지 않은 공들을 뽑아야 한다.
		var collectionList = CommonDefine.GetBallCollectionList();
		var collectionrateList = new float[collectionList.Count];
		int collerctionindex = 0;

		//안가진 비중을 구해서 컬렉션확률을 구해낸다.
		foreach (var currentBallCollection in collectionList) {
			var vBallList = GetBallListFromCollectionId(currentBallCollection.id);

			// The weight is the share of all balls that are still missing from this collection.
			// For example, a collection of 5 with 2 owned out of 20 balls gives 3/20 = 0.15, and a
			// complete collection gets 0.
			var rate = (float)(currentBallCollection.vBallId.Count - vBallList.Count) / (float)ballSize;
			collectionrateList[collerctionindex] = rate;
			
			collerctionindex ++;
		}

		//계산된 확률에 따라서 컬렉션에서 하나의 컬렉션을 뽑는다(가지고 있는 비중이 낮은것으로)
		int winCollectionIndex = Utility.RandomFromRate(collectionrateList);
		var winCollection = CommonDefine.GetBallListFromCollection(collectionList[winCollectionIndex].id);

		//이제 컬렉션중에 착용할 공을 뽑아야 하는데 가질수가 있으므로 우선 드로우확률로 뽑기를 하고,
		//현재 뽑은 공을 가지고 있는경우, 가지고 있지 않은 공의 목록을 탐색한다.
		//보유하지 않은 공에서는 일반공우선 -> 레어공 - > 전설공 순으로 선택된다.

		//컬렉션에서 세일로 나가게 될 볼이름을 선정한다.
		var ballrateList = new float[winCollection.Count];
		int ballindex = 0;
		foreach (var currentBall in winCollection) {
			ballrateList [ballindex] = currentBall.drawrate;
			ballindex++;
		}

		//계산된 확률에 따라서 컬렉션에 들어있는 공을 뽑는다. (혹시 이미 가지고 있는 Ball이라면 같은 컬렉션에서 보유하지 않은 볼을 하나 뽑는다)
		int winBallIndex = Utility.RandomFromRate(ballrateList);

		// If the weighted pick is already owned, the code falls back to the collection's missing
		// balls, trying normal first, then rare, then legend, and choosing within the first grade
		// that has any by drawrate.
		if (IsMyBall(winCollection[winBallIndex].id)) {
			List<int> ballListEmptyInMyPossession = new List<int>();
			List<float> ballListEmptyInMyPossessionRate = new List<float>();

			//일반이 보유 하지 않은 일반공이 있으면 돌려준다.
			foreach (var currentBall in collectionList[winCollectionIndex].vBallId) {
				if (IsMyBall (currentBall) == false) {
					var currentReturnBall = CommonDefine.GetBall(currentBall);
					if (currentReturnBall.ballGradeType == CommonDefine.BALLGRADETYPE.NORMAL) {
						ballListEmptyInMyPossession.Add (currentBall);
						ballListEmptyInMyPossessionRate.Add(currentReturnBall.drawrate);
					}
				}
			}

			//일반공이 없다면 , "레어"가 보유하지 않은 레어공이 있으면 돌려준다.
			if (ballListEmptyInMyPossession.Count == 0) {
				foreach (var currentBall in collectionList[winCollectionIndex].vBallId) {
					if (IsMyBall (currentBall) == false) {
						var currentReturnBall = CommonDefine.GetBall(currentBall);
						if (currentReturnBall.ballGradeType == CommonDefine.BALLGRADETYPE.RARE) {
							ballListEmptyInMyPossession.Add (currentBall);
							ballListEmptyInMyPossessionRate.Add(currentReturnBall.drawrate);
						}
					}
				}
			}

			//레어도 없다면, "전설"이 보유하지 않은 전설공이 있으면 돌려준다.
			if (ballListEmptyInMyPossession.Count == 0) {
				foreach (var currentBall in collectionList[winCollectionIndex].vBallId) {
					if (IsMyBall(currentBall) == false) {
						var currentReturnBall = CommonDefine.GetBall(currentBall);
						if (currentReturnBall.ballGradeType == CommonDefine.BALLGRADETYPE.LEGEND) {
							ballListEmptyInMyPossession.Add (currentBall);
							ballListEmptyInMyPossessionRate.Add(currentReturnBall.drawrate);
						}
					}
				}
			}

			//안가진 공이 하나라도 있으면 그중에서 세일전 반환할공을 1개 뽑아서 반환해준다.
			if (ballListEmptyInMyPossession.Count > 0) {
				var resultBallIndex = Utility.RandomFromRate(ballListEmptyInMyPossessionRate.ToArray());
				winBall = ballListEmptyInMyPossession[resultBallIndex];
			}
		}
		else {
			winBall = winCollection[winBallIndex].id;
		}

		// A pick that is still -1 or already owned is returned as ballId -1.
		if (IsMyBall(winBall)) {
			ballId = -1;
		}
		else {
			ballId = winBall;
		}

		// Returns true only with a real unowned id; callers should check the result before using
		// ballId.
		return winBall != -1 && !IsMyBall(ballId);
	}

	public void SetUserBestRecord(int score) {
		BestScore = score;
	}

	public void SetUserWeeklyBestRecord(int score) {
		WeeklyBestScore = score;
	}

	//다음에 광고를 볼 수잇는 시간을 예약해준다.
	public void SetNextEarnAdRemainTime(int remainSecond) {
		// Stores now − (limit − remain), so NextShowEarnVideoAdTime comes out as now + remain. For
		// example, remain 60 makes the next earn ad available 60 seconds from now.
		Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.ShowEarnVideoAdTime, Utility.CurrentUtcTime() - (CommonDefine.RESULT_EARN_VIDEO_AD_LIMIT - remainSecond));
	}

	public void PlayGame() {
		// Clears the previous game's coin total so that AddGameCoin counts only this game.
		m_lastGameCoin = 0;
	}

	public void EndGame(int score) {
		//isBestScore에 대한 스코어보드 
		//isWeeklyBestScore 주간 랭킹에 대한것
		PlayedDataInfo playedDataInfo = new PlayedDataInfo();
		playedDataInfo.score = score;
		// Strict comparison, so tying a record does not count as beating it. The weekly getter may
		// reset to 0 first when a new week has started.
		playedDataInfo.isBestScore = BestScore < score;
		playedDataInfo.isWeeklyBestScore = WeeklyBestScore < score;
		if (playedDataInfo.isBestScore) {
			BestScore = score;
			MonoSingletonNoCreate<GameCenterManager>.Instance.ReportScore(score);
		}
		if (playedDataInfo.isWeeklyBestScore) {
			WeeklyBestScore = score;
		}
		m_lastPlayedDataInfo = playedDataInfo;

		// PlayCount rises after the records are set, so IsPlayTutorial stays true for the whole
		// first game.
		PlayCount += 1;
	}

	public bool IsShowCoinMenu() {
		//레이트 팝업도 정보 출력
		if (IsShowRate()) return true;

		int curGold = Coin;
		// The balance from before this game, used to find thresholds crossed by this game's
		// earnings.
		int prevGold = curGold - LastGameCoin;

		// While the upgrade level is at or below RESULT_COINMENU_SHOW_LEVEL the menu always shows.
		if (CommonDefine.RESULT_COINMENU_SHOW_LEVEL >= BallUpgradeLevel) return true;

		//게임에서 획득한 코인으로 뽑기 비용을 넘는 순간 출력해준다.
		if (CommonDefine.COIN_WIN_A_PRIZE <= curGold && CommonDefine.COIN_WIN_A_PRIZE > prevGold) {
			return true;
		}

		//코인 강화에 들어가는 비용이상의 코인을 가지게되면, 들어온다.
		if (CoinPowerUp <= curGold && CoinPowerUp > prevGold) {
			return true;
		}
			
		//커플 코인 로직이 캡 확률에 의해서 들어와서 확률계산을 한다.
		var cur = UnityEngine.Random.Range(0f,1f);
		if (cur <= CommonDefine.RESULT_COINMENU_RATE) {
			return true;
		}

		return false;
	}

	public bool IsShowRate() {
		// A stored 0 counts as unset: the first prompt is scheduled RATE_FIRST_DAY_COUNT days
		// after the first run day.
		if (Singleton<SaveData>.Instance.LoadInt (SaveData.SaveType.NextRateShowDay) == 0) {
			Singleton<SaveData>.Instance.SaveInt (SaveData.SaveType.NextRateShowDay, Singleton<SaveData>.Instance.LoadInt (SaveData.SaveType.FirstRunGameDay) + CommonDefine.RATE_FIRST_DAY_COUNT);
		}

		//최초 팝업 보여줄때, (없는 경우), 최초의 플레이 카운트를 추가해둔다.
		if (Singleton<SaveData>.Instance.LoadInt (SaveData.SaveType.NextRateShowPlayCount) == 0) {
			Singleton<SaveData>.Instance.SaveInt (SaveData.SaveType.NextRateShowPlayCount, CommonDefine.RATE_FIRST_PLAY_COUNT);
		}
		// Both the day and the play count must have reached their thresholds before the prompt
		// shows.
		return Singleton<SaveData>.Instance.LoadInt (SaveData.SaveType.NextRateShowDay) <= Utility.DayCount () &&
		Singleton<SaveData>.Instance.LoadInt (SaveData.SaveType.NextRateShowPlayCount) <= Singleton<SaveData>.Instance.LoadInt (SaveData.SaveType.PlayCount);
	}

	public void Rated() {
		Singleton<SaveData>.Instance.SaveBool(SaveData.SaveType.Rated, true);
	}

	public void RateYes() {
		// Both thresholds move forward from today and from the current play count, so the prompt
		// waits for both again.
		Singleton<SaveData>.Instance.SaveInt (SaveData.SaveType.NextRateShowDay, Utility.DayCount () + CommonDefine.RATE_YES_DAY_COUNT);
		Singleton<SaveData>.Instance.SaveInt (SaveData.SaveType.NextRateShowPlayCount, Singleton<SaveData>.Instance.LoadInt (SaveData.SaveType.PlayCount) + CommonDefine.RATE_YES_PLAY_COUNT);
	}

	public void RateNo() {
		Singleton<SaveData>.Instance.SaveInt (SaveData.SaveType.NextRateShowDay, Utility.DayCount () + CommonDefine.RATE_NO_DAY_COUNT);
		Singleton<SaveData>.Instance.SaveInt (SaveData.SaveType.NextRateShowPlayCount, Singleton<SaveData>.Instance.LoadInt (SaveData.SaveType.PlayCount) + CommonDefine.RATE_NO_PLAY_COUNT);
	}

	public bool IsShowEarnVideoAd() {
		var curTime = Utility.CurrentUtcTime();
		if (curTime > NextShowEarnVideoAdTime) {
			return true;
		}
		return false;
	}

	public void ShowEarnVideoAd() {
		// Passing the full limit makes the stored show time equal to now, so the cooldown starts
		// from this moment.
		SetNextEarnAdRemainTime(CommonDefine.RESULT_EARN_VIDEO_AD_LIMIT);
	}

	public void ContinueVideoAd() {
		// The stored time plus CONTINUE_VIDEO_AD_LIMIT_TIME gives NextShowContinueVideoAdTime.
		Singleton<SaveData>.Instance.SaveInt (SaveData.SaveType.ShowContinueVideoAdTime, Utility.CurrentUtcTime ());
	}

	//결과에서 비디오 광고보고 보상받는 부분
	public void EarnVideoAd() {
		// The cooldown is stamped before the coins are granted and listeners are told.
		ShowEarnVideoAd();
		GainCoinFromAd (CommonDefine.COIN_EARN_VIDEO_AD);
		Utility.SafeInvoke(eventEarnVideoAd);
	}

	//공모으기 완료에 대한 보상을 하는 부분 여기서 다른 코인이나 물약을 지급한다.
	public void CollectedSetReward() {
		GainCoin (CommonDefine.BALL_COLLECTION_REWARD_COIN);
		AddBoost (CommonDefine.BALL_COLLECTION_REWARD_BOOST);
	}

	public void SelectBall(int ballId) {
		// Random mode is turned off even when the id is not owned and nothing else changes.
		IsRandomBallMode = false;
		//존재하는 볼인지 체크하여, 존재하는 볼이면 선택해준다.
		if (IsMyBall(ballId)) {
			SelectBall(ballId, true);
			MonoSingletonNoCreate<PlatformManager>.Instance.SelectBall(ballId);
		}
	}

	public void RandomBallMode() {
		// 랜덤적용.
		IsRandomBallMode = true;
	}

	public void SelectRandomBall() {
		// Needs at least one owned ball; on an empty list the index is out of range. Random mode
		// itself is not turned off.
		int selectedBallId = m_vBall[UnityEngine.Random.Range (0, m_vBall.Count)];
		SelectBall(selectedBallId, true);
		MonoSingletonNoCreate<PlatformManager>.Instance.SelectBall(selectedBallId);
	}

	//내가 가지고 있는 볼인가 체크
	public bool IsMyBall(int ballId) {
		return m_vBall.Contains(ballId);
	}

	//볼 모으기 안에서 내가 가지고 있는 볼을 컬렉션별로 체크
	public List<int> GetBallListFromCollectionId(int collectionId) {
		// Returns the live group list when one exists, so callers should not change it; otherwise
		// a new empty list is returned.
		List<int> vBall;
		if (!m_dictBallCollection.TryGetValue(collectionId, out vBall)) {
			vBall = new List<int>();
		}
		return vBall;
	}

	//컬렉션중에 가지고 있는 공과 없는 공을 소비하여 나온 공의 갯수를 체크하여 컬랙션 완료 상태 체크
	public bool IsCollected(int collectionId) {
		List<int> vBall;
		if (!m_dictBallCollection.TryGetValue(collectionId, out vBall)) {
			vBall = new List<int>();
		}

		// Complete when the owned count matches the definition; this assumes GetBallCollection
		// returns an entry for the id.
		CommonDefine.BallCollection collectInfo = CommonDefine.GetBallCollection(collectionId);
		return vBall.Count == collectInfo.vBallId.Count;
	}

	//공 강화 처리
	public bool IsBallUpgradePossible() {
		if (BallUpgradeLevel >= MaxUpgradeLevel) {
			return false;
		}

		return true;
	}

	public bool TryBallUpgrade () {
		if (!IsBallUpgradePossible ()) {
			return false;
		}

		// The upgrade is refused both at the level cap and when the coins fall short; coins are
		// spent only once the cap check has passed.
		if (!TryUseCoin (CoinPowerUp)) {
			return false;
		}

		SetBallUpgradeLevel (BallUpgradeLevel + 1, true);

		// 파워업 보고.
		MonoSingletonNoCreate<PlatformManager>.Instance.BallPowerUp (BallUpgradeLevel);
		MonoSingletonNoCreate<AnalyticsManager>.Instance.PowerUp();
		return true;
	}

	//명예의 전당이 끝난 이후, 진입하여 우리는 앱이 시작될때 저장된 옛날 서버의 데이터를 로드하는 시간대가 있다
	public void SetLastWeekReward (int lastWeekRank, int lastWeekRewardCoin, int lastWeekRewardGem, int lastWeekRewardBoost, int lastWeekFriend) {
		// A rank of -1 means there is no reward to claim; any other rank makes the reward
		// available.
		m_isGetLastWeekReward = lastWeekRank != -1;
		m_lastWeekRank = lastWeekRank;
		m_lastWeekRewardCoin = lastWeekRewardCoin;
		m_lastWeekRewardGem = lastWeekRewardGem;
		m_lastWeekRewardBoost = lastWeekRewardBoost;
		m_lastWeekFriend = lastWeekFriend;
	}

	public void GotLastWeekReward() {
		// The flags flip so that IsGetLastWeekReward turns false at once; the amounts are then
		// added with isFromSet true.
		MonoSingletonNoCreate<PlatformManager>.Instance.ReceiveMemberReward ();
		m_isGetLastWeekReward = false;
		m_isGotLastWeekReward = true;

		SetCoin(Coin + m_lastWeekRewardCoin, true);
		SetGem(Gem + m_lastWeekRewardGem, true);
		SetBoost(Boost + m_lastWeekRewardBoost, true);
	}

	public void ShowInvite() {
		// Stamps the current UTC time, which holds IsShowInvite false for the next
		// INVITE_SHOW_HOUR hours.
		Singleton<SaveData>.Instance.SaveInt (SaveData.SaveType.InviteShowTime, Utility.CurrentUtcTime ());
	}

	#endregion

}
