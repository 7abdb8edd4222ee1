/*
 * Plays one tutorial sequence: an in animation, text pages shown one at a time with each next
 * click, and an out animation whose end raises eventEnd. Play resets to the first page, and a
 * click on the last page plays the out animation.
 */
using System;
using UnityEngine;

public class PanelTutorialText : MonoBehaviourObject
{
    [SerializeField]
    private Animator anim;

    [SerializeField]
    private GameObject[] objTexts;

    [SerializeField]
    private Animator[] animTexts;

    [SerializeField]
    private string[] animTextNames;

    [SerializeField]
    private string animInName = string.Empty;

    [SerializeField]
    private string animOutName = string.Empty;

    [SerializeField]
    private GameObject btnNext;

    public Action eventEnd;

    private int idx;

    private void Awake()
    {
        UIEventListener.Get(btnNext).onClick = OnClickFunction;
    }

    public void Play()
    {
        SetActive(true);
        idx = -1;
        TryPlayNext();
        anim.Stop();
        var ani = ActiveAnimation.Play(anim, animInName, AnimationOrTween.Direction.Forward);
        // Clearing the callback means that finishing the in animation does not call OnAniFinish.
        ani.eventReceiver = null;
        ani.callWhenFinished = null;
    }

    public void Stop()
    {
        SetActive(false);
    }

    private bool TryPlayNext()
    {
        int num = objTexts.Length;

        // With 3 pages, idx 2 is the last one, so the method returns false and Next plays the out
        // animation.
        if (idx + 1 >= num)
        {
            return false;
        }

        ++idx;

        // objTexts, animTexts and animTextNames are indexed together and must be the same length.
        for (int i = 0; i < num; ++i)
        {
            if (i == idx)
            {
                objTexts[i].SetActive(true);
                animTexts[i].Stop();
                ActiveAnimation.Play(animTexts[i], animTextNames[i], AnimationOrTween.Direction.Forward);
            }
            else
            {
                objTexts[i].SetActive(false);
            }
        }
        return true;
    }

    private void Next()
    {
        if (!TryPlayNext())
        {
            var ani = ActiveAnimation.Play(anim, animOutName, AnimationOrTween.Direction.Forward);
            ani.eventReceiver = _gameObject;
            // NGUI calls this method by name on _gameObject when the out animation finishes.
            ani.callWhenFinished = "OnAniFinish";
        }
    }

    private void OnClickFunction(GameObject go)
    {
        if (btnNext == go)
        {
            Next();
        }
    }

    private void OnAniFinish()
    {
        Utility.SafeInvoke(eventEnd);
    }
}
