/*
 * Runs a popup panel's show and hide cycle. In activates the object and plays the in animation
 * (BackIn plays the out animation in reverse). Out plays the out animation (BackOut plays the in
 * animation in reverse), then deactivates the object once the animation stops; OutNow deactivates
 * it at once. The first In runs Init, which can reparent the panel under a UIRoot on the same
 * layer and records each child UIPanel's starting depth; RebuildDepth later offsets those depths.
 * Coroutines poll m_currentAnimation to know when an animation ends. Subclasses react through the
 * virtual On* methods and other code through eventIn, eventOut and eventStopPanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopupPanel : MonoBehaviourObject
{
    [SerializeField]
    private Animation animationObject;
    [SerializeField]
    private Animator animatorObject;
    [SerializeField]
    private string inAnimationName = string.Empty;
    [SerializeField]
    private string outAnimationName = string.Empty;
    [SerializeField]
    private bool isAutomaticallyOut = false;
    [SerializeField]
    private bool isTouchDefenceWhileIn = true;
    [SerializeField]
    private bool isTouchDefenceWhileOut = true;
    [SerializeField]
    private bool isLostFocusHide = false;
    /// <summary>
    /// Local position Hide moves the panel to while it has lost focus.
    /// </summary>
    [SerializeField]
    private Vector3 hidePosition = new Vector3(-100000,0,0);

    public System.Action eventIn;
    public System.Action eventOut;
    public System.Action eventStopPanel;


    /// <summary>
    /// Starting depth of each child panel, captured once in Init; BuildDepth always computes from
    /// these values, not from the current depths.
    /// </summary>
    private Dictionary<UIPanel, int> m_dicDepth = new Dictionary<UIPanel, int>();
    /// <summary>
    /// Coroutines are started and stopped by these method-name strings, because StopCoroutine with
    /// a string only stops coroutines started by the same string.
    /// </summary>
    private const string waitAnimationAndOutCoroutine = "WaitAnimationAndOut";
    private const string waitAnimationAndStopCoroutine = "WaitAnimationAndStop";
    private const string buttonAnimStopAndPlayCoroutine = "ButtonAnimStopAndPlay";
    private bool m_isInit = false;
    /// <summary>
    /// Counts In calls, so OnIn can be told whether this is the first one.
    /// </summary>
    private int m_inCount = 0;
    protected bool m_isIn = false;
    private bool m_isFirstOut = false;
    private bool m_isOut = false;
    private bool m_isFocus = false;
    private bool m_isHide = false;
    private Vector3 m_lastHidePosition = Vector3.zero;
    private ActiveAnimation m_currentAnimation = null;
    private UIButton[] m_buttons;
    private UIButtonOffset[] m_btnOffsets;
    private UIButtonScale[] m_btnScales;
    private UIButtonRotation[] m_btnRotations;

    /// <summary>
    /// Stops pending waits and re-enables any buttons ButtonAnimStopAndPlay disabled, so buttons
    /// don't stay disabled if the object is turned off mid-animation.
    /// </summary>
    void OnDisable()
    {
        StopCoroutine(waitAnimationAndOutCoroutine);
        StopCoroutine(waitAnimationAndStopCoroutine);
        StopCoroutine(buttonAnimStopAndPlayCoroutine);
        EnableBtns();
    }

    void OnDestroy()
    {
        m_dicDepth.Clear();
    }

    void OnApplicationPause(bool isPause)
    {
        OnOnApplicationPause(isPause);
        // On resume the panel is invalidated so its geometry is rebuilt.
        if (false == isPause) InvalidatePanel();
    }

    [ContextMenu("In")]
    public void In()
    {
        In(0, false);
    }

    public void In(int depth)
    {
        In(depth, false);
    }

    public void BackIn(int depth)
    {
        In(depth, true);
    }


    private void In(int depth, bool isBackIn)
    {
        if ( false == m_isInit )
        {
            Init();
        }

        // Must run before the animation starts: it cancels a pending WaitAnimationAndStop from an
        // earlier Out, which would otherwise deactivate the panel just shown, and it activates the
        // object so the animation and coroutines can run.
        StartPanel();
        
        if (isBackIn) PlayAnimationReverse(outAnimationName);
        else          PlayAnimation(inAnimationName);
        
        // m_inCount is incremented only after this call, so the flag is true only on the first In.
        OnIn(0 == m_inCount);
        m_isIn = true;
        m_isOut = false;
        m_isFocus = true;
        // A depth of 0 leaves all panel depths unchanged.
        RebuildDepth(depth);
        
        m_inCount++;
        Utility.SafeInvoke(eventIn);

        if ( isAutomaticallyOut )
        {
            StartCoroutine(waitAnimationAndOutCoroutine);
        }

        // When this flag is false, the panel's own active buttons are disabled until the in
        // animation stops playing.
        if ( false == isTouchDefenceWhileIn )
        {
            StartCoroutine(buttonAnimStopAndPlayCoroutine);
        }
    }

    public void Out()
    {
        Out(false, false, false);
    }

    public void Out(bool isFirstOut)
    {
        Out(isFirstOut, false, false);
    }

    public void BackOut()
    {
        Out(false, true, false);
    }

    public void BackOut(bool isFirstOut)
    {
        Out(isFirstOut, true, false);
    }

    public void OutNow()
    {
        Out(false, false, true);
    }

    private void Out(bool isFirstOut, bool isBackOut, bool isOutNow)
    {
        // These flags are updated even on an inactive panel; the rest is skipped because
        // coroutines can't run on an inactive object.
        m_isIn = false;
        m_isOut = true;

        if (false == _activeSelf) 
            return;

        m_isFirstOut = isFirstOut;
        // Cancels a pending automatic Out so Out isn't called a second time.
        StopCoroutine(waitAnimationAndOutCoroutine);

        OnOut();

        // OutNow plays no animation and doesn't raise eventOut; only StopPanel's eventStopPanel
        // fires.
        if (isOutNow)
        {
            StopPanel();
            return;
        }

        if (isBackOut) PlayAnimationReverse(inAnimationName);
        else           PlayAnimation(outAnimationName);
        
        Utility.SafeInvoke(eventOut);
        
        // If no animation was started, m_currentAnimation is null and the first check inside the
        // coroutine calls StopPanel right away.
        StartCoroutine(waitAnimationAndStopCoroutine);
    }

    public void Focus()
    {
        RestoreHide();
        OnFocus();
        m_isFocus = true;
    }

    public void LostFocus()
    {
        if ( isLostFocusHide )
        {
            Hide();
        }
        OnLostFocus();
        m_isFocus = false;
    }
    private void Init()
    {
        UIRoot root = this.GetComponentInParent<UIRoot>();

        // Without a UIRoot parent, the panel is moved under the first UIRoot on its own layer; if
        // none matches, it stays where it is.
        if (null == root && UIRoot.list.Count > 0)
        {
            foreach (var item in UIRoot.list)
            {
                if (item.gameObject.layer == gameObject.layer)
                {
                    Utility.SetParentSaveChildLocalTranform(item.transform, _transform);
                    break;
                }
            }
        }
        
        m_isIn       = true;
        m_isInit     = true;
        
        // Includes inactive panels, so panels shown later also get their depth rebuilt.
        var allPanels = _transform.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0, count = allPanels.Length; i < count; ++i)
        {
            if (false == m_dicDepth.ContainsKey(allPanels[i]))
            {
                m_dicDepth.Add(allPanels[i], allPanels[i].depth);
            }
        }
        
        var allButtonsColor = _transform.GetComponentsInChildren<UIButtonColor>(true);
        for (int i = 0, count = allButtonsColor.Length; i < count; ++i)
        {
            allButtonsColor[i].CacheDefaultColor();
        }
    }
    public void RebuildDepth(int depth)
    {
        if (0 == depth) return;
        BuildDepth(transform, depth);
    }
    private void BuildDepth(Transform trans, int depth)
    {
        Dictionary<UIPanel, int>.Enumerator enumerator = m_dicDepth.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // The starting depth is reduced modulo OneLevelDepth and added to the requested base;
            // with OneLevelDepth 100 and base 300, starting depths 5 and 105 both become 305.
            enumerator.Current.Key.depth = (enumerator.Current.Value % UIPopupPanelManager.OneLevelDepth) + depth;
        }
    }

    private void StartPanel()
    {
        StopCoroutine(waitAnimationAndStopCoroutine);

        SetActive(true);
        // A panel hidden by LostFocus is moved back to its saved position when shown again.
        if (m_isHide) RestoreHide();
    }

    private void StopPanel()
    {
        m_isOut = false;
        m_isFirstOut = false;
        OnStopPanel();
        SetActive(false);
        Utility.SafeInvoke(eventStopPanel);
    }

    private void PlayAnimation(string animationName)
    {
        // With no Animation or Animator component, or an empty name, m_currentAnimation becomes
        // null and any waiting coroutine treats the animation as already finished.
        if ((animationObject != null || animatorObject != null) && string.IsNullOrEmpty(animationName) == false)
        {
            // The previous animation is reset before it is replaced, so it doesn't keep running
            // alongside the new one.
            if (m_currentAnimation != null) m_currentAnimation.Reset();
        
            if (animationObject != null)
            {
                m_currentAnimation = ActiveAnimation.Play(animationObject, animationName, AnimationOrTween.Direction.Forward);
            }
            else
            {
                m_currentAnimation = ActiveAnimation.Play(animatorObject, animationName, AnimationOrTween.Direction.Forward);
            }
            
            // ActiveAnimation sends OnAniFinish to this object when the clip ends.
            m_currentAnimation.eventReceiver  = gameObject;
            m_currentAnimation.callWhenFinished = "OnAniFinish";
        }
        else
        {
            m_currentAnimation = null;
        }
    }

    private void PlayAnimationReverse(string animationName)
    {
        if ((animationObject != null || animatorObject != null) && string.IsNullOrEmpty(animationName) == false)
        {
            if (m_currentAnimation != null) m_currentAnimation.Reset();
        
            if (animationObject != null)
            {
                m_currentAnimation = ActiveAnimation.Play(animationObject, animationName, AnimationOrTween.Direction.Reverse);
            }
            else
            {
                m_currentAnimation = ActiveAnimation.Play(animatorObject, animationName, AnimationOrTween.Direction.Reverse);
            }
            
            m_currentAnimation.eventReceiver  = gameObject;
            m_currentAnimation.callWhenFinished = "OnAniFinish";
        }
        else
        {
            m_currentAnimation = null;
        }
    }

    public void Hide()
    {
        // The position is saved only on the first Hide, so a second Hide doesn't overwrite it with
        // hidePosition.
        if ( false == m_isHide )
        {
            m_lastHidePosition = _localPosition;
            _localPosition = hidePosition;
            m_isHide = true;
        }
    }

    public void RestoreHide()
    {
        if (m_isHide)
        {
            _localPosition = m_lastHidePosition;
            m_isHide = false;
        }
    }

    private void EnableBtns()
    {
        if (null != m_buttons)
        {
            foreach (UIButton item in m_buttons)
                item.enabled = true;
        }

        if (null != m_btnOffsets)
        {
            foreach (UIButtonOffset item in m_btnOffsets)
                item.enabled = true;
        }

        if (null != m_btnScales)
        {
            foreach (UIButtonScale item in m_btnScales)
                item.enabled = true;
        }
        if (null != m_btnRotations)
        {
            foreach (UIButtonRotation item in m_btnRotations)
                item.enabled = true;
        }

        // Clearing the arrays makes later calls, such as from OnDisable, do nothing until
        // DisableBtns runs again.
        m_buttons = null;
        m_btnOffsets = null;
        m_btnScales = null;
        m_btnRotations = null;
    }

    private void DisableBtns()
    {
        // Only active buttons are collected, so buttons that were already inactive are left alone.
        m_buttons = GetComponentsInChildren<UIButton>(false);
        m_btnOffsets = GetComponentsInChildren<UIButtonOffset>(false);
        m_btnScales = GetComponentsInChildren<UIButtonScale>(false);
        m_btnRotations = GetComponentsInChildren<UIButtonRotation>(false);

        foreach ( UIButton item in m_buttons )
            item.enabled = false;

        foreach (UIButtonOffset item in m_btnOffsets)
            item.enabled = false;

        foreach (UIButtonScale item in m_btnScales)
            item.enabled = false;

        foreach (UIButtonRotation item in m_btnRotations)
            item.enabled = false;
    }

    private void InvalidatePanel()
    {
        UIPanel panel = this.GetComponent<UIPanel>();
        if ( null != panel ) panel.Invalidate(true);
    }

    void OnAniFinish()
    {
        if ( null != animationObject )
        {
            animationObject.Stop();
        }

        if ( null != animatorObject )        
        {
            animatorObject.Stop();
        }

        InvalidatePanel();
        m_currentAnimation = null;
        // OnAniEnd gets true when the panel is not going out, meaning an in animation finished.
        OnAniEnd(false == m_isOut);
    }

    IEnumerator WaitAnimationAndStop()
    {
        while (true)
        {
            // Stops once no animation is set or the current one has stopped; until then it checks
            // again each frame.
            if ((null == m_currentAnimation) ||
                (null != m_currentAnimation && false == m_currentAnimation.isPlaying))
            {
                StopPanel();
                break;
            }
            yield return 0f;
        }
    }

    IEnumerator WaitAnimationAndOut()
    {
        while (true)
        {
            if ((null == m_currentAnimation) ||
                (null != m_currentAnimation && false == m_currentAnimation.isPlaying))
            {
                // The automatic exit uses a normal Out with its out animation.
                Out();
                break;
            }
            yield return 0f;
        }
    }

    IEnumerator ButtonAnimStopAndPlay()
    {
        DisableBtns();

        while (true)
        {
            // Buttons stay disabled until neither the in nor the out animation is playing.
            if (false == IsInOrOutAnimationPlaying)
            {
                break;
            }
            yield return null;
        }

        EnableBtns();
    }

    protected virtual void OnIn(bool isFirstCall) { }
    protected virtual void OnOut() { }
    protected virtual void OnFocus() { }
    protected virtual void OnLostFocus() { }
    protected virtual void OnStopPanel() { }
    protected virtual void OnAniEnd(bool isInAni){}
    protected virtual void OnOnApplicationPause(bool isPause) { }
  
    

    public bool IsIn
    {
        // True only while the object is active and the last call was In, not Out.
        get { return _activeSelf && m_isIn; }
    }

    public bool IsFirstOut
    {
        get { return m_isFirstOut; }
    }

    public bool IsInOrOutAnimationPlaying
    {
        get { return null != m_currentAnimation && m_currentAnimation.isPlaying; }
    }

    public bool IsStopAnimation
    {
        // True for an active panel that is not animating and has no Out pending.
        get { return _activeSelf && false == IsInOrOutAnimationPlaying && false == m_isOut; }
    }

    public bool IsFocus
    {
        get { return m_isFocus; }
    }

    public bool IsTouchDefenceWhileIn
    {
        get { return isTouchDefenceWhileIn; }
    }

    public bool IsTouchDefenceWhileOut
    {
        get { return isTouchDefenceWhileOut; }
    }
}
