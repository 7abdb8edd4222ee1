/*
 * Controls one physics ball. Ready parks it with a random upward start direction and Play launches
 * it; after that, every bounce is snapped by FixedVelocity to the mirrored components of
 * m_playDirection at BallSpeed. Damage lives in m_currentDamage: ResetDamage sets it on launch and
 * on a PERFECT or NORMAL Judgment, HitWall spends it, and fever and damage-bonus changes rescale
 * it. The play, boost and fire flags, together with speed bonus and damage, feed UpdateState,
 * which picks one BALLSTATE to drive the effect objects, tint, sprite and down collider. Timed
 * effects run as coroutines on PhaseGame's clock, and listeners learn of wall hits, direction
 * changes and destruction through the three Action events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallObject : MonoBehaviourObject
{
    #region define
    /// <summary>
    /// Record of a judgment other than PERFECT or NORMAL, kept in m_listLastJudgmentInfo until the
    /// list is cleared by Ready, Play or the next normal judgment.
    /// </summary>
    public struct JudgmentInfo
    {
        public float time;
        public Vector3 position;
        public CommonDefine.JUDGMENT judgment;
        public float judgmentPenalty;
    }
    #endregion

    #region inspector public
    [SerializeField]
    private SpriteRenderer spriteRenderer = null;
    [SerializeField]
    private GameObject[] goStateEffects = null;
    /// <summary>
    /// Indexed by (int)BALLSTATE in UpdateState, like goStateEffects, so both arrays need an entry
    /// for every state value that can be reached; null effect entries are skipped.
    /// </summary>
    [SerializeField]
    private Color[] goStateColors = new Color[] { Color.white, Color.white, Color.white, Color.red, Color.white };
    [SerializeField]
    private ParticleSystem particleMagnet = null;
    [SerializeField]
    private ParticleSystem particleSpeed = null;
    [SerializeField]
    private GameObject goWallEffectCheck = null;
    [SerializeField]
    private Transform trRotationObject = null;  //회전 회오리효과와 혼용됨
    [SerializeField]
    private Transform trScaleAnimObject = null;
    [SerializeField]
    private Transform trBoostScaleObject = null;
    [SerializeField]
    private GameObject ballDownCollider = null;
    [SerializeField]
    private AudioClip audioFire = null;
    [SerializeField]
    private AudioClip audioBoost = null;
    [SerializeField]
    private AudioClip audioDestroy = null;
    #endregion
    #region event
    public Action<BallObject> eventHitWall;
    public Action<BallObject> eventDestroy;
    public Action<BallObject> eventChangeDirection;
    #endregion

    #region member variable
    private Sprite m_spriteDefault = null;
    private Sprite m_spriteAttack = null;
    private Sprite m_spriteGroggy = null;

    /// <summary>
    /// Starting at NONE makes the first UpdateState switch off every effect object before enabling
    /// one.
    /// </summary>
    private CommonDefine.BALLSTATE m_state = CommonDefine.BALLSTATE.NONE;
    /// <summary>
    /// Unit vector whose absolute x and y fix the bounce angle for the whole flight; FixedVelocity
    /// only chooses their signs.
    /// </summary>
    private Vector2 m_playDirection = Vector2.zero;
    /// <summary>
    /// Velocity saved at attach time and written back by DetachObject; it is zeroed on Ready and
    /// Play, so a detach there leaves the ball still.
    /// </summary>
    private Vector2 m_lastVelocity = Vector2.zero;
    private bool m_isPlay = false;
    private PlayBallInfo m_playBallInfo = null;
    private bool m_isBoost = false;
    private bool m_isFireBall = false;
    private float m_damageBonus = 0f;
    /// <summary>
    /// Multiplier on speed where 1 is normal; any value below 1 makes IsSlow true.
    /// </summary>
    private float m_speedBonus = 1f;
    /// <summary>
    /// Additive speed fraction that UpdateSpeedBoost decays to zero after a launch or normal
    /// judgment.
    /// </summary>
    private float m_speedBoost = 0f;
    private float m_plusDmg = 1f;
    private float m_currentDamage = 0f;
    private float m_rotateSpeed = 0;
    /// <summary>
    /// Number of normal judgments since launch, passed to GetBallSpeed so base speed depends on it.
    /// </summary>
    private int m_judgmentCount = 0;

    private IAttacherObject m_attacherObject = null;
    private LinkedList<JudgmentInfo> m_listLastJudgmentInfo = new LinkedList<JudgmentInfo>();
    private Coroutine m_coroutineScaleAnim;
    private Coroutine m_coroutineAttachObject;
    private Coroutine m_coroutineSpeedBoost;
    #endregion


    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled ball stops rescaling its damage when
        // fever mode changes.
        MonoSingletonNoCreate<FeverManager>.Instance.eventChangeFeverMode += OnChangeFeverMode;
    }

    private void OnDisable()
    {
        MonoSingletonNoCreate<FeverManager>.Instance.eventChangeFeverMode -= OnChangeFeverMode;
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        // After physics resolves the bounce, the velocity is forced back to the fixed angle and
        // speed, so odd contact normals cannot drift the trajectory.
        _rigidbody2D.velocity = FixedVelocity(_rigidbody2D.velocity);
        Rotate(collision.relativeVelocity, _rigidbody2D.velocity, false);
        UpdateDownCollider();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(CommonDefine.TAG_DEADLINE))
        {
            //데드라인에 닿으면 사라짐
            Destroy();
        }
    }


    private void FixedUpdate()
    {
        //공의 효과용 오브젝트는 방향에는 영향을 주지 않고 회전
        Vector3 localEuler = trRotationObject.localRotation.eulerAngles;
        localEuler.z += m_rotateSpeed * PhaseGame.Instance.FixedUpdateDeltaTime;
        trRotationObject.localRotation = Quaternion.Euler(localEuler);

        // Once the ball rises past the top of the wall area it is moved 20 units below WallBottom
        // and bounced down. For example, with WallBottom 100 and WallHeight 500 it crosses y 600
        // and lands at y 80.
        if (_position.y > WallObjectManager.Instance.WallBottom + WallObjectManager.Instance.WallHeight)
        {
            Vector3 reposition = _position;
            reposition.y = WallObjectManager.Instance.WallBottom - 20f;
            _position = reposition;
            HitTopWall();
        }
    }


    //밖에서 세팅
    public void SetTexture(Texture2D texDefault, Texture2D texAttack, Texture2D texGroggy)
    {
        // Using the texture width as pixels-per-unit makes each sprite one world unit wide at any
        // resolution, with a centred pivot.
        m_spriteDefault = Sprite.Create(texDefault, new Rect(0f, 0f, texDefault.width, texDefault.height), new Vector2(0.5f, 0.5f), texDefault.width);
        m_spriteAttack = Sprite.Create(texAttack, new Rect(0f, 0f, texAttack.width, texAttack.height), new Vector2(0.5f, 0.5f), texAttack.width);
        m_spriteGroggy = Sprite.Create(texGroggy, new Rect(0f, 0f, texGroggy.width, texGroggy.height), new Vector2(0.5f, 0.5f), texGroggy.width);
    }

    /// <summary>
    /// Puts the ball in the waiting state: it has a direction but no velocity, and with m_isPlay
    /// false UpdateState shows READY and keeps the down collider off.
    /// </summary>
    public void Ready(Vector3 position, PlayBallInfo playBallInfo)
    {
        SetActive(true);
        m_playBallInfo = playBallInfo;
        m_lastVelocity = Vector2.zero;
        _rigidbody2D.velocity = Vector2.zero;
        _rigidbody2D.angularVelocity = 0f;
        trRotationObject.localRotation = Quaternion.identity;
        trBoostScaleObject.localRotation = Quaternion.identity;
        trScaleAnimObject.localScale = Vector3.one;
        _position = position;
        m_isFireBall = false;
        m_isPlay = false;
        m_speedBonus = 1f;
        m_rotateSpeed = 0;
        m_plusDmg = 0f;
        m_speedBoost = 0f;
        m_listLastJudgmentInfo.Clear();
        DetachObject();
        m_currentDamage = 0f;
        m_judgmentCount = 0;
        m_isBoost = false;
        goWallEffectCheck.SetActive(true);
        particleMagnet.Stop();
        particleSpeed.Stop();
        if (m_coroutineScaleAnim != null)
            StopCoroutine(m_coroutineScaleAnim);

        //시작 방향 
        float deltaRadian = UnityEngine.Random.Range(CommonDefine.BALL_START_ANGLE_MIN, CommonDefine.BALL_START_ANGLE_MAX) * Mathf.Deg2Rad;
        // The random sign tilts the start direction to the left or to the right.
        if (UnityEngine.Random.Range(0, 2) == 0)
            deltaRadian *= -1;

        // The angle is measured from straight up. For example, 30° gives (-0.5, 0.866), tilted
        // left; the negated angle gives (0.5, 0.866).
        m_playDirection = new Vector3(-Mathf.Sin(deltaRadian), Mathf.Cos(deltaRadian)).normalized;
        UpdateState();
    }

    /// <summary>
    /// Launches the ball along direction, clearing the same per-flight state as Ready and
    /// recomputing damage from playBallInfo.
    /// </summary>
    public void Play(Vector2 direction, PlayBallInfo playBallInfo)
    {
        SetActive(true);
        m_isPlay = true;
        m_playDirection = direction;
        m_playBallInfo = playBallInfo;
        m_lastVelocity = Vector2.zero;
        _rigidbody2D.angularVelocity = 0f;
        trRotationObject.localRotation = Quaternion.identity;
        trBoostScaleObject.localRotation = Quaternion.identity;
        trScaleAnimObject.localScale = Vector3.one;
        // Unparents the ball so it moves in world space.
        _transform.parent = null;
        m_isFireBall = false;
        m_speedBonus = 1f;
        m_rotateSpeed = 0;
        m_plusDmg = 0f;
        m_speedBoost = 0f;
        m_listLastJudgmentInfo.Clear();
        DetachObject();
        ResetDamage();
        m_judgmentCount = 0;
        particleMagnet.Stop();
        particleSpeed.Stop();
        // This must follow DetachObject, which writes back the zeroed m_lastVelocity.
        _rigidbody2D.velocity = direction.normalized * BallSpeed;
        // Comes after the velocity is set because UpdateSpeedBoost rescales the current velocity
        // each frame.
        PlaySpeedBoost();
        UpdateState();
    }

    //개발용
    public void Play(Vector2 position, Vector2 direction, PlayBallInfo playBallInfo)
    {
        _position = position;
        Play(direction, playBallInfo);
    }

    public void Stop()
    {
        SetActive(false);
    }

    /// <summary>
    /// The fire and boost sounds are stopped and eventDestroy is raised while the ball is still
    /// active; Stop deactivates it last.
    /// </summary>
    public void Destroy()
    {
        m_attacherObject = null;
        StopFireBall();
        StopBoost();
        MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioDestroy);
        Utility.SafeInvoke(eventDestroy, this);
        Stop();
    }

    public void ResetDamage()
    {
        // Example: Damage 10, m_plusDmg 5, m_damageBonus 0.5, fever power 2 gives (10 + 5) × 1.5 ×
        // 2 = 45.
        m_currentDamage = (m_playBallInfo.Damage + m_plusDmg) * (1f + m_damageBonus) *
            (MonoSingletonNoCreate<FeverManager>.Instance.IsFeverMode ? CommonDefine.FEVER_MODE_BALL_POWER : 1f);
    }

    public void SetSpeedBonus(float speedBonus)
    {
        m_speedBonus = speedBonus;
        UpdateBallSpeed();
    }



    public void SetSpeedBonus(float speedBonus, float totalTime, float returnTime)
    {
        // The speed particle plays only for a speed-up. Each call starts its own ramp coroutine,
        // which writes m_speedBonus every frame.
        if (speedBonus > 1f)
            ParticlePlayer.Play(particleSpeed);
        StartCoroutine(AddSpeedBonusAndMinus(speedBonus, totalTime, returnTime));
    }

    public void SetDamageBonus(float damageBonus)
    {
        // Rescales the remaining damage rather than recomputing it, so damage already spent stays
        // spent. Example: 30 at bonus 0.5 with a new bonus of 0 becomes 30 × 1 / 1.5 = 20.
        m_currentDamage *= (1f + damageBonus) / (1f + m_damageBonus);
        m_damageBonus = damageBonus;
    }


    public void SetDamageBonus(float damageBonus, float time)
    {
        StartCoroutine(DamageBonusAndReset(damageBonus, time));
    }


    public void AttachObject(Transform t, IAttacherObject attacher)
    {
        // A running follow coroutine means the ball is already attached, so later calls are
        // ignored.
        if (m_coroutineAttachObject != null)
            return;

        m_lastVelocity = _rigidbody2D.velocity;
        // Kinematic, so physics stops moving the ball while UpdateAttachObject makes it follow t.
        _rigidbody2D.isKinematic = true;
        m_coroutineAttachObject = StartCoroutine(UpdateAttachObject(t));
        m_attacherObject = attacher;
        m_rotateSpeed = 0f;
        MonoSingletonNoCreate<GameCenterManager>.Instance.AttachBall();
    }

    public void DetachObject()
    {
        // An upward ball is bounced down as if it hit the top wall. Rotate inside that call does
        // nothing, because m_attacherObject is still set at this point.
        if (IsUpDirection && IsAttachedObject)
            HitTopWall();

        m_attacherObject = null;

        if (m_coroutineAttachObject != null)
            StopCoroutine(m_coroutineAttachObject);

        _rigidbody2D.isKinematic = false;
        _rigidbody2D.velocity = m_lastVelocity;
        m_coroutineAttachObject = null;
    }

    public int HitWall(int hp)   //공의 damage를 뺀 벽돌의 남은 hp, 벽돌에 맞고 공이 사라졌는지 판정은 WallObject에서 해야함
    {
        Utility.SafeInvoke(eventHitWall, this);

        // A boosting ball reports the brick as destroyed and keeps its own damage.
        if (m_isBoost)
            return 0;

        // Example: hp 25 and damage 10 leave the brick at 15 and the ball at 0, so an upward ball
        // bounces down. Hp 5 and damage 10 give -5 and leave 5 damage to carry on. The int cast
        // drops any fraction from the brick side only.
        int remainHp = hp - (int)m_currentDamage;
        m_currentDamage = Mathf.Max(0, m_currentDamage - hp);
        if (remainHp > 0 && m_currentDamage <= 0)
        {
            if (_rigidbody2D.velocity.y >= 0)
            {
                Vector2 beforeVelocity = _rigidbody2D.velocity;
                _rigidbody2D.velocity = FixedVelocity(new Vector2(_rigidbody2D.velocity.x, -_rigidbody2D.velocity.y));
                Rotate(beforeVelocity, _rigidbody2D.velocity, true);
                UpdateState();
            }
        }

        if (m_isFireBall && m_currentDamage <= 0)
            StopFireBall();

        return remainHp;   // 벽돌의 남은 hp
    }

    public void HitTopWall()
    {
        // Zero damage makes the returning ball EXH until ResetDamage runs on the next normal
        // judgment.
        m_currentDamage = 0f;
        Vector2 beforeVelocity = _rigidbody2D.velocity;
        _rigidbody2D.velocity = FixedVelocity(new Vector2(_rigidbody2D.velocity.x, -_rigidbody2D.velocity.y));
        Rotate(beforeVelocity, _rigidbody2D.velocity, true);
        StopFireBall();
        StopBoost();
        UpdateState();
    }


    public void Judgment(CommonDefine.JUDGMENT judgment, float judgmentPenalty)
    {
        // A free ball moving up ignores judgments; an attached ball is judged whatever its
        // direction.
        if (IsUpDirection && !IsAttachedObject)
        {
            return;
        }

        //정상적인 판정. 판정시 hp 회복, 스피드 업
        if (judgment == CommonDefine.JUDGMENT.PERFECT || judgment == CommonDefine.JUDGMENT.NORMAL)
        {
            // Asks the attacher to release this ball's GameObject.
            if (IsAttachedObject)
                m_attacherObject.DetachObject(_gameObject);

            //y방향 자연스럽게 바꿔줌.
            Vector2 velocity = _rigidbody2D.velocity;
            velocity.y = -velocity.y;
            _rigidbody2D.velocity = FixedVelocity(velocity);
            Utility.SafeInvoke(eventChangeDirection, this);
            m_listLastJudgmentInfo.Clear();
            // Raising the count raises base speed through GetBallSpeed in BallSpeed.
            ++m_judgmentCount;

            //정상판정시 공을 잠시 멈춘 다음 다시 날려보냄
            StartCoroutine(StopAndGo(CommonDefine.BALL_JUDGMENT_STOPANDGO_TIME));
            ResetDamage();
            UpdateState();
            PlaySpeedBoost();
        }
        //판정시 감점
        else
        {
            // Misses pile up here until the next normal judgment clears them.
            m_listLastJudgmentInfo.AddLast(new JudgmentInfo()
            {
                time = PhaseGame.Instance.CurrentTime,
                position = _position,
                judgment = judgment,
                judgmentPenalty = judgmentPenalty
            });
        }
    }


    public void MoveAngle(float moveAngle)
    {
        // Bends the current velocity by moveAngle spread over BALL_SWING_MOVE_ANGLE_TIME, and
        // spins the effect object in the same direction.
        StartCoroutine(MoveAngle(moveAngle, CommonDefine.BALL_SWING_MOVE_ANGLE_TIME));
    }


    private void UpdateState()
    {
        CommonDefine.BALLSTATE nextState;
        // Priority runs BOOST, READY, FIRE, SLOW, ATK, then EXH. For example, a fire ball that is
        // also slowed shows FIRE.
        if (m_isBoost)
            nextState = CommonDefine.BALLSTATE.BOOST;
        else if (!m_isPlay)
            nextState = CommonDefine.BALLSTATE.READY;
        else if (m_isFireBall)
            nextState = CommonDefine.BALLSTATE.FIRE;
        else if (IsSlow)
            nextState = CommonDefine.BALLSTATE.SLOW;
        else if (IsAtk)
            nextState = CommonDefine.BALLSTATE.ATK;
        else
            nextState = CommonDefine.BALLSTATE.EXH;

        if (m_state != nextState)
        {
            //최초 상태에서는 모든 이펙트 비활성화
            if (m_state == CommonDefine.BALLSTATE.NONE)
            {
                for (int i = 0, imax = goStateEffects.Length; i < imax; ++i)
                {
                    if (goStateEffects[i] != null)
                        goStateEffects[i].SetActive(false);
                }
            }
            else if (goStateEffects[(int)m_state] != null)
            {
                goStateEffects[(int)m_state].SetActive(false);
            }

            if (goStateEffects[(int)nextState] != null)
            {
                goStateEffects[(int)nextState].SetActive(true);
            }

            // The tint changes only on a state transition.
            spriteRenderer.color = goStateColors[(int)nextState];
        }
        m_state = nextState;

        // Collider and sprite are refreshed on every call, because direction and damage can change
        // without a state change.
        UpdateDownCollider();
        UpdateBallSprite();
    }


    private void UpdateDownCollider()
    {
        // Active only while the ball is in play (not READY) and moving downward.
        ballDownCollider.SetActive(m_state != CommonDefine.BALLSTATE.READY && !IsUpDirection);
    }


    /// <summary>
    /// Takes signs from the incoming velocity and magnitudes from m_playDirection, at BallSpeed.
    /// Example: with m_playDirection (-0.5, 0.866) and velocity (3, -2), isRight is false, x
    /// becomes 0.5 and y becomes -0.866. Zero x counts as rightward and zero y as downward.
    /// </summary>
    private Vector2 FixedVelocity(Vector2 velocity)
    {
        bool isRight = m_playDirection.x > 0;
        //방향 결정
        if (velocity.x >= 0)
        {
            velocity.x = isRight ? m_playDirection.x : -m_playDirection.x;
        }
        else
        {
            velocity.x = isRight ? -m_playDirection.x : m_playDirection.x;
        }

        velocity.y = velocity.y > 0 ? m_playDirection.y : -m_playDirection.y;
        return velocity.normalized * BallSpeed;
    }


    private void Rotate(Vector2 beforeVelocity, Vector2 currentVelocity, bool isUpCollision)
    {
        //붙어있으면 회전하지 않음
        if (IsAttachedObject)
            return;

        // Half the angle between the reversed incoming velocity and the outgoing one. For (0.5,
        // 0.866) flipped to (0.5, -0.866) that is 60° / 2 = 30°; the cross product's z sign sets
        // the spin direction.
        float rotateAngle = Vector2.Angle(-beforeVelocity, currentVelocity) / 2f;
        //외적으로 방향 판별
        if (Vector3.Cross(-beforeVelocity, currentVelocity).z < 0)
        {
            rotateAngle *= -1f;
        }
        m_rotateSpeed = rotateAngle * CommonDefine.BALL_ROTATE_SPEED;

        if (m_coroutineScaleAnim != null)
            StopCoroutine(m_coroutineScaleAnim);

        // A top or bottom hit squashes vertically to (1, 0.5) and a side hit squashes horizontally
        // to (0.5, 1); PlayScaleAnim eases back to 1.
        Vector2 scale = new Vector2(isUpCollision ? 1f : 0.5f, isUpCollision ? 0.5f : 1f);
        m_coroutineScaleAnim = StartCoroutine(PlayScaleAnim(scale));

        Utility.SafeInvoke(eventChangeDirection, this);
    }


    private void UpdateBallSprite()
    {
        Sprite sprite = null;
        switch (m_state)
        {
            case CommonDefine.BALLSTATE.READY:
                sprite = m_spriteDefault;
                break;
            case CommonDefine.BALLSTATE.ATK:
                sprite = m_spriteAttack;
                break;
            case CommonDefine.BALLSTATE.EXH:
                sprite = m_spriteGroggy;
                break;
            case CommonDefine.BALLSTATE.FIRE:
                sprite = m_spriteAttack;
                break;
            case CommonDefine.BALLSTATE.BOOST:
                sprite = m_spriteAttack;
                break;
            default:
                // Covers states without their own case, such as SLOW, by showing attack or groggy
                // depending on remaining damage.
                sprite = IsAtk ? m_spriteAttack : m_spriteGroggy;
                break;
        }
        spriteRenderer.sprite = sprite;
    }


    private void UpdateBallSpeed()
    {
        // Keeps the direction and sets the length to BallSpeed; a zero velocity stays zero.
        _rigidbody2D.velocity = _rigidbody2D.velocity.normalized * BallSpeed;
        UpdateState();
    }


    //벽과 판정선 사이 거리에 따른 스피드 부스트
    private void PlaySpeedBoost()
    {
        if (m_coroutineSpeedBoost != null)
            StopCoroutine(m_coroutineSpeedBoost);
        float boostSpeed = CommonDefine.BALL_JUDGMENT_SPEED_BOOST;
        // Distance from the judgment line up to the wall bottom. Below the NO threshold there is
        // no boost; between NO and SLOW it scales linearly, so a delta a quarter of the way
        // between them gives a quarter of the boost.
        float delta = WallObjectManager.Instance.WallBottom - JudgmentLineObject.Instance.PositionY;
        if (delta < CommonDefine.BALL_BOOST_NO_DELTA_Y)
        {
            boostSpeed = 0;
        }
        else if (delta < CommonDefine.BALL_BOOST_SLOW_DELTA_Y)
        {
            boostSpeed *= Mathf.Clamp01((delta - CommonDefine.BALL_BOOST_NO_DELTA_Y) / (CommonDefine.BALL_BOOST_SLOW_DELTA_Y - CommonDefine.BALL_BOOST_NO_DELTA_Y));
        }

        m_coroutineSpeedBoost = StartCoroutine(UpdateSpeedBoost(boostSpeed));
    }




    public void StartFireBall(float plusDmg)
    {
        m_plusDmg = plusDmg;
        
        // Only an upward ball gets the extra damage at once. A downward ball gets it at the next
        // ResetDamage, since m_plusDmg stays set until StopFireBall.
        if (IsUpDirection)
            m_currentDamage += m_plusDmg;

        m_isFireBall = true;
        UpdateState();
        MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioFire);
    }


    public void StartBoost()
    {
        m_isBoost = true;
        goWallEffectCheck.SetActive(false);
        UpdateState();
        // While m_isBoost is set, BallSpeed ignores the judgment count, the speed bonus and fever.
        UpdateBallSpeed();
        MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioBoost);
    }


    public void CoinBlackhole()
    {
        ParticlePlayer.Play(particleMagnet);

        // The search rectangle spans x from -320 to 320 and y from WallBottom to -600.
        Vector2 leftBottom = new Vector2(-320, WallObjectManager.Instance.WallBottom);
        Vector2 rightTop = new Vector2(320, -600);
        Collider2D[] coins = Physics2D.OverlapAreaAll(leftBottom, rightTop, LayerMask.GetMask(CommonDefine.LAYER_COIN));
        foreach (Collider2D collider in coins)
        {
            CoinObject coin = collider.GetComponentInParent<CoinObject>();
            if (coin != null)
            {
                // Each coin gets its own random start delay, so the coins do not all leave at
                // once.
                coin.PlayBlockhole(_transform, UnityEngine.Random.Range(0f, CommonDefine.COINBLOCKHOLE_WAITTIME));
            }
        }
    }


    private void StopFireBall()
    {
        // Clearing m_plusDmg keeps it out of the next ResetDamage; damage already added this
        // flight stays.
        m_plusDmg = 0f;
        m_isFireBall = false;
        UpdateState();
        MonoSingletonNoCreate<AudioManager>.Instance.StopAudioClip(audioFire);
    }


    private void StopBoost()
    {
        if (m_isBoost)
        {
            m_isBoost = false;
            goWallEffectCheck.SetActive(true);
            UpdateState();
            MonoSingletonNoCreate<AudioManager>.Instance.StopAudioClip(audioBoost);
        }
    }


    private void OnChangeFeverMode(bool isFeverMode)
    {
        // Multiplies on entry and divides on exit, matching the fever factor ResetDamage applies.
        m_currentDamage *= (isFeverMode ? CommonDefine.FEVER_MODE_BALL_POWER : 1f / CommonDefine.FEVER_MODE_BALL_POWER);
    }


    private IEnumerator UpdateSpeedBoost(float speedBoost)
    {
        float startTime = PhaseGame.Instance.CurrentTime;
        while (true)
        {
            // Progress from 0 to 1 over BALL_JUDGMENT_SPEED_BOOST_TIME; the boost falls linearly
            // from speedBoost to 0.
            float dur01 = Mathf.Clamp01((PhaseGame.Instance.CurrentTime - startTime) / CommonDefine.BALL_JUDGMENT_SPEED_BOOST_TIME);
            m_speedBoost = speedBoost * (1f - dur01);

            //방향성 SpeedBoost
            float angle = Utility.Angle(Vector3.up, _rigidbody2D.velocity);
            trBoostScaleObject.localRotation = Quaternion.Euler(0f, 0f, angle);
            // Spin is reset every frame, so the whirl stays off while the boost decays.
            trRotationObject.localRotation = Quaternion.Euler(0f, 0f, 0f);
            m_rotateSpeed = 0;
            float scale01 = (m_speedBoost == 0f ? 0f : m_speedBoost / CommonDefine.BALL_JUDGMENT_SPEED_BOOST);
            // At full boost the stretch object is (0.5, 2) along the travel direction, relaxing to
            // (1, 1) as the boost fades.
            trBoostScaleObject.localScale = new Vector3(1f - 0.5f * scale01, 1f + 1f * scale01, 1f);
            UpdateBallSpeed();

            if (dur01 >= 1f)
                break;

            yield return null;
        }
        m_speedBoost = 0;
    }

    private IEnumerator PlayScaleAnim(Vector2 scale)
    {
        float startTime = PhaseGame.Instance.CurrentTime;
        trScaleAnimObject.localScale = scale;

        while (true)
        {
            float dur01 = Mathf.Clamp01((PhaseGame.Instance.CurrentTime - startTime) / 0.2f);
            trScaleAnimObject.localScale = Vector3.Lerp(scale, Vector3.one, dur01);

            if (dur01 >= 1f)
                break;

            yield return null;
        }
    }


    private IEnumerator AddSpeedBonusAndMinus(float speedBonus, float totalTime, float returnTime)
    {
        // Starting returnTime in the past skips part of the ramp. Example: speedBonus 2, totalTime
        // 4, returnTime 1 starts at progress 0.25, giving 1.75, and reaches 1 after 3 seconds.
        float startTime = PhaseGame.Instance.CurrentTime - returnTime;
        while (true)
        {
            float dur01 = Mathf.Clamp01((PhaseGame.Instance.CurrentTime - startTime) / totalTime);
            SetSpeedBonus(speedBonus + (1f - speedBonus) * dur01);

            if (dur01 >= 1f)
                break;

            yield return null;
        }
        SetSpeedBonus(1f);
    }


    private IEnumerator DamageBonusAndReset(float damageBonus, float time)
    {
        float endTime = PhaseGame.Instance.CurrentTime + time;
        // Applied and later removed through the proportional SetDamageBonus, so damage spent
        // meanwhile is not restored.
        SetDamageBonus(damageBonus);
        while (true)
        {
            if (PhaseGame.Instance.CurrentTime >= endTime)
                break;

            yield return null;
        }
        SetDamageBonus(0f);
    }


    private IEnumerator UpdateAttachObject(Transform t)
    {
        // The offset is captured once at attach; the loop runs until DetachObject stops it.
        Vector3 delta = _position - t.position;
        while (true)
        {
            _position = t.position + delta;
            yield return null;
        }
    }


    private IEnumerator MoveAngle(float moveAngle, float time)
    {
        float endTime = PhaseGame.Instance.CurrentTime + time;

        m_rotateSpeed = moveAngle * CommonDefine.BALL_ROTATE_SPEED;
        while (true)
        {
            // Each fixed step turns the velocity by moveAngle × dt / time, so the total bend is
            // roughly moveAngle. Waiting for FixedUpdate keeps the turn in step with physics.
            _rigidbody2D.velocity = Utility.Rotate(_rigidbody2D.velocity, moveAngle * PhaseGame.Instance.FixedUpdateDeltaTime * (1f / time));
            if (PhaseGame.Instance.CurrentTime >= endTime)
                break;

            yield return new WaitForFixedUpdate();
        }
    }


    private IEnumerator StopAndGo(float stopTime)
    {
        Vector2 velocity = _rigidbody2D.velocity;
        // Kinematic with zero velocity, the ball holds still and collisions do not push it during
        // the pause.
        _rigidbody2D.isKinematic = true;
        _rigidbody2D.velocity = Vector2.zero;
        float endTime = PhaseGame.Instance.CurrentTime + stopTime;
        while (true)
        {
            if (endTime <= PhaseGame.Instance.CurrentTime)
                break;

            yield return null;
        }
        _rigidbody2D.isKinematic = false;
        _rigidbody2D.velocity = velocity;
    }

    
    private IEnumerator PlayCoinBlackhole(float time)
    {
        float endTime = PhaseGame.Instance.CurrentTime + time;

        while(true)
        {
            if (endTime <= PhaseGame.Instance.CurrentTime)
                break;

            // Each frame, every coin body within 400 units is given a velocity toward the ball at
            // COINBLACKHOLE_POWER until time runs out.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(_position, 400f, LayerMask.GetMask(CommonDefine.LAYER_COIN));
            foreach (Collider2D c in colliders)
            {
                Rigidbody2D r = c.GetComponentInParent<Rigidbody2D>();
                if(r != null)
                    r.velocity = (_position - c.transform.position).normalized * CommonDefine.COINBLACKHOLE_POWER;
            }
            
            yield return null;
        }
    }


    #region prop
    public bool IsFireBall { get { return m_isFireBall; } }
    public Vector2 CurrentDirection { get { return _rigidbody2D.velocity; } }
    public bool IsLeftDirection { get { return _rigidbody2D.velocity.x < 0; } }
    /// <summary>
    /// Zero vertical speed counts as upward.
    /// </summary>
    public bool IsUpDirection { get { return _rigidbody2D.velocity.y >= 0; } }
    public bool IsSlow { get { return m_speedBonus < 1; } }
    public bool IsAtk { get { return m_currentDamage > 0; } }
    public float CurrentDamage { get { return m_currentDamage; } }
    public LinkedList<JudgmentInfo> LastJudgmentInfo { get { return m_listLastJudgmentInfo; } }
    public float BallSpeed
    {
        get
        {
            //부스트는 m_judgmentCount 이펙트 미사용
            if (m_isBoost)
                return m_playBallInfo.Speed * (1 + m_speedBoost);

            float judgmentCountBoost = m_playBallInfo.GetBallSpeed(m_judgmentCount);
            // Example: GetBallSpeed gives 500, bonus 1, boost 0.3 and no fever, so 500 × 1.3 =
            // 650.
            return judgmentCountBoost * (m_speedBonus + m_speedBoost) * (MonoSingletonNoCreate<FeverManager>.Instance.IsFeverMode ? CommonDefine.FEVER_MODE_BALL_SPEED : 1f);
        }
    }
    public bool IsAttachedObject { get { return m_attacherObject != null; } }
    public bool IsBoost { get { return m_isBoost; } }
    #endregion
}
