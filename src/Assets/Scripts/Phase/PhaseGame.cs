/*
 * Runs one play session of a ball-and-wall game as a phase. OnEnter subscribes to wall, ball and
 * fever events on manager singletons, resets counters and calls Play, which starts the managers,
 * readies a ball and starts the game timer; OnLeave unsubscribes and clears them. Player input
 * arrives through Touch, Swing, TryBoost and TryPause, and ball judgments feed the counters,
 * boss-shot state and score. When the last ball is destroyed, GameOver freezes time, and then
 * either PlayContinue resumes play or EndGame reports the score and switches to the Result phase.
 * Pause, Resume, GameOver, PlayContinue, EndGame and the frame-stop coroutine all set both
 * m_gameTime and TimeHelper.timeScale, so changes to one must keep the other in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PhaseGame : PhaseBase
{
	/// <summary>
	/// Bracketed by EnterGame and LeaveGame, and cleared on Play and PlayContinue. OnDestroyBall
	/// and OnDestroyAllBall give it each destroyed ball for JUDGMENT_MISS_VIEW_TIME.
	/// </summary>
	[SerializeField]
    private LastJudgmentViewer lastJudgmentViewer;
    
	[SerializeField]
	private AudioClip audioBgm;
	/// <summary>
	/// PlayJudgmentAudio plays every clip in the matching array at once, so an empty array makes
	/// that judgment silent.
	/// </summary>
	[SerializeField]
	private AudioClip[] audioJudgmentNormal;
	[SerializeField]
	private AudioClip[] audioJudgmentPerfect;

	/// <summary>
	/// Listeners subscribe to these, and each one is raised through Utility.SafeInvoke at the
	/// matching step. eventPause carries whether the pause came from the button.
	/// </summary>
	public Action eventEnterGame;
	public Action eventLeaveGame;
	public Action eventPlayGame;
	public Action eventEndGame;
	public Action eventGameOver;
	public Action<bool> eventPause;
	public Action eventResume;
	public Action eventContinue;
	public Action eventPlayPerfect;
	public Action eventChangeScore;
	public Action eventStartBoost;
	public Action eventStopBoost;
	public Action<BallObject, CommonDefine.JUDGMENT> eventJudgmentBall;

    /// <summary>
    /// The game clock, kept apart from TimeHelper. Its CurrentTime drives the boost cooldown, the
    /// wall stop and the delayed ball split.
    /// </summary>
    private LimitGameTimer m_gameTime = new LimitGameTimer();

    /// <summary>
    /// Starts at 1, not 0, and AddScore adds one per destroyed wall, so after n walls the score is
    /// n+1.
    /// </summary>
    private int m_score = 1;

    /// <summary>
    /// The ball that Swing steers. Touch clears it first, and JudgmentBall sets it only on NORMAL
    /// or PERFECT, so only a ball hit well by the latest touch can be swung.
    /// </summary>
    private BallObject m_lastJudgmentBall;
    private bool m_isPause;

    /// <summary>
    /// Each kind of continue can be used once per session. These are reset in OnEnter only, not in
    /// Play.
    /// </summary>
    private bool m_isAdContinue;
    private bool m_isGemContinue;

    /// <summary>
    /// Game time until which the walls stand still, with 0 meaning no stop. The boss-shot speed in
    /// WallMoveSpeed takes priority over it.
    /// </summary>
    private float m_wallStopEndTime;

    /// <summary>
    /// Set by UpdateBossShot when the upward balls' damage covers the HP left before the next boss.
    /// </summary>
    private bool m_isPlayBossShot;

    /// <summary>
    /// Summed from ball-collection skills in InitBonus and recomputed on every Play.
    /// </summary>
    private float m_judgmentNormalBonus;
    private float m_judgmentPerfectBonus;
    private float m_itemRateBonus;
    private float m_damageBonus;

    /// <summary>
    /// Game time from which boost may be used again. 0 lets the first boost go through at once.
    /// </summary>
    private float m_nextBoostShot;

    /// <summary>
    /// Index of the next rank entry to beat. AddScore walks it from the end of the list toward the
    /// front, and -1 means no entry is left.
    /// </summary>
    private int m_currentGameUserInfo;
    
    /// <summary>
    /// Owned here: GameOver destroys the previous capture before it stores a new one.
    /// </summary>
    private Texture2D m_texGameOverShot;
    
    private List<GameUserInfo> m_vGameUserInfo = new List<GameUserInfo>();

    /// <summary>
    /// Session statistics, exposed read-only below. They are reset only in OnEnter, so they carry
    /// across continues.
    /// </summary>
    private int m_judgmentNormalCount;
    private int m_judgmentPerfectCount;
    private int m_judgmentMissCount;
    private int m_maxBallCount;
    private float m_firstPerfectTime;
    private float m_firstPerfectEndTime;
    private int m_pauseCount;
    private int m_shopOpenCount;
    private int m_dragBallCount;
    
    private static PhaseGame s_instance = null;
    /// <summary>
    /// Awake sets the instance; the getter searches the scene only if it is read before Awake has
    /// run.
    /// </summary>
    public static PhaseGame Instance {
		get {
			if(s_instance == null)
				s_instance = FindObjectOfType<PhaseGame>();

			return s_instance;
		}
	}
	void Awake()
	{
		s_instance = this;
	}

    private AudioSource m_audioSourceBgm;

    /// <summary>
    /// Going to the background pauses as if not from the button. TryPause ignores this when the
    /// game is not playing or is already paused, and nothing here resumes on return.
    /// </summary>
    void OnApplicationPause(bool isPause)
	{
        if(isPause)
		    TryPause(false);
	}

    protected override void OnInit()
    {
        
    }
    
    /// <summary>
    /// Subscriptions are made before Play, so manager events raised once play starts reach the
    /// handlers here.
    /// </summary>
    protected override void OnEnter()
    {
        m_isAdContinue = false;
        m_isGemContinue = false;
        
        m_gameTime.Reset();
        
        MonoSingletonNoCreate<WallObjectManager>.Instance.eventHitWall += OnHitWall;
        MonoSingletonNoCreate<WallObjectManager>.Instance.eventDestroy += OnDestroyWall;
        MonoSingletonNoCreate<WallObjectManager>.Instance.eventHitTopWall += OnHitTopWall;
        MonoSingletonNoCreate<BallObjectManager>.Instance.eventDestroy += OnDestroyBall;
        MonoSingletonNoCreate<BallObjectManager>.Instance.eventDestroyAll += OnDestroyAllBall;

        MonoSingletonNoCreate<FeverManager>.Instance.eventChangeFeverMode += OnChangeFeverMode;
        
        // Play repeats these resets; the continue flags above and the statistics below are cleared
        // only here.
        m_score = 1;
        m_nextBoostShot = 0;
        m_wallStopEndTime = 0;
        m_lastJudgmentBall = null;
        m_isPause = false;

        m_judgmentNormalCount = 0;
        m_judgmentPerfectCount = 0;
        m_judgmentMissCount = 0;
        m_maxBallCount = 1;
        m_firstPerfectTime = 0f;
        m_firstPerfectEndTime = 0f;
        m_pauseCount = 0;
        m_shopOpenCount = 0;
        m_dragBallCount = 0;
        
        Utility.SafeInvoke(eventEnterGame);
        
        Play();
        
        lastJudgmentViewer.EnterGame();

        // The source is kept so OnChangeFeverMode can change its pitch.
        m_audioSourceBgm = MonoSingletonNoCreate<AudioManager>.Instance.PlayBGAClip(audioBgm, true);
    }
    
    /// <summary>
    /// Mirrors OnEnter. Removing the same method groups keeps handlers from piling up over repeated
    /// entries.
    /// </summary>
    protected override void OnLeave()
    {
        Utility.SafeInvoke(eventLeaveGame);
        
        // Leaving from a pause or a game over would otherwise leave the time scale at 0.
        TimeHelper.timeScale = 1.0f;

        MonoSingletonNoCreate<WallObjectManager>.Instance.eventHitWall -= OnHitWall;
        MonoSingletonNoCreate<WallObjectManager>.Instance.eventDestroy -= OnDestroyWall;
        MonoSingletonNoCreate<WallObjectManager>.Instance.eventHitTopWall -= OnHitTopWall;
        MonoSingletonNoCreate<BallObjectManager>.Instance.eventDestroy -= OnDestroyBall;
        MonoSingletonNoCreate<BallObjectManager>.Instance.eventDestroyAll -= OnDestroyAllBall;

        MonoSingletonNoCreate<FeverManager>.Instance.eventChangeFeverMode -= OnChangeFeverMode;
        
        MonoSingletonNoCreate<WallObjectManager>.Instance.Clear();
        MonoSingletonNoCreate<CoinObjectManager>.Instance.Clear();
        MonoSingletonNoCreate<ItemObjectManager>.Instance.Clear();
        MonoSingletonNoCreate<WallEffectManager>.Instance.Clear();
        MonoSingletonNoCreate<BallObjectManager>.Instance.Clear();
        MonoSingletonNoCreate<HuddleObjectManager>.Instance.Clear();
        
        MonoSingletonNoCreate<JudgmentLineObject>.Instance.Stop();
        MonoSingletonNoCreate<BackGroundManager>.Instance.Stop();

        lastJudgmentViewer.LeaveGame();

        // Recording is stopped only if it is running.
        if(MonoSingletonNoCreate<VideoShareManager>.Instance.IsRecording)
            MonoSingletonNoCreate<VideoShareManager>.Instance.StopRecording();

        MonoSingletonNoCreate<AudioManager>.Instance.StopBGA();
    }

    /// <summary>
    /// InitBonus must run first because JudgmentLineObject.Play and BallObjectManager.PlayGame take
    /// the bonuses. The judgment line starts before Ready reads its BallStartPosition.
    /// </summary>
    private void Play()
    {
        InitBonus();

        lastJudgmentViewer.Clear();

        MonoSingletonNoCreate<CoinObjectManager>.Instance.Clear();
        MonoSingletonNoCreate<WallEffectManager>.Instance.PlayGame();
        MonoSingletonNoCreate<ItemObjectManager>.Instance.Play();
        MonoSingletonNoCreate<BackGroundManager>.Instance.Play();
        MonoSingletonNoCreate<WallObjectManager>.Instance.Play();
        MonoSingletonNoCreate<JudgmentLineObject>.Instance.Play(m_judgmentNormalBonus, m_judgmentPerfectBonus);
        MonoSingletonNoCreate<BallObjectManager>.Instance.PlayGame(MonoSingletonNoCreate<AccountManager>.Instance.CurrentBallId, MonoSingletonNoCreate<AccountManager>.Instance.BallUpgradeLevel, m_damageBonus);
        MonoSingletonNoCreate<BallObjectManager>.Instance.Ready(MonoSingletonNoCreate<JudgmentLineObject>.Instance.BallStartPosition);
        m_score = 1;
        m_nextBoostShot = 0;
        m_wallStopEndTime = 0;
        TimeHelper.timeScale = 1.0f;
        m_gameTime.Play();

        m_lastJudgmentBall = null;
        m_isPause = false;

        lastJudgmentViewer.Clear();
        SetBossShot(false);
        // The rank list is rebuilt on every Play from PlatformManager's current list.
        InitRankUserInfo();
        MonoSingletonNoCreate<AccountManager>.Instance.PlayGame();
        
        MonoSingletonNoCreate<VideoShareManager>.Instance.ClearVideo();
        MonoSingletonNoCreate<VideoShareManager>.Instance.StartRecording();
        
        Utility.SafeInvoke(eventPlayGame);
    }

    /// <summary>
    /// Freezes both the game timer and the global time scale. Background pauses count toward
    /// m_pauseCount as well.
    /// </summary>
    private void Pause(bool isFromButton)
    {
        m_isPause = true;
        m_gameTime.Pause();
        TimeHelper.timeScale = 0;

        m_pauseCount++;
        
        Utility.SafeInvoke<bool>(eventPause, isFromButton);
    }
    /// <summary>
    /// Has no state check; it clears the pause and restores both clocks whatever the current state.
    /// </summary>
    private void Resume()
    {
        m_isPause = false;
        m_gameTime.Resume();
        TimeHelper.timeScale = 1.0f;
        
        Utility.SafeInvoke(eventResume);
    }

    /// <summary>
    /// The screen is captured before time is frozen, and the earlier texture is destroyed first so
    /// only one capture is held.
    /// </summary>
    private void GameOver()
    {
        if (m_texGameOverShot != null)
        {
            GameObject.Destroy(m_texGameOverShot);
        }

        m_texGameOverShot = MonoSingletonNoCreate<CaptureManager>.Instance.CaptureGame();
        
        m_gameTime.Pause();
        TimeHelper.timeScale = 0;
        
        Utility.SafeInvoke(eventGameOver);
    }

    /// <summary>
    /// Adds up skill values by type; other skill types are ignored, and an empty list leaves every
    /// bonus at 0. For example, two JUDGMENTNORMALPLUS entries of 0.1 and 0.2 give
    /// m_judgmentNormalBonus 0.3.
    /// </summary>
    private void InitBonus()
    {
        m_judgmentNormalBonus = 0;
        m_judgmentPerfectBonus = 0;
        m_itemRateBonus = 0;
        m_damageBonus = 0;

        List<AccountManager.PlayedBallCollectionBonusSkill> vPlayedBallCollectionBonusSkill = MonoSingletonNoCreate<AccountManager>.Instance.PlayedBallCollectionBonusSkillList;
        
        foreach(AccountManager.PlayedBallCollectionBonusSkill playedBallCollectionBonusSkill in vPlayedBallCollectionBonusSkill)
        {
            switch(playedBallCollectionBonusSkill.skillType)
            {
                case CommonDefine.BALLCOLLECTIONSKILLTYPE.JUDGMENTNORMALPLUS:
                    m_judgmentNormalBonus += playedBallCollectionBonusSkill.value;
                    break;
                case CommonDefine.BALLCOLLECTIONSKILLTYPE.JUDGMENTPERFECTPLUS:
                    m_judgmentPerfectBonus += playedBallCollectionBonusSkill.value;
                    break;
                case CommonDefine.BALLCOLLECTIONSKILLTYPE.ITEMRATEPLUS:
                    m_itemRateBonus += playedBallCollectionBonusSkill.value;
                    break;
                case CommonDefine.BALLCOLLECTIONSKILLTYPE.BALLDAMAGEPLUS:
                    m_damageBonus += playedBallCollectionBonusSkill.value;
                    break;
            }
        }
    }

    private void InitRankUserInfo()
    {
        // Copies the list, so sorting and removing never touch PlatformManager's list.
        m_vGameUserInfo = new List<GameUserInfo>(MonoSingletonNoCreate<PlatformManager>.Instance.ListGameUserInfo);
        m_vGameUserInfo.Sort(GameUserInfo.SortWeeklyRank);

        // 門前払い除去処理
        int iBeforeScore = 0;
        // Drops zero scores and keeps one entry per run of equal adjacent scores, preferring the
        // local player. For example, scores [50, 30, 30(me), 0] give [50, 30(me)]: at index 2 the
        // player ties the previous 30, so index 1 is removed, and then the 0 is removed.
        int i = 0;
        while (i < m_vGameUserInfo.Count)
        {
            if (m_vGameUserInfo[i].weeklyScore == 0)
            {
                m_vGameUserInfo.RemoveAt(i);
            }
            else if (m_vGameUserInfo[i].weeklyScore == iBeforeScore)
            {
                // When the player ties the previous entry, that entry goes instead and i stays
                // put, because the next element has shifted into index i.
                if (m_vGameUserInfo[i].isMe && i>0)
                {
                    m_vGameUserInfo.RemoveAt(i-1);
                }
                else
                {
                    m_vGameUserInfo.RemoveAt(i);
                }
            }
            else
            {
                iBeforeScore = m_vGameUserInfo[i].weeklyScore;
                i++;
            }
        }
        
        // Starts from the last entry; an empty list gives -1, which AddScore checks.
        m_currentGameUserInfo = m_vGameUserInfo.Count - 1;
    }

    /// <summary>
    /// A new ball leaves from this ball's position in the opposite direction after a delay. The
    /// ball count is checked now, before the delayed spawn runs.
    /// </summary>
    private void PlayPerfect(BallObject ballObject)
    {
        if (MonoSingletonNoCreate<BallObjectManager>.Instance.BallCount < CommonDefine.BALL_COUNT_MAX)
            StartCoroutine(WaitAndPlayBall(ballObject._position, !ballObject.IsLeftDirection));

        PanelPerfect panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelPerfect>();
        panel.In();
        
        Utility.SafeInvoke(eventPlayPerfect);
    }
    
    /// <summary>
    /// NONE is dropped before anything else, so it changes no counter and raises no event. Every
    /// other non-NORMAL, non-PERFECT judgment is counted as a miss.
    /// </summary>
    private void JudgmentBall(BallObject ballObject, CommonDefine.JUDGMENT judgment, float judgmentPenalty)
    {
        if (judgment == CommonDefine.JUDGMENT.NONE)
            return;
        
        ballObject.Judgment(judgment, judgmentPenalty);

        if (judgment == CommonDefine.JUDGMENT.PERFECT)
        {
            PlayPerfect(ballObject);
        }
        
        MonoSingletonNoCreate<CoolbombObjectManager>.Instance.Judgment(ballObject._position, judgment);

        if (judgment == CommonDefine.JUDGMENT.PERFECT || judgment == CommonDefine.JUDGMENT.NORMAL)
        {
            // Only a NORMAL or PERFECT ball can be swung, and it may raise the upward damage, so
            // the boss-shot state is rechecked.
            m_lastJudgmentBall = ballObject;
            UpdateBossShot();
        }

        switch(judgment)
        {
            case CommonDefine.JUDGMENT.NORMAL:
                m_judgmentNormalCount++;
                break;
            case CommonDefine.JUDGMENT.PERFECT:
                // Only the first perfect of the session is timed; 0 marks that none has happened
                // yet.
                if(m_firstPerfectTime == 0)
                    m_firstPerfectTime = TimeHelper.time;
                    
                m_judgmentPerfectCount++;
                break;
            default:
                m_judgmentMissCount++;
                break;
        }

        Utility.SafeInvoke<BallObject,CommonDefine.JUDGMENT>(eventJudgmentBall, ballObject, judgment);
    }

    /// <summary>
    /// Only PERFECT and NORMAL have clips; any other judgment plays nothing.
    /// </summary>
    private void PlayJudgmentAudio(CommonDefine.JUDGMENT judgment)
    {
        AudioClip[] judgmentAudio = null;
        switch(judgment)
        {
            case CommonDefine.JUDGMENT.PERFECT:
                judgmentAudio = audioJudgmentPerfect;
                break;
            case CommonDefine.JUDGMENT.NORMAL:
                judgmentAudio = audioJudgmentNormal;
                break;
        }

        if(judgmentAudio != null)
        {
            foreach(var audio in judgmentAudio)
            {
                MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audio);
            }
        }
    }
    
    /// <summary>
    /// The item's travel is the wall's height above the judgment line, capped at ITEM_PLAY_DELTA_Y.
    /// For example, a wall 3 above the line with a cap of 5 gives 3.
    /// </summary>
    private void PlayItem(WallObject wallObject)
    {
        float yDelta = Mathf.Min(CommonDefine.ITEM_PLAY_DELTA_Y, wallObject._position.y - MonoSingletonNoCreate<JudgmentLineObject>.Instance.PositionY);

        MonoSingletonNoCreate<ItemObjectManager>.Instance.PlayItemFromWallPosition(wallObject._position, yDelta);
    }

    private void SetBossShot(bool isLastShot)
    {
        m_isPlayBossShot = isLastShot;
    }

    /// <summary>
    /// At most one rank is beaten per wall. For example, if the current entry's weekly score is 10,
    /// the score going from 10 to 11 plays the beat-rank effect and moves to the next entry. The
    /// boss effect shows only when no rank was beaten on this call.
    /// </summary>
    private void AddScore(WallObject wallObject)
    {
        m_score++;
        Utility.SafeInvoke(eventChangeScore);
        
        if (m_currentGameUserInfo >= 0 && m_vGameUserInfo[m_currentGameUserInfo].weeklyScore < m_score)
        {
            MonoSingletonNoCreate<BackGroundManager>.Instance.PlayBeatRank(m_vGameUserInfo[m_currentGameUserInfo]);
            m_currentGameUserInfo--;
        }
        else if (wallObject.IsBoss)
        {
            MonoSingletonNoCreate<BackGroundManager>.Instance.PlayBoss(wallObject.Number);
        }
    }

    /// <summary>
    /// Runs only while LastWallBottomFromStartPos is positive and sums CurrentDamage over the
    /// upward-moving balls. It is called after launches, judgments, wall destruction, top-wall hits
    /// and ball spawns, so the flag follows the latest state.
    /// </summary>
    private void UpdateBossShot()
    {
        float totalDamage = 0;

        var ballEnum = MonoSingletonNoCreate<BallObjectManager>.Instance.GetPlayedBallObjects().GetEnumerator();
        bool isLastShot = false;

        if(MonoSingletonNoCreate<WallObjectManager>.Instance.LastWallBottomFromStartPos > 0)
        {
            while(ballEnum.MoveNext())
            {
                if(ballEnum.Current.IsUpDirection)
                {
                    totalDamage += ballEnum.Current.CurrentDamage;
                }
            }

            if(totalDamage >= MonoSingletonNoCreate<WallObjectManager>.Instance.GetTotalRemainHpToNextBoss())
            {
                isLastShot = true;
            }
        }

        SetBossShot(isLastShot);
    }

	void StopBoost()
	{
		Utility.SafeInvoke(eventStopBoost);
	}

	/// <summary>
	/// Polls every frame until the boost ball becomes inactive or stops boosting, then raises
	/// eventStopBoost once.
	/// </summary>
	private IEnumerator WaitAndStopBoost(BallObject ballObject)
	{
		while(true)
		{
			if(!ballObject._activeSelf)
				break;
			if(!ballObject.IsBoost)
				break;

			yield return null;
		}

		StopBoost();
	}

    /// <summary>
    /// False while paused through m_isPause even if the timer still runs.
    /// </summary>
    public bool IsPlaying
    {
        get { return m_gameTime.IsPlaying && !IsPause; }
    }
    public bool IsPause
    {
        get { return m_isPause; }
    }
    public float CurrentTime
    {
        get { return m_gameTime.CurrentTime; }
    }
    public float CurrentRealTime
    {
        get { return m_gameTime.CurrentRealTime; }
    }
    /// <summary>
    /// Zero while the timer is stopped or paused, so anything scaled by it stands still.
    /// </summary>
    public float UpdateDeltaTime
    {
        get
        {
            if (m_gameTime.IsPlaying && !m_gameTime.IsPause)
            {
                return TimeHelper.updateDeltaTime;
            }
            return 0;
        }
    }
    public float FixedUpdateDeltaTime
    {
        get
        {
            if (m_gameTime.IsPlaying && !m_gameTime.IsPause)
            {
                return TimeHelper.fixedDeltaTime;
            }
            
            return 0;
        }
    }
    /// <summary>
    /// Has three regimes. With a boss shot, ratio = 1 - clamp01((D - L) / D), where D is
    /// WALL_DOWN_SPEED_LAST_SHOT_DELTA_Y and L is LastWallBottomFromStartPos; with D = 10, L = 5
    /// gives 0.5 and L of 10 or more gives 1. Otherwise an active wall stop gives 0, or else one of
    /// the ramps below is added to the base speed.
    /// </summary>
    public float WallMoveSpeed
    {
        get
        {
            if(m_isPlayBossShot)
            {
                float ratio = 1f - Mathf.Clamp01((CommonDefine.WALL_DOWN_SPEED_LAST_SHOT_DELTA_Y - MonoSingletonNoCreate<WallObjectManager>.Instance.LastWallBottomFromStartPos) / CommonDefine.WALL_DOWN_SPEED_LAST_SHOT_DELTA_Y);
                return CommonDefine.WALL_DOWN_SPEED + CommonDefine.WALL_DOWN_SPEED_LAST_SHOT * ratio;
            }

            if (m_wallStopEndTime > CurrentTime)
                return 0;

            float additiveSpeed = 0;

            if (MonoSingletonNoCreate<WallObjectManager>.Instance.WallBottomFromStartPos > 0)
            {
                additiveSpeed = (1f - Mathf.Clamp01((CommonDefine.WALL_DOWN_BOOST_DELTA_Y - MonoSingletonNoCreate<WallObjectManager>.Instance.WallBottomFromStartPos) / CommonDefine.WALL_DOWN_BOOST_DELTA_Y)) * CommonDefine.WALL_DOWN_BOOST_SPEED;
            }
            else if(MonoSingletonNoCreate<WallObjectManager>.Instance.WallBottom < CommonDefine.WALL_DOWN_SLOW_DELTA_Y)
            {
                additiveSpeed = (1f - Mathf.Clamp01((MonoSingletonNoCreate<JudgmentLineObject>.Instance.PositionY - MonoSingletonNoCreate<WallObjectManager>.Instance.WallBottom) / (MonoSingletonNoCreate<JudgmentLineObject>.Instance.PositionY - CommonDefine.WALL_DOWN_SLOW_DELTA_Y))) * CommonDefine.WALL_DOWN_SLOW_SPEED;
            }
            
            return CommonDefine.WALL_DOWN_SPEED + additiveSpeed;
        }
    }
    /// <summary>
    /// Needs both the ad cooldown to have passed in UTC and the ad continue to be unused this
    /// session.
    /// </summary>
    public bool IsAdContinuePossible
    {
        get
        {
            return MonoSingletonNoCreate<AccountManager>.Instance.NextShowContinueVideoAdTime < Utility.CurrentUtcTime() && m_isAdContinue == false;
        }
    }
    public bool IsGemContinuePossible
    {
        get
        {
            return m_isGemContinue == false;
        }
    }
    /// <summary>
    /// True when the wall bottom is at least CONTINUE_CAN_PLAY_DELTA_Y above the judgment line.
    /// </summary>
    public bool IsContinuePossibleWallBottom
    {
        get
        {
            return (MonoSingletonNoCreate<WallObjectManager>.Instance.WallBottom - MonoSingletonNoCreate<JudgmentLineObject>.Instance.PositionY) >= CommonDefine.CONTINUE_CAN_PLAY_DELTA_Y;
        }
    }
    public bool IsContinuePossible
    {
        get
        {
            return IsContinuePossibleWallBottom && (IsAdContinuePossible || IsGemContinuePossible);
        }
    }
    /// <summary>
    /// Counts the kinds of continue used, from 0 to 2.
    /// </summary>
    public int ContinueCount
    {
        get
        {
            int count = 0;
            if (m_isAdContinue)
                count++;
            if (m_isGemContinue)
                count++;

            return count;
        }
    }
        
    /// <summary>
    /// Cooldown seconds left on the game clock, never below 0.
    /// </summary>
    public float BoostRemainTime
    {
        get
        {
            return Mathf.Max(0, m_nextBoostShot - CurrentTime);
        }
    }
    /// <summary>
    /// Needs the cooldown to be over and no ball waiting at the start position.
    /// </summary>
    public bool IsBoostPossible
    {
        get
        {
            return (BoostRemainTime01 == 0f && !MonoSingletonNoCreate<BallObjectManager>.Instance.IsReadyBall);
        }
    }
    /// <summary>
    /// Fraction of the cooldown left, from 0 to 1; for example, 5 seconds left of a 20-second
    /// cooldown gives 0.25.
    /// </summary>
    public float BoostRemainTime01
    {
        get
        {
            return Mathf.Clamp01(BoostRemainTime / CommonDefine.BOOST_GAME_COOLTIME);
        }
    }

    /// <summary>
    /// Returns the texture this class owns; the next GameOver destroys it.
    /// </summary>
    public Texture2D TexGameOverShot
    {
        get
        {
            return m_texGameOverShot;
        }
    }
    
    public int JudgmentNormalCount
    {
        get
        {
            return m_judgmentNormalCount;
        }
    }

    public int JudgmentPerfectCount
    {
        get
        {
            return m_judgmentPerfectCount;
        }
    }

    public int JudgmentMissCount
    {
        get
        {
            return m_judgmentMissCount;
        }
    }

    public int MaxBallCount
    {
        get
        {
            return m_maxBallCount;
        }
    }

    public float FirstPerfectTime
    {
        get
        {
            return m_firstPerfectTime;
        }
    }

    public float FirstPerfectEndTime
    {
        get
        {
            return m_firstPerfectEndTime;
        }
    }

    public int PauseCount
    {
        get
        {
            return m_pauseCount;
        }
    }

    public int ShopOpenCount
    {
        get
        {
            return m_shopOpenCount;
        }
    }

    public int DragBallCount
    {
        get
        {
            return m_dragBallCount;
        }
    }

    /// <summary>
    /// Returns 0 when no AvgFpsChecker sits on the same object.
    /// </summary>
    public float LastAvgFps
    {
		get 
		{
			AvgFpsChecker avgFpsChecker = GetComponent<AvgFpsChecker>();
			if(avgFpsChecker == null)
				return 0;

			return avgFpsChecker.LastAvgFps;
		}
    }

    /// <summary>
    /// If balls are in play and the account grants a boost, this starts the cooldown, launches a
    /// boost ball and watches it. Otherwise it opens the boost shop, and only if the pause
    /// succeeds.
    /// </summary>
    public void TryBoost()
    {
        if (BoostRemainTime > 0)
        {
            return;
        }

        LinkedList<BallObject> list = MonoSingletonNoCreate<BallObjectManager>.Instance.GetPlayedBallObjects();

        // Because of short-circuiting, TryUseBoost is not called when no balls are in play.
        if (list.Count > 0 && MonoSingletonNoCreate<AccountManager>.Instance.TryUseBoost())
        {
            m_nextBoostShot = CurrentTime + CommonDefine.BOOST_GAME_COOLTIME;
        
            StartCoroutine(WaitAndStopBoost(MonoSingletonNoCreate<BallObjectManager>.Instance.PlayBoostBall(MonoSingletonNoCreate<JudgmentLineObject>.Instance.BallStartPosition)));
            
            MonoSingletonNoCreate<GameCenterManager>.Instance.UseBoost();
            
            Utility.SafeInvoke(eventStartBoost);
        }
        else
        {
            if(TryPause(false))
            {
                MonoSingletonNoCreate<ShopManager>.Instance.ShowBoostShop();
                m_shopOpenCount++;
            }
        }
    }

    /// <summary>
    /// Returns false without changing anything when the game is not playing or is already paused.
    /// </summary>
    public bool TryPause(bool isFromButton)
    {
        if (IsPlaying == false || m_gameTime.IsPause || IsPause)
            return false;

        Pause(isFromButton);

        return true;
    }

    public void TryResume()
    {
        Resume();
    }

    /// <summary>
    /// The OR keeps earlier use, so an ad continue followed by a gem continue leaves both flags
    /// true. m_isPause is not changed here.
    /// </summary>
    public void PlayContinue(bool isAdContinue)
    {
        m_isGemContinue = m_isGemContinue || !isAdContinue;
        m_isAdContinue = m_isAdContinue || isAdContinue;

        MonoSingletonNoCreate<JudgmentLineObject>.Instance.Play(m_judgmentNormalBonus, m_judgmentPerfectBonus);
        lastJudgmentViewer.Clear();
        m_gameTime.Resume();
        TimeHelper.timeScale = 1.0f;
        
        MonoSingletonNoCreate<BallObjectManager>.Instance.Ready(MonoSingletonNoCreate<JudgmentLineObject>.Instance.BallStartPosition);
        
        Utility.SafeInvoke(eventContinue);
        
        // A wall bottom below 0 moves the background up by its negation, for example 1.5 for a
        // bottom of -1.5, over CONTINUE_WALL_MOVE_TIME.
        if(MonoSingletonNoCreate<WallObjectManager>.Instance.WallBottom < 0)
        {
            float moveYDelta = -MonoSingletonNoCreate<WallObjectManager>.Instance.WallBottom;
            
            MonoSingletonNoCreate<BackGroundManager>.Instance.Move(moveYDelta, CommonDefine.CONTINUE_WALL_MOVE_TIME);
        }

        if(isAdContinue)
        {
            MonoSingletonNoCreate<AccountManager>.Instance.ContinueVideoAd();
        }

        MonoSingletonNoCreate<AudioManager>.Instance.ResumeAllEffectAudio();
    }

    /// <summary>
    /// Stops recording, audio and both clocks, then reports the score. The achievement call uses
    /// LastPlayedDataInfo.score minus 1 after AccountManager.EndGame, before the switch to Result.
    /// </summary>
    public void EndGame()
    {
        MonoSingletonNoCreate<VideoShareManager>.Instance.StopRecording();

        MonoSingletonNoCreate<AudioManager>.Instance.StopAllEffectAudio();

        m_gameTime.Stop();
        TimeHelper.timeScale = 0;
        
        MonoSingletonNoCreate<AccountManager>.Instance.EndGame(m_score);
        
        MonoSingletonNoCreate<PlatformManager>.Instance.EndGame(m_score, MonoSingletonNoCreate<AccountManager>.Instance.LastGameCoin);

        MonoSingletonNoCreate<GameCenterManager>.Instance.DestroyWall(MonoSingletonNoCreate<AccountManager>.Instance.LastPlayedDataInfo.score-1);
        MonoSingletonNoCreate<GameCenterManager>.Instance.CollectCoin(MonoSingletonNoCreate<AccountManager>.Instance.LastGameCoin);

        Utility.SafeInvoke(eventEndGame);
        
        MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Result);
    }

    public void PlayWall()
    {
        m_wallStopEndTime = 0;
    }
    /// <summary>
    /// Sets the end time relative to now and replaces any earlier stop: StopWall(3) at time 12
    /// stops the walls until 15.
    /// </summary>
    public void StopWall(float time)
    {
        m_wallStopEndTime = CurrentTime + time;
    }

    /// <summary>
    /// A ready ball is simply launched. Otherwise each downward ball inside the sure window is
    /// judged at once, and at most one more downward ball is chosen as a candidate and judged after
    /// the loop.
    /// </summary>
    public void Touch()
    {
        m_lastJudgmentBall = null;
        if (MonoSingletonNoCreate<BallObjectManager>.Instance.IsReadyBall)
        {
            MonoSingletonNoCreate<BallObjectManager>.Instance.PlayReadyBall();
            
            PlayJudgmentAudio(CommonDefine.JUDGMENT.NORMAL);

            UpdateBossShot();
        }
        else
        {
            LinkedList<BallObject> list = MonoSingletonNoCreate<BallObjectManager>.Instance.GetPlayedBallObjects();
            
            BallObject latelyBallObject = null;
            float latelyJudgmentDelta = 999f;

            CommonDefine.JUDGMENT bestTouchJudgment = CommonDefine.JUDGMENT.NONE;
            CommonDefine.JUDGMENT judgment = CommonDefine.JUDGMENT.NONE;
            bool isPassTouch = false;
            
            foreach (var ballObject in list)
            {
                if (ballObject.IsUpDirection)
                    continue;

                if (MonoSingletonNoCreate<JudgmentLineObject>.Instance.IsInSurelyJudgmentDelta(ballObject))
                {
                    float penalty = MonoSingletonNoCreate<JudgmentLineObject>.Instance.CurrentJudgmentPenalty;
                    judgment = MonoSingletonNoCreate<JudgmentLineObject>.Instance.JudgmentNow(ballObject);
                    isPassTouch = true;

                    JudgmentBall(ballObject, judgment, penalty);

                    // Keeps the lowest non-NONE enum value over all judgments of this touch, to
                    // choose the sound.
                    if (bestTouchJudgment == CommonDefine.JUDGMENT.NONE || (bestTouchJudgment > judgment && judgment != CommonDefine.JUDGMENT.NONE))
                    {
                        bestTouchJudgment = judgment;
                    }
                }
                else if (latelyBallObject == null)
                {
                    latelyBallObject = ballObject;
                    latelyJudgmentDelta = MonoSingletonNoCreate<JudgmentLineObject>.Instance.GetJudgmentDelta(ballObject);
                }
                else if (MonoSingletonNoCreate<JudgmentLineObject>.Instance.IsInJudgmentDelta(ballObject))
                {
                    if (latelyBallObject._position.y < MonoSingletonNoCreate<JudgmentLineObject>.Instance.NormalBottom || latelyBallObject._position.y > ballObject._position.y)
                    {
                        latelyBallObject = ballObject;
                        latelyJudgmentDelta = MonoSingletonNoCreate<JudgmentLineObject>.Instance.GetJudgmentDelta(ballObject);
                    }
                }
                else if (MonoSingletonNoCreate<JudgmentLineObject>.Instance.IsInLateDelta(ballObject))
                {
                    if (latelyJudgmentDelta > MonoSingletonNoCreate<JudgmentLineObject>.Instance.GetJudgmentDelta(ballObject))
                    {
                        if (latelyBallObject._position.y > ballObject._position.y)
                        {
                            latelyBallObject = ballObject;
                            latelyJudgmentDelta = MonoSingletonNoCreate<JudgmentLineObject>.Instance.GetJudgmentDelta(ballObject);
                        }
                    }
                }
            }

            if (latelyBallObject != null)
            {
                float penalty = MonoSingletonNoCreate<JudgmentLineObject>.Instance.CurrentJudgmentPenalty;
                judgment = MonoSingletonNoCreate<JudgmentLineObject>.Instance.JudgmentNow(latelyBallObject);
                JudgmentBall(latelyBallObject, judgment, penalty);
                
                if (bestTouchJudgment == CommonDefine.JUDGMENT.NONE || (bestTouchJudgment > judgment && judgment != CommonDefine.JUDGMENT.NONE))
                {
                    bestTouchJudgment = judgment;
                }
            }

            PlayJudgmentAudio(bestTouchJudgment);

            // Once a sure-window ball is judged, there is no penalty. Otherwise `judgment` holds
            // the candidate's result, or NONE when there is no candidate, so a touch with no
            // downward balls is penalised.
            if(!isPassTouch && judgment != CommonDefine.JUDGMENT.NORMAL && judgment != CommonDefine.JUDGMENT.PERFECT)
            {
                MonoSingletonNoCreate<JudgmentLineObject>.Instance.JudgmentPenalty();
            }
        }
    }

    /// <summary>
    /// The angle is negated before it reaches the ball. Nothing happens unless the latest touch
    /// judged a ball NORMAL or PERFECT.
    /// </summary>
    public void Swing(float angle)
    {
        if (m_lastJudgmentBall != null)
		{
            m_lastJudgmentBall.MoveAngle(-angle);
            m_dragBallCount++;
            MonoSingletonNoCreate<GameCenterManager>.Instance.CurveBall();
        }
    }

    public void FrameStopEffect()
    {
        if (CommonDefine.IS_PLAY_FRAMESTOP_EFFECT)
        {
            StartCoroutine(PauseAndResumeTime(5));
        }
    }

    /// <summary>
    /// Random.Range(0f, 1f) is compared with ITEM_RATE plus the bonus; for example, a rate of 0.1
    /// plus a bonus of 0.05 drops an item about 15% of the time.
    /// </summary>
    void OnHitWall(WallObject wallObject, BallObject ballObject)
    {
        if (UnityEngine.Random.Range(0f, 1f) < (CommonDefine.ITEM_RATE + m_itemRateBonus))
        {
            PlayItem(wallObject);
        }
    }
    
    /// <summary>
    /// Scores the wall, then rechecks the boss shot against the remaining HP.
    /// </summary>
    void OnDestroyWall(WallObject wallObject)
    {
        AddScore(wallObject);

        MonoSingletonNoCreate<BackGroundManager>.Instance.DestroyWall();
        
        UpdateBossShot();
    }
    
    void OnHitTopWall()
    {
        MonoSingletonNoCreate<AccountManager>.Instance.AddGameCoin(CommonDefine.WALL_TOP_COIN_COUNT);
        
        UpdateBossShot();
    }

    /// <summary>
    /// The first-perfect period ends the first time BallCount reads 1 during a destroy event after
    /// a perfect.
    /// </summary>
    void OnDestroyBall(BallObject ballObject)
    {
        lastJudgmentViewer.Play(ballObject, CommonDefine.JUDGMENT_MISS_VIEW_TIME);

        if(m_firstPerfectTime > 0 && m_firstPerfectEndTime == 0 && MonoSingletonNoCreate<BallObjectManager>.Instance.BallCount == 1)
        {
            m_firstPerfectEndTime = TimeHelper.time;
        }
    }

    /// <summary>
    /// The last ball's most recent judgment penalty is put back on the judgment line, if it has
    /// one, before the game over.
    /// </summary>
    void OnDestroyAllBall(BallObject lastBallObject)
    {
        lastJudgmentViewer.Play(lastBallObject, CommonDefine.JUDGMENT_MISS_VIEW_TIME);

        if (lastBallObject.LastJudgmentInfo.Last != null)
        {
            MonoSingletonNoCreate<JudgmentLineObject>.Instance.SetJudgmentPenalty(lastBallObject.LastJudgmentInfo.Last.Value.judgmentPenalty);
        }

        GameOver();
    }

    /// <summary>
    /// Fever raises the BGM pitch to FEVER_MODE_BGA_SPEED, and leaving fever sets it back to 1.
    /// </summary>
    void OnChangeFeverMode(bool isFeverMode)
    {
        if(m_audioSourceBgm != null)
        {
            m_audioSourceBgm.pitch = isFeverMode ? CommonDefine.FEVER_MODE_BGA_SPEED : 1f;
        }
    }

    /// <summary>
    /// Waits frames, not time, since the scale is 0, and then sets the time scale back to 1.
    /// </summary>
    IEnumerator PauseAndResumeTime(int pauseFrameCount)
    {
        TimeHelper.timeScale = 0;
        
        int checkFrame = 0;
        while(checkFrame < pauseFrameCount)
        {
            yield return null;
            ++checkFrame;
        }

        TimeHelper.timeScale = 1.0f;
    }

    /// <summary>
    /// The delay is measured on the game clock: a perfect at 10.0 spawns the ball once CurrentTime
    /// reaches 10.0 plus BALL_DIVIDE_DELAY. It then records the largest ball count and rechecks the
    /// boss shot.
    /// </summary>
    IEnumerator WaitAndPlayBall(Vector3 position, bool isLeftDirection)
    {
        float endTime = CurrentTime + CommonDefine.BALL_DIVIDE_DELAY;
        while (true)
        {
            if (endTime <= CurrentTime)
                break;

            yield return null;
        }

        MonoSingletonNoCreate<BallObjectManager>.Instance.PlayNewBall(position, isLeftDirection);
        
        m_maxBallCount = Mathf.Max(MonoSingletonNoCreate<BallObjectManager>.Instance.BallCount, m_maxBallCount);
        
        UpdateBossShot();
    }
}
