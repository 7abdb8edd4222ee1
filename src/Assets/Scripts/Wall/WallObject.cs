/*
 * One breakable wall row, reused through a pool. Play resets its sprites, number labels, HP gauge,
 * optional effect and optional rank badge, and leaves its colliders off until SetFirst(true) makes
 * it the front wall. A ball entering its trigger while moving up and not attached calls HitBall.
 * The ball then computes the new HP, the fill gauge and particles update, and eventHitBall fires.
 * At zero or less HP, DestroyWall fires eventDestroy and deactivates the wall through Stop. The
 * manager subscribes to both events, and subclasses extend the behaviour through OnHitBall and
 * OnDestroyWall.
 */
using UnityEngine;
using System;

public class WallObject : MonoBehaviourObject 
{
	[SerializeField]
	private SpriteRenderer spriteRenderer;
	[SerializeField]
	private SpriteRenderer backSpriteRenderer;
	[SerializeField]
	private Sprite[] wallSprites;
	[SerializeField]
	private Sprite[] backSprites;
	[SerializeField]
	private int noFirstDrawOrder = -2;
	[SerializeField]
	private int firstDrawOrder;
	[SerializeField]
	private GameObject[] objFirsts;
	[SerializeField]
	private GameObject[] objNoFirsts;
	[SerializeField]
	private Transform trLeftPosition;
	[SerializeField]
	private Transform trRightPosition;
	[SerializeField]
	private Transform trLeftParticle;
	[SerializeField]
	private Transform trRightParticle;
	[SerializeField]
	private ParticleSystem praticleLeftBomb;
	[SerializeField]
	private ParticleSystem praticleRightBomb;
	[SerializeField]
	private TextMesh[] textMeshCounts;
	[SerializeField]
	private Transform trHitAnim;
	[SerializeField]
	private Animation animHit;
	[SerializeField]
	private string animNameHitDefault = string.Empty;
	[SerializeField]
	private string animNameHit = string.Empty;
	[SerializeField]
	private Animation animHitNumber;
	[SerializeField]
	private string animNameHitNumberDefault = string.Empty;
	[SerializeField]
	private string animNameHitNumber = string.Empty;
	[SerializeField]
	private GameObject goMyRank;
	[SerializeField]
	private GameObject goFriendRank;
	[SerializeField]
	private SpriteRenderer friendSpriteRenderer;
	[SerializeField]
	private TextMesh textRank;
	[SerializeField]
	private AudioClip audioDestroyNormal;
	[SerializeField]
	private AudioClip audioDestroyBoss;
	
	/// <summary>
	/// Fires after every hit, once HP and gauge are updated but before any destruction; the manager
	/// assigns its handler each time it spawns the wall.
	/// </summary>
	public Action<WallObject, BallObject> eventHitBall;
	public Action<WallObject> eventDestroy;
	
	private bool m_isBoss;
	private int m_hp;
	private int m_maxHp;
	private int m_number;
	
	private WallEffectObjectBase m_wallEffectObject;

	/// <summary>
	/// Cached once from this object and its children so SetFirst can switch them all together; only
	/// the front wall can be hit.
	/// </summary>
	private Collider2D[] m_colliders;

	private void Awake()
	{
		m_colliders = GetComponentsInChildren<Collider2D>();
	}

