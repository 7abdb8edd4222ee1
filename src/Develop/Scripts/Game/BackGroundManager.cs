/*
 * Scrolls the stage transform and a set of parallax background layers every fixed step, and keeps
 * track of background child objects that register themselves while enabled. Play subscribes to the
 * fever-mode event and starts the two endless scroll coroutines. Stop unsubscribes and stops all
 * coroutines, including any Move ones. TryMakeEmptyRandomPosition samples random spots that do not
 * overlap the registered area objects. The beat and boss banners share one priority-ordered slot,
 * so only one of the three is visible at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     背景管理クラス.
/// </summary>
public class BackGroundManager : MonoSingletonNoCreate<BackGroundManager>
{
    /// <summary>
    /// 背景情報構造体.
    /// </summary>
    [System.Serializable]
    private struct BgInfo
    {
        /// <summary>
        /// Layer transform that is moved vertically and wrapped by one screen height so the layer
        /// can repeat endlessly.
        /// </summary>
        public Transform trBG;
        /// <summary>
        /// Multiplier on the stage scroll distance for this layer; for example, 0.5 moves the layer
        /// half as far as the stage, which gives the parallax effect.
        /// </summary>
        public float speedBonus;
    }

    /// <summary>
    /// アニメーション種類.
    /// </summary>
    private enum AnimType
    {
        /// <summary>
        /// The numeric order is the priority used by PlayAnim: MyBeat (3) overrides FriendBeat (2),
        /// which overrides Boss (1).
        /// </summary>
        None = 0,
        Boss,
        FriendBeat,
        MyBeat,
    }

    /// <summary>
    /// ステージ位置.
    /// </summary>
    [SerializeField]
    private Transform trStagePosition = null;

    /// <summary>
    /// 背景情報.
    /// </summary>
    [SerializeField]
    private BgInfo[] bgInfos = new BgInfo[1];

    /// <summary>
    /// 点滅アニメーションオブジェクト.
    /// </summary>
    [SerializeField]
    private Animator animBlink = null;

    /// <summary>
    /// 自分が抜かれた時のアニメーションオブジェクト.
    /// </summary>
    [SerializeField]
    private Animator animBeatMy = null;

    /// <summary>
    /// 友達を抜かした時のアニメーションオブジェクト.
    /// </summary>
    [SerializeField]
    private Animator animBeatFriend = null;

    /// <summary>
    /// ボス到達アニメーションオブジェクト.
    /// </summary>
    [SerializeField]
    private Animator animBoss = null;

    /// <summary>
    /// 抜かれる友だち名.
    /// </summary>
    [SerializeField]
    private TextMesh textBeatFriendName = null;

    /// <summary>
    /// 明滅アニメーション名.
    /// </summary>
    [SerializeField]
    private string animBlinkName = string.Empty;

    /// <summary>
    /// 自分が抜かれた時のアニメーション名.
    /// </summary>
    [SerializeField]
    private string animNameBeatMy = string.Empty;

    /// <summary>
    /// 友達を抜かした時のアニメーション名.
    /// </summary>
    [SerializeField]
    private string animNameBeatFriend = string.Empty;

    /// <summary>
    /// ボス到達時のアニメーション名.
    /// </summary>
    [SerializeField]
    private string animNameBoss = string.Empty;

    /// <summary>
    /// ボス到達数.
    /// </summary>
    [SerializeField]
    private TextMesh textBossNum = null;

    /// <summary>
    /// 抜かれた時の音声データ.
    /// </summary>
    [SerializeField]
    private AudioClip audioBeatMy = null;

    /// <summary>
    /// 友達を抜かした時の音声データ.
    /// </summary>
    [SerializeField]
    private AudioClip audioBeatFriend = null;

    /// <summary>
    /// 配置物リスト.
    /// </summary>
    private LinkedList<BackgroundChildObject> m_listChildObject = new LinkedList<BackgroundChildObject>();

    /// <summary>
    /// 配置物エリアリスト.
    /// </summary>
    private LinkedList<BackgroundChildObject> m_listAreaChildObject = new LinkedList<BackgroundChildObject>();

    /// <summary>
    /// 背景ID.
    /// </summary>
    private int m_backgroundId = 0;

    /// <summary>
    /// 現在のアニメーションタイプ.
    /// </summary>
    private AnimType m_currentAnimType = AnimType.None;

    /// <summary>
    /// 再生中のアニメーション.
    /// </summary>
    private ActiveAnimation m_activeAnimation = null;

    #region 公開プロパティ
    /// <summary>
    /// 背景IDを取得する.
    /// </summary>
    public int BackgroundID
    {
        get
        {
            return m_backgroundId;
        }
    }
    #endregion // 公開プロパティ

    /// <summary>
    /// 初期化.
    /// </summary>
    protected override void OnAwake()
    {
        // 抜かれ表示, ボス到達表示は消しておく
        animBeatMy.gameObject.SetActive(false);
        animBeatFriend.gameObject.SetActive(false);
        animBoss.gameObject.SetActive(false);
    }

    /// <summary>
    /// 再生開始.
    /// </summary>
    public void Play()
    {
        // フィーバータイムの影響を受けるのでイベントを登録
        MonoSingletonNoCreate<FeverManager>.Instance.eventChangeFeverMode += this.OnChangeFeverMode;
        // 再生前に停止する
        StopAllCoroutines();

        // スクロール更新を開始
        StartCoroutine(UpdateScroll());
        // StopAllCoroutines runs first so that calling Play twice does not start a second pair of
        // scroll loops and double the speed. It also cancels any Move coroutines still running.
        StartCoroutine(UpdateScrollBg());
    }

    /// <summary>
    /// 再生終了.
    /// </summary>
    public void Stop()
    {
        // イベント登録を解除
        MonoSingletonNoCreate<FeverManager>.Instance.eventChangeFeverMode -= this.OnChangeFeverMode;
        // スクロール更新を停止する
        StopAllCoroutines();
    }

    /// <summary>
    /// 子要素の再生開始.
    /// </summary>
    /// <param name="obj"></param>
    public void PlayChild(BackgroundChildObject obj)
    {
        // 親子関係にしておく
        obj.transform.parent = trStagePosition;

        // The Contains guard keeps each object in the list once, even if it is enabled more than
        // once.
        if (!m_listChildObject.Contains(obj))
        {
            // リスト加入しておく
            m_listChildObject.AddLast(obj);
        }


        // Only area objects join the list that TryMakeEmptyRandomPosition checks for overlap.
        if (obj.IsAreaObject && !m_listAreaChildObject.Contains(obj))
        {
            // 設置エリアの物であれば、エリアリストに加入しておく
            m_listAreaChildObject.AddLast(obj);
        }

    }

    /// <summary>
    /// 子要素の再生終了.
    /// </summary>
    /// <param name="obj"></param>
    public void StopChild(BackgroundChildObject obj)
    {
        // リストから不参加
        m_listChildObject.Remove(obj);
        // LinkedList.Remove returns false and does nothing when the object is absent, so non-area
        // or unregistered objects can pass through here.
        m_listAreaChildObject.Remove(obj);
    }

    /// <summary>
    /// ランダム位置取得要求.
    /// </summary>
    /// <param name="area">エリア</param>
    /// <param name="width">配置したい物の幅</param>
    /// <param name="height">配置したい物の高さ</param>
    /// <param name="ret">返却先.</param>
    /// <returns>取得できたらtrue.</returns>
    public bool TryMakeEmptyRandomPosition(Rect area, float width, float height, out Vector2 ret)
    {
        // ステージ位置補正
        area.min = new Vector2(area.min.x + width / 2, area.min.y + height / 2);
        // Shrinks the area by half the object size on each side so the whole rectangle stays
        // inside. For example, x from 0 to 10 with width 2 allows centers from 1 to 9.
        area.max = new Vector2(area.max.x - width / 2, area.max.y - height / 2);

        // Rect作成
        Rect rectTemplate = new Rect(0, 0, width, height);
        // Each attempt tries a fresh random center and gives up after
        // MAKE_RANDOM_POSITION_TRY_COUNT attempts.
        for (int n = 0; n < CommonDefine.MAKE_RANDOM_POSITION_TRY_COUNT; n++)
        {
            rectTemplate.center = new Vector2(Random.Range(area.xMin, area.xMax), Random.Range(area.yMin, area.yMax));
            var node = m_listAreaChildObject.GetEnumerator();

            // ループ用フラグ
            bool isLoop = false;
            // 衝突要素が見つかればループを抜けるので判定ループさせる
            while (node.MoveNext())
            {
                // The overlap test below uses closed intervals, so rectangles that only touch
                // count as a collision; for example, a child xMax of 3 and a candidate xMin of 3
                // collide.
                Rect rectChild = node.Current.BoundRect;

                // 判定部分につき、可読性で分割せずに縦並びにしておく
                if (rectChild.xMin <= rectTemplate.xMax && rectTemplate.xMin <= rectChild.xMax &&
                    rectChild.yMin <= rectTemplate.yMax && rectTemplate.yMin <= rectChild.yMax)
                {
                    // 衝突があるのでループさせる
                    isLoop = true;
                    // One collision is enough to reject this candidate, so the scan of the
                    // remaining children stops here.
                    break;
                }

            }

            // 衝突要素が見つからなかったら作成完了
            if (!isLoop)
            {
                // The first candidate that overlaps no area object is returned.
                ret = rectTemplate.center;
                return true;
            }
        }

        // Every attempt collided, so callers must check the return value rather than use this zero
        // vector.
        ret = Vector2.zero;
        return false;
    }

    /// <summary>
    /// 壁をフッ飛ばす.
    /// </summary>
    public void DestroyWall()
    {
    }

    /// <summary>
    /// 点滅.
    /// </summary>
    public void Blink()
    {
        // 重くなるので、背景点滅の演出を止める
        if (!CommonDefine.IS_SHOW_BACKGROUND_BLINK)
        {
            // A global switch turns the blink effect off entirely.
            return;
        }

        if (animBlink == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(animBlinkName))
        {
            return;
        }
        // The blink is not stored in m_activeAnimation, so it never takes part in the banner
        // priority check.
        ActiveAnimation.Play(animBlink, animBlinkName, AnimationOrTween.Direction.Forward);
    }

    /// <summary>
    /// ビートランク表示.
    /// </summary>
    /// <param name="gameUserInfo">ユーザ情報.</param>
    public void PlayBeatRank(GameUserInfo gameUserInfo)
    {
        // A null user shows nothing.
        if (gameUserInfo == null)
        {
            return;
        }

        if (gameUserInfo.isMe)
        {
            // 自分
            PlayAnim(AnimType.MyBeat);
        }
        else
        {
            // 友達
            textBeatFriendName.text = Localization.Format("Background_BeatFriendName", gameUserInfo.name);
            // The name text is written before PlayAnim, so it changes even when PlayAnim declines
            // because a higher-priority banner is showing.
            PlayAnim(AnimType.FriendBeat);
        }
    }

    /// <summary>
    /// ボス登場表示.
    /// </summary>
    /// <param name="num"></param>
    public void PlayBoss(int num)
    {
        // As with the friend name, the boss count is updated even if the boss banner loses the
        // priority check.
        textBossNum.text = num.ToString();
        PlayAnim(AnimType.Boss);
    }

    /// <summary>
    /// 背景の移動.
    /// </summary>
    /// <param name="delta">移動距離</param>
    /// <param name="time">完了までの時間</param>
    public void Move(float delta, float time)
    {
        // Each call adds another coroutine that runs alongside the scroll loops, so overlapping
        // calls add their movement together.
        StartCoroutine(UpdateMove(delta, time));
    }

    /// <summary>
    /// アニメの再生.
    /// </summary>
    /// <param name="animType">アニメーションタイプ</param>
    private void PlayAnim(AnimType animType)
    {
        // より優先順位の高いアニメーションが再生中なら何もしない
        if (m_activeAnimation != null)
        {
            // The object being active stands for "still playing", because DisableAfterForward
            // switches it off when the forward play ends.
            if (m_activeAnimation.gameObject.activeSelf)
            {
                // Only a strictly higher current type blocks the request, so an equal type
                // restarts. For example, with FriendBeat showing, a Boss request returns here,
                // while a MyBeat request plays and hides the friend banner.
                if (m_currentAnimType > animType)
                {
                    // 再生中の方が優先なので現在は再生しない
                    return;
                }
            }
        }

        AudioClip audio = null;

        Animator anim = null;
        string animName = string.Empty;
        switch (animType)
        {
            case AnimType.MyBeat:
                {// 自己
                    // Each case shows only its own banner and hides the other two, keeping the
                    // single visible slot.
                    anim = animBeatMy;
                    animName = animNameBeatMy;

                    // 表示オブジェクトを消しておく
                    animBeatMy.gameObject.SetActive(true);
                    animBeatFriend.gameObject.SetActive(false);
                    animBoss.gameObject.SetActive(false);

                    audio = audioBeatMy;
                }
                break;
            case AnimType.FriendBeat:
                {// 友人
                    anim = animBeatFriend;
                    animName = animNameBeatFriend;

                    // 表示オブジェクトを消しておく
                    animBeatMy.gameObject.SetActive(false);
                    animBeatFriend.gameObject.SetActive(true);
                    animBoss.gameObject.SetActive(false);

                    audio = audioBeatFriend;
                }
                break;
            // The boss banner has no audio clip, so only the animation plays.
            case AnimType.Boss:
                {// ボス
                    anim = animBoss;
                    animName = animNameBoss;

                    // 表示オブジェクトを消しておく
                    animBeatMy.gameObject.SetActive(false);
                    animBeatFriend.gameObject.SetActive(false);
                    animBoss.gameObject.SetActive(true);
                }
                break;
        }

        // With no animator or an empty name, the banner is only made active, and m_activeAnimation
        // keeps its previous value.
        if ((anim != null) && (!string.IsNullOrEmpty(animName)))
        {
            m_activeAnimation = ActiveAnimation.Play(anim, animName, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DisableAfterForward);
        }
        if (audio != null)
        {
            MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audio);
        }

        // The type is recorded even if no animation started, and later priority checks compare
        // against it.
        m_currentAnimType = animType;
    }

    /// <summary>
    /// フィーバーモードの変更.
    /// </summary>
    /// <param name="isFeverMode">フィーバーならtrue.</param>
    private void OnChangeFeverMode(bool isFeverMode)
    {
    }

    /// <summary>
    /// 背景の移動更新.
    /// </summary>
    /// <param name="delta">移動距離</param>
    /// <param name="time">完了までの時間</param>
    /// <returns></returns>
    private IEnumerator UpdateMove(float delta, float time)
    {
        // Timing follows the PhaseGame clock rather than Unity's time, so the move pauses or
        // speeds up with the game phase.
        float endTime = PhaseGame.Instance.CurrentTime + time;

        while (true)
        {
            // 終了時間を経過していたら終了.
            if (endTime <= PhaseGame.Instance.CurrentTime)
            {
                break;
            }

            // Each step moves a share of delta equal to dt/time; for example, delta 6, time 2 and
            // dt 0.02 give 0.06 per step over about 100 steps. With time 0 the check above exits
            // before this division.
            float moveDelta = delta * (PhaseGame.Instance.FixedUpdateDeltaTime / time);

            // ステージをスクロールさせる
            Vector3 pos = trStagePosition.position;
            // A positive delta moves the stage up, the opposite of the constant downward scroll in
            // UpdateScroll.
            pos.y += moveDelta;
            trStagePosition.position = pos;

            // 背景をスクロールさせる

            foreach (BgInfo bg in bgInfos)
            {
                // 背景情報を用いてスクロールさせる
                float bgDelta = moveDelta * bg.speedBonus;
                // foreach yields copies of the struct, but trBG is a reference, so setting its
                // position still moves the real layer.
                Vector3 scrollPos = bg.trBG.position;
                scrollPos.y += bgDelta;
                // Wrapping above 0 mirrors the wrap below -SCREEN_HEIGHT in UpdateScrollBg,
                // keeping layers within one screen height. For example, -0.5 + 1 becomes 0.5 -
                // SCREEN_HEIGHT.
                if (scrollPos.y > 0)
                {
                    scrollPos.y -= CommonDefine.SCREEN_HEIGHT;
                }
                bg.trBG.position = scrollPos;
            }

            // The loop waits for the fixed step to match the FixedUpdateDeltaTime used in the
            // distance.
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// ステージ位置の更新.
    /// </summary>
    private IEnumerator UpdateScroll()
    {
        // ステージ位置をリセット
        trStagePosition.position = Vector3.zero;

        while (true)
        {
            // 毎フレームステージ位置を更新
            Vector3 stagePosition = trStagePosition.position;
            // The stage moves down WallMoveSpeed units per second; for example, a speed of 5 with
            // dt 0.02 gives -0.1 per step.
            float moveDelta = -PhaseGame.Instance.WallMoveSpeed * PhaseGame.Instance.FixedUpdateDeltaTime;
            stagePosition.y += moveDelta;
            trStagePosition.position = stagePosition;

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// スクロール更新.
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdateScrollBg()
    {
        // 配列サイズを取得しておく
        int length = bgInfos.Length;

        while (true)
        {
            for (int i = 0; i < length; i++)
            {

                // 背景情報を用いてスクロールさせる
                float moveDelta = -(PhaseGame.Instance.WallMoveSpeed * bgInfos[i].speedBonus * PhaseGame.Instance.FixedUpdateDeltaTime);
                Vector3 scrollPos = bgInfos[i].trBG.position;
                scrollPos.y += moveDelta;
                // Once a layer has scrolled a full screen height down, it is lifted back by that
                // height so the image repeats.
                if (scrollPos.y < -CommonDefine.SCREEN_HEIGHT)
                {
                    scrollPos.y += CommonDefine.SCREEN_HEIGHT;
                }
                // The array element is indexed directly, and the write goes to the shared
                // transform.
                bgInfos[i].trBG.position = scrollPos;
            }

            yield return new WaitForFixedUpdate();
        }
    }


}
