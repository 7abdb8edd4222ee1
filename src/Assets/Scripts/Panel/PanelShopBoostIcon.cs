/*
 * Displays the account's boost count and plays a "get" animation when it rises. Enabling refreshes
 * without animating, plays the default animation and subscribes to boost changes; disabling
 * unsubscribes, so only an enabled icon reacts.
 */
using UnityEngine;

public class PanelShopBoostIcon : MonoBehaviour
{
    [SerializeField]
    private Animator animObject;

    [SerializeField]
    private UILabel labelBoost;

    [SerializeField]
    private string animDefaultName = string.Empty;
    [SerializeField]
    private string animGetName = string.Empty;

    /// <summary>
    /// Count from the previous refresh. A larger new count, for example 3 after 2, triggers the get
    /// animation.
    /// </summary>
    private int m_lastBoost;

    private void OnEnable()
    {
        UpdateInfo(false);

        PlayAnimation(animDefaultName);
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeBoost += OnChangeBoost;
    }

    private void OnDisable()
    {
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeBoost -= OnChangeBoost;
    }

    private void PlayGet()
    {
        PlayAnimation(animGetName);
    }

    private void PlayAnimation(string name)
    {
        ActiveAnimation.Play(animObject, name, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
    }

    private void UpdateInfo(bool isChange)
    {
        int boost = MonoSingletonNoCreate<AccountManager>.Instance.Boost;

        labelBoost.text = boost.ToString();

        if (isChange && boost > m_lastBoost)
        {
            PlayGet();
        }
        m_lastBoost = boost;
    }

    private void OnChangeBoost(bool isFromSet)
    {
        // A change reported as coming from a set refreshes the label without animating.
        UpdateInfo(!isFromSet);
    }
}