	#region Event Handler
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag (CommonDefine.TAG_BALL)) {
			BallObject ballobject = other.gameObject.GetComponentInParent<BallObject>();
			
			if(ballobject != null)
			{
				// Only upward, unattached balls count, so a ball falling back down through the
				// trigger does no damage.
				if(ballobject.IsUpDirection && !ballobject.IsAttachedObject)
					HitBall(ballobject);
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Reinitialises a pooled wall for reuse. wallType indexes both wallSprites and backSprites, so
	/// each array needs an entry for every type passed in. It ends with SetFirst(false), so the
	/// caller must promote the front wall itself.
	/// </summary>
	public void Play(CommonDefine.WALLTYPE wallType, int number, Vector3 position, int hp, bool isBoss, CommonDefine.WALLEFFECTTYPE wallEffectType, GameUserInfo gameUserInfo)
	{
		SetActive(true);

		_position = position;
		// Both start equal, so the first gauge update shows a full fill of 1.
		m_maxHp = m_hp = hp;
		
		m_isBoss = isBoss;

		m_number = number;
		
		// Hides particles left from the wall's previous use; the gauge is redrawn without playing
		// new ones.
		StopPartiale();
		UpdateHpGauge(false);

		spriteRenderer.sprite = wallSprites[(int)wallType];
		backSpriteRenderer.sprite = backSprites[(int)wallType];

		foreach(TextMesh textMesh in textMeshCounts)
			textMesh.text = number.ToString();

		// Stopping first makes the default clip restart from its start, clearing any hit pose left
		// from the previous use.
		animHit.Stop();
		animHit.Play(animNameHitDefault);
		
		animHitNumber.Stop();
		animHitNumber.Play(animNameHitNumberDefault);

		PlayWallEffect(wallEffectType);

		// Cancels any coroutine still running on this reused object.
		StopAllCoroutines();

		PlayRank(gameUserInfo);

		SetFirst(false);
	}
	
	public void Stop()
	{
		if(m_wallEffectObject != null)
			m_wallEffectObject.Stop();
		m_wallEffectObject = null;
		
		StopAllCoroutines();

		SetActive(false);
	}

	public void SetFirst(bool isFirst)
	{
		// The front wall draws at firstDrawOrder with colliders on; every other wall draws at
		// noFirstDrawOrder (default -2) and cannot be hit.
		SetDrawOrder(isFirst ? firstDrawOrder : noFirstDrawOrder);

		foreach(Collider2D collider in m_colliders)
			collider.enabled = isFirst;

		Utility.SetActive(objFirsts, isFirst);
		Utility.SetActive(objNoFirsts, ! isFirst);
	}

	private void PlayWallEffect(CommonDefine.WALLEFFECTTYPE wallEffectType)
	{
		if(wallEffectType == CommonDefine.WALLEFFECTTYPE.NONE)
		{
			m_wallEffectObject = null;
			return;
		}

		// Kept so Stop can end the effect when the wall goes away.
		m_wallEffectObject = WallEffectManager.Instance.Play(this, wallEffectType);
	}

	private void PlayRank(GameUserInfo gameUserInfo)
	{
		// A null user shows no badge. The local player gets the plain badge, and any other user
		// gets their platform picture and weekly rank.
		if(gameUserInfo == null)
		{
			goMyRank.SetActive(false);
			goFriendRank.SetActive(false);
		}
		else if(gameUserInfo.isMe)
		{
			goMyRank.SetActive(true);
			goFriendRank.SetActive(false);
		}
		else
		{
			goMyRank.SetActive(false);
			goFriendRank.SetActive(true);

			Utility.ChangeSpriteRendererTexture(friendSpriteRenderer, PlatformManager.Instance.GetUserPicture(gameUserInfo.id));
			
			textRank.text = gameUserInfo.weeklyRank.ToString();
		}
	}

	private void SetDrawOrder(int order)
	{
		spriteRenderer.sortingOrder = order;
		// The back sprite always sits one order below the front, e.g. -2 puts it at -3.
		backSpriteRenderer.sortingOrder = order - 1;
	}

	private void UpdateHpGauge(bool isHit)
	{
		// Fraction of HP left, clamped to 0..1 so a negative HP shows as empty; e.g. 3 of 10 gives
		// 0.3, written to the material's _Fill property.
		float gauge = Mathf.Clamp01((float)m_hp / (float)m_maxHp);

		
		spriteRenderer.material.SetFloat("_Fill", gauge);

		if(isHit)
			PlayParticle(gauge);
	}

	private void PlayParticle(float gauge)
	{
		trLeftParticle.gameObject.SetActive (true);
		trRightParticle.gameObject.SetActive (true);
		// Particles mark the edges of the remaining fill, symmetric about the midpoint of the two
		// end markers: gauge 1 puts them on the markers, 0.5 puts them halfway in, and 0 puts both
		// at the centre.
		Vector3 halfVec = (trRightPosition.position - trLeftPosition.position) * 0.5f;
		Vector3 center = trLeftPosition.position + halfVec;

		trLeftParticle.position = center - halfVec * gauge;
		trRightParticle.position = center + halfVec * gauge;
		ParticlePlayer.Play(praticleLeftBomb);
		ParticlePlayer.Play(praticleRightBomb);
	}

	private void StopPartiale()
	{
		trLeftParticle.gameObject.SetActive (false);
		trRightParticle.gameObject.SetActive (false);
	}

	/// <summary>
	/// Public as well as trigger-driven, so direct callers bypass the direction and attachment
	/// checks. The ball derives the new HP from the current one. The hit event and
	/// CoolbombObjectManager see the updated HP before DestroyWall stops the object, and the hit
	/// animations restart even on a destroyed wall.
	/// </summary>
	public void HitBall(BallObject ballObject)
	{
		m_hp = ballObject.HitWall (m_hp);

		if (IsBoss) {
			BackGroundManager.Instance.Blink();
		}

		UpdateHpGauge (true);
		
		Utility.SafeInvoke<WallObject, BallObject>(eventHitBall, this, ballObject);
		
		// The last argument tells the manager whether this hit destroyed the wall.
		CoolbombObjectManager.Instance.WallHit(ballObject._position, _position, IsBoss, m_hp <= 0);
		
		OnHitBall(ballObject);
		
		if(m_hp <= 0)
		{
			DestroyWall();

			if(IsBoss)
			{
				GameCamera.Instance.Shake();
			}
		}
		
		animHit.Stop();
		animHit.Play(animNameHit);
		
		animHitNumber.Stop();
		animHitNumber.Play(animNameHitNumber);
	}
	
	/// <summary>
	/// eventDestroy runs first, so the manager removes this wall and spawns its replacement while
	/// this one is still active; Stop runs last and deactivates it.
	/// </summary>
	private void DestroyWall()
	{
		Utility.SafeInvoke<WallObject>(eventDestroy, this);

		AudioManager.Instance.PlayAudioClip(IsBoss ? audioDestroyBoss : audioDestroyNormal);

		OnDestroyWall();
		
		Stop();
	}

	/// <summary>
	/// Subclass hooks: OnHitBall runs after the hit events, OnDestroyWall runs before Stop.
	/// </summary>
	protected virtual void OnHitBall(BallObject ballObject)
	{}
	
	protected virtual void OnDestroyWall()
	{}

	// Properties

	public bool IsBoss
	{
		get
		{
			return this.m_isBoss;
		}
	}

	/// <summary>
	/// Can be zero or negative after the destroying hit.
	/// </summary>
	public int HP
	{
		get
		{
			return m_hp;
		}
	}

	public int Number
	{
		get
		{
			return m_number;
		}
	}

	public Transform TransformHitAnimObject
	{
		get	{ return trHitAnim; }
	}
}
