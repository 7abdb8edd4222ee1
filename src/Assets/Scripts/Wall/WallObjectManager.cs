/*
 * Keeps the active walls stacked upward with the front wall first, plus one last-wall object
 * placed just above each boss. Play resets state, spawns WALL_MAX_VIEW_COUNT walls from the pool
 * and enables the front one. Each destroy event removes the dead wall, spawns a new one at the top
 * and promotes the new front. After every BOSS_WALL_ORDER destructions, the last wall moves up
 * once its stop animation ends. New walls get HP that grows with the square of their number, a
 * type cycled through WALL1–WALL5 without repeats, a rate-weighted effect, and the ranked user
 * whose weekly score equals the wall number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WallObjectManager : MonoSingletonNoCreate<WallObjectManager> 
{
	[SerializeField]
	private WallObjectPool wallObjectPool;
	[SerializeField]
	private LastWallObject lastWallObject;
	[SerializeField]
	private TopWallObject topWallObject;
	[SerializeField]
	private Transform transformWallPosition;
	[SerializeField]
	private float			defaultWallPositionY = 168.0f;
	[SerializeField]
	private float 			wallHeight = 100.0f;
	[SerializeField]
	private float			lastWallHeight = 192.0f;

	public Action<WallObject, BallObject> eventHitWall;
	public Action<WallObject> eventDestroy;
	public Action eventHitTopWall;

	/// <summary>
	/// Active walls in spawn order; First is the lowest, which is the front wall.
	/// </summary>
	private LinkedList<WallObject> m_listWallObject = new LinkedList<WallObject>();
	
	private List<GameUserInfo> m_vGameUserInfo = new List<GameUserInfo>();
	/// <summary>
	/// Index into the filtered user list, counting down as users are attached to walls; -1 means
	/// none are left.
	/// </summary>
	private int m_currentGameUserInfo;

	private List<CommonDefine.WALLTYPE> m_vNextWallType = new List<CommonDefine.WALLTYPE>();

	private int m_destroyWallCount;
	/// <summary>
	/// Walls spawned since Play. The wall number is this value plus one, and it drives position,
	/// HP, type and effect choice.
	/// </summary>
	private int m_wallMakeCount;

	/// <summary>
	/// Effects are suppressed while m_wallMakeCount is below this value.
	/// </summary>
	private int m_nextWallEffectWallCount;
	private float m_wallEffectBirthRateTotal;

	private CommonDefine.WALLTYPE m_lastWallType = CommonDefine.WALLTYPE.NONE;
	/// <summary>
	/// Which boss gap the last wall occupies next; it increases each time the last wall moves.
	/// </summary>
	private int		m_lastWallIdx;
	
	private void Awake()
	{
		lastWallObject.SetActive (false);
	}

	public void Clear()
	{
		// WallObject.Stop raises no destroy event, so the list is not modified while it is
		// enumerated.
		IEnumerator<WallObject> it = m_listWallObject.GetEnumerator();

		while(it.MoveNext())
			it.Current.Stop();
		
		m_listWallObject.Clear();
		lastWallObject.Stop ();
	}

	public void Play()
	{
		Clear ();
		
		InitNextWallInfo();

		m_destroyWallCount = 0;
		m_wallMakeCount = 0;
		m_lastWallIdx = 0;
		
		// WALL_MAX_VIEW_COUNT must be at least 1, or First below is null.
		for (int i = 0; i < CommonDefine.WALL_MAX_VIEW_COUNT; i++)
			PlayWall ();
		
		// PlayWall leaves every wall with SetFirst(false), so only this call gives the front wall
		// its colliders.
		m_listWallObject.First.Value.SetFirst (true);

		PlayNextLastWall ();

		topWallObject.eventHitBall = OnHitTopWallBall;
	}

	/// <summary>
	/// Returns up to count walls starting from the front, or fewer if the list is shorter, as a new
	/// list independent of later changes.
	/// </summary>
	public LinkedList<WallObject> GetLastWallObjects(int count)
	{
		LinkedList<WallObject> listLast = new LinkedList<WallObject>();

		LinkedListNode<WallObject> node = m_listWallObject.First;

		for(int i=0; i<count; i++)
		{
			if(node == null)
				break;
			
			listLast.AddLast(node.Value);
			
			node = node.Next;
		}

		return listLast;
	}

	private void InitNextWallInfo()
	{
		m_wallEffectBirthRateTotal = 0;
		m_vNextWallType.Clear ();
		m_lastWallType = CommonDefine.WALLTYPE.NONE;

		// The four effect rates plus the no-effect rate form the range that
		// MakeRandomWallEffectType draws from.
		for(int j = 0; j < 4; j++)
			m_wallEffectBirthRateTotal += CommonDefine.WALL_EFFECT_BIRTH_RATE[j];
		m_wallEffectBirthRateTotal += CommonDefine.WALL_EFFECT_NOBIRTH_RATE;
		
		m_nextWallEffectWallCount = 0;

		// Copied so the removals below leave the platform's list untouched.
		m_vGameUserInfo = new List<GameUserInfo>(PlatformManager.Instance.ListGameUserInfo);
		
		m_vGameUserInfo.Sort (GameUserInfo.SortWeeklyRank);
		
		int prevScore = 0;
		int i = 0;
		
		// Drops users with zero weekly score and keeps one user per run of equal adjacent scores.
		// On a tie, the current user replaces the previous one only if the current user is the
		// local player. E.g. 30, 30(me), 20 becomes 30(me), 20, because i stays put after removing
		// i-1.
		while(i < m_vGameUserInfo.Count)
		{
			if(m_vGameUserInfo[i].weeklyScore == 0)
				m_vGameUserInfo.RemoveAt (i);
			else if(m_vGameUserInfo[i].weeklyScore == prevScore)
			{
				if(m_vGameUserInfo[i].isMe && i > 0)
					m_vGameUserInfo.RemoveAt (i-1);
				else
					m_vGameUserInfo.RemoveAt (i);
			}
			else
			{
				prevScore = m_vGameUserInfo[i].weeklyScore;
				i++;
			}
		}
		
		// PlayWall consumes users backward from the end, attaching each one only when their score
		// matches the wall number.
		m_currentGameUserInfo = m_vGameUserInfo.Count - 1;
	}
	
	private void PlayWall()
	{
		// Both choices read m_wallMakeCount before it advances, so they see this wall's zero-based
		// index.
		CommonDefine.WALLTYPE wallType = MakeRandomWallType ();
		CommonDefine.WALLEFFECTTYPE wallEffectType = MakeRandomWallEffectType ();
		
		bool isBoss = wallType == CommonDefine.WALLTYPE.BOSS;
		
		// HP uses integer division of n squared by WALL_HP_VALUE, where n is the wall number, then
		// adds WALL_HP_ADD, plus BOSS_WALL_HP_ADD for bosses. E.g. if WALL_HP_VALUE were 10, wall
		// 7 gets 49/10 = 4 before the adds.
		int hp = (((m_wallMakeCount+1)*(m_wallMakeCount+1)) / CommonDefine.WALL_HP_VALUE) + CommonDefine.WALL_HP_ADD + (isBoss ? CommonDefine.BOSS_WALL_HP_ADD : 0);

		WallObject wallObject = wallObjectPool.GetObject();
		wallObject.eventHitBall = OnHitBall;
		wallObject.eventDestroy = OnDestroyWall;
		
		m_listWallObject.AddLast(wallObject);
		
		GameUserInfo gameUserInfo = null;
		if(m_currentGameUserInfo >= 0
		   && m_vGameUserInfo[m_currentGameUserInfo].weeklyScore == m_wallMakeCount+1)
		{
			gameUserInfo = m_vGameUserInfo[m_currentGameUserInfo];
			m_currentGameUserInfo--;
		}
		
		wallObject.Play (wallType, m_wallMakeCount+1, GetWallPosition(m_wallMakeCount), hp, isBoss, wallEffectType, gameUserInfo);
		
		// Removing the chosen type makes types cycle without repeats until the pending set
		// empties.
		m_vNextWallType.Remove (wallType);
		m_lastWallType = wallType;
		
		if(wallEffectType != CommonDefine.WALLEFFECTTYPE.NONE)
			m_nextWallEffectWallCount = m_wallMakeCount + CommonDefine.WALL_EFFECT_NOBIRTH_WALLCOUNT;
		
		m_wallMakeCount++;
	}

	private void PlayNextLastWall()
	{
		lastWallObject.Play (GetLastWallPosition(m_lastWallIdx), m_lastWallIdx);
		
		m_lastWallIdx ++;
	}
	
	private Vector3 GetWallPosition(int currentIdx)
	{
		Vector3 pos = transformWallPosition.position;
		// Each wall adds wallHeight, and each completed group of BOSS_WALL_ORDER walls adds a
		// lastWallHeight gap. E.g. with order 10 and the defaults, index 12 is 12*100 + 192 = 1392
		// above the base.
		pos.y += (currentIdx * wallHeight) + ((currentIdx / CommonDefine.BOSS_WALL_ORDER) * lastWallHeight);
		return pos;
	}

	private Vector3 GetLastWallPosition(int lastWallIdx)
	{
		// Index (idx+1)*BOSS_WALL_ORDER-1 is the boss closing group idx; the last wall sits one
		// wallHeight above it, inside that group's gap.
		Vector3 pos = GetWallPosition((lastWallIdx+1) * CommonDefine.BOSS_WALL_ORDER - 1);

		pos.y += wallHeight;
		
		return pos;
	}

	private CommonDefine.WALLTYPE MakeRandomWallType()
	{
		if((m_wallMakeCount+1) % CommonDefine.BOSS_WALL_ORDER == 0)
			return CommonDefine.WALLTYPE.BOSS;

		// When the pending set is empty, it is refilled with WALL1..WALL5, and the pick excludes
		// the previous type so a new cycle never starts with a repeat.
		if(m_vNextWallType.Count == 0)
		{
			for(CommonDefine.WALLTYPE wallType = CommonDefine.WALLTYPE.WALL1; wallType <= CommonDefine.WALLTYPE.WALL5; wallType++)
				m_vNextWallType.Add (wallType);

			List<CommonDefine.WALLTYPE> vWallType = new List<CommonDefine.WALLTYPE> ();
			for(CommonDefine.WALLTYPE wallType = CommonDefine.WALLTYPE.WALL1; wallType <= CommonDefine.WALLTYPE.WALL5; wallType++)
			{
				if(m_lastWallType != wallType)
					vWallType.Add (wallType);
			}

			return vWallType[UnityEngine.Random.Range(0, vWallType.Count)];
		}
		else
			return m_vNextWallType[UnityEngine.Random.Range(0, m_vNextWallType.Count)];
	}

	private CommonDefine.WALLEFFECTTYPE MakeRandomWallEffectType()
	{
		// No effect appears on boss walls or during the cooldown. A draw inside the no-effect
		// share also yields none. Otherwise each effect is weighted by its rate, but only once
		// m_wallMakeCount reaches its WALL_EFFECT_BIRTH_WALLCOUNT entry.
		if((m_wallMakeCount+1) % CommonDefine.BOSS_WALL_ORDER == 0)
			return CommonDefine.WALLEFFECTTYPE.NONE;
		
		if(m_wallMakeCount < m_nextWallEffectWallCount)
			return CommonDefine.WALLEFFECTTYPE.NONE;
		
		float randomBirthValue = UnityEngine.Random.Range(0f, m_wallEffectBirthRateTotal);
		
		if(randomBirthValue <= CommonDefine.WALL_EFFECT_NOBIRTH_RATE)
			return CommonDefine.WALLEFFECTTYPE.NONE;
		
		float rateTotal = 0.0f;
		
		float[] birthRates = new float[4];
		
		for(int i=0; i<4; i++)
		{
			birthRates[i] = m_wallMakeCount < CommonDefine.WALL_EFFECT_BIRTH_WALLCOUNT[i] ? 0 : CommonDefine.WALL_EFFECT_BIRTH_RATE[i];
			rateTotal += birthRates[i];
		}
		
		// No effect is unlocked yet.
		if(rateTotal == 0)
			return CommonDefine.WALLEFFECTTYPE.NONE;
		
		// The chosen weight index is cast directly to the effect enum.
		return (CommonDefine.WALLEFFECTTYPE)Utility.RandomFromRate (birthRates);
	}

	/// <summary>
	/// Sums HP from the front wall up to and including the first boss; with no boss active it sums
	/// every wall, and with no walls it returns 0.
	/// </summary>
	public int GetTotalRemainHpToNextBoss()
	{
		if(m_listWallObject.Count == 0)
			return 0;
		
		int hpTotal = 0;
		
		IEnumerator<WallObject> it = m_listWallObject.GetEnumerator();
		
		while(it.MoveNext())
		{
			hpTotal += it.Current.HP;
			
			if(it.Current.IsBoss)
				break;
		}
		
		return hpTotal;
	}

	#region Event Handler
	
	private void OnHitBall(WallObject wallObject, BallObject ballObject)
	{
		Utility.SafeInvoke<WallObject, BallObject> (eventHitWall, wallObject, ballObject);
	}
	
	/// <summary>
	/// Runs inside the dying wall's DestroyWall, before it stops. Since only the front wall has
	/// colliders, walls normally fall in order, so every BOSS_WALL_ORDER-th destruction is a boss.
	/// </summary>
	private void OnDestroyWall(WallObject wallObject)
	{
		m_destroyWallCount ++;
		
		m_listWallObject.Remove (wallObject);
		
		Utility.SafeInvoke<WallObject> (eventDestroy, wallObject);
		
		// A wall is added right after one is removed, so First stays non-null for the promotion
		// below.
		PlayWall ();
		
		m_listWallObject.First.Value.SetFirst (true);

		if (m_destroyWallCount % CommonDefine.BOSS_WALL_ORDER == 0) {	
			StartCoroutine(LastWallStopAndNextPlay());
		}

	}

	private void OnHitTopWallBall()
	{
		Utility.SafeInvoke (eventHitTopWall);
	}

	/// <summary>
	/// Waits for the stop animation and one more frame before moving the last wall to the next boss
	/// gap.
	/// </summary>
	private IEnumerator LastWallStopAndNextPlay()
	{
		lastWallObject.PlayStopAnim ();

		yield return new WaitForSeconds (lastWallObject.StopAnimTime);
		
		yield return null;
		
		PlayNextLastWall ();
	}
	
	#endregion
	
	#region Properties

	public float WallBottom
	{
		get	
		{ 
			// Returns the front wall's Y, or 0 when no walls are active.
			if(m_listWallObject.First == null)
				return 0;
			else
				return m_listWallObject.First.Value._position.y;
		}
	}

	public float WallHeight
	{
		get { return wallHeight; }
	}

	public float WallBottomFromStartPos
	{
		get	
		{ 
			// Height of the front wall above defaultWallPositionY, falling back to the last wall
			// when no walls are active.
			if(m_listWallObject.First == null)
				return lastWallObject._position.y - defaultWallPositionY;
			else
				return m_listWallObject.First.Value._position.y - defaultWallPositionY;
		}
	}

	public float LastWallBottomFromStartPos
	{
		get	{ return lastWallObject._position.y - defaultWallPositionY; }
	}

	public int WallObjectCount
	{
		get { return m_listWallObject.Count; }
	}
	
	#endregion
}
