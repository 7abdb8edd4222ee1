/*
 * A shop entry selling boosts for gems. It shows the pack size and the gem price in an affordable
 * or unaffordable label, and reports clicks on the buy button to a listener with its shop id. The
 * entry is looked up by id each time the slot is enabled, and while enabled the price label
 * follows gem changes.
 */
using System;
using UnityEngine;

public class PanelShopBoostSlot : MonoBehaviour
{
    [SerializeField]
    private int shopBoostId;

    [SerializeField]
    private UILabel labelCount;

    [SerializeField]
    private UILabel labelPay;

    [SerializeField]
    private UILabel labelPayImpossible;

    [SerializeField]
    private GameObject btnBuy;

    private ShopManager.Boost m_boost;

    /// <summary>
    /// Receives shopBoostId when the buy button is clicked. The slot itself does not check whether
    /// the player can pay.
    /// </summary>
    public Action<int> eventBuy;

    private void Awake()
    {
        UIEventListener.Get(btnBuy).onClick += OnClickFunction;
    }

    private void OnEnable()
    {
        m_boost = MonoSingletonNoCreate<ShopManager>.Instance.GetBoost(shopBoostId);
        labelCount.text = Localization.Format("xNum", m_boost.count);
        UpdatePay();

        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem += OnChangeGem;
    }

    private void OnDisable()
    {
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem -= OnChangeGem;
    }

    private void UpdatePay()
    {
        // Only one of the two price labels is visible at a time. Having exactly as many gems as
        // the price counts as affordable.
        if (MonoSingletonNoCreate<AccountManager>.Instance.Gem >= m_boost.payGem)
        {
            labelPay.text = m_boost.payGem.ToString();
            labelPay.gameObject.SetActive(true);
            labelPayImpossible.gameObject.SetActive(false);
        }
        else
        {
            labelPayImpossible.text = m_boost.payGem.ToString();
            labelPay.gameObject.SetActive(false);
            labelPayImpossible.gameObject.SetActive(true);
        }
    }

    private void OnChangeGem(bool isFromSet)
    {
        UpdatePay();
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnBuy)
        {
            Utility.SafeInvoke(eventBuy, shopBoostId);
        }
    }
}
