/*
 * A shop entry selling coins for gems, priced like the boost slot, with an optional effect object
 * that is hidden whenever it leaves the parent panel's visible area. On enable it reloads the
 * entry by id, refreshes the price, subscribes to gem changes and starts the visibility loop. On
 * disable it unsubscribes.
 */
using System;
using System.Collections;
using UnityEngine;

public class PanelShopCoinSlot : MonoBehaviour
{
    [SerializeField]
    private int shopCoinId;

    [SerializeField]
    private UILabel labelCount;

    [SerializeField]
    private UILabel labelPay;

    [SerializeField]
    private UILabel labelPayImpossible;

    [SerializeField]
    private GameObject objEffect;

    [SerializeField]
    private GameObject btnBuy;

    private ShopManager.Coin m_coin;

    /// <summary>
    /// Called with shopCoinId when the buy button is clicked. No gem check happens here.
    /// </summary>
    public Action<int> eventBuy;

    private void Awake()
    {
        UIEventListener.Get(btnBuy).onClick += OnClickFunction;
    }

    private void OnEnable()
    {
        m_coin = MonoSingletonNoCreate<ShopManager>.Instance.GetCoin(shopCoinId);
        labelCount.text = Localization.Format("Number", m_coin.count);
        UpdatePay();

        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem += OnChangeGem;

        StartCoroutine(UpdateEffect());
    }

    private void OnDisable()
    {
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem -= OnChangeGem;
    }

    private void UpdatePay()
    {
        // Affordable means the gem count is at least the price. The payable and unaffordable
        // labels are never shown together.
        if (MonoSingletonNoCreate<AccountManager>.Instance.Gem >= m_coin.payGem)
        {
            labelPay.text = m_coin.payGem.ToString();
            labelPay.gameObject.SetActive(true);
            labelPayImpossible.gameObject.SetActive(false);
        }
        else
        {
            labelPayImpossible.text = m_coin.payGem.ToString();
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
            Utility.SafeInvoke(eventBuy, shopCoinId);
        }
    }

    /// <summary>
    /// Checks once per frame and calls SetActive only when the effect's state differs from the
    /// panel's visibility test on the effect's world position.
    /// </summary>
    private IEnumerator UpdateEffect()
    {
        // Without an effect object or a parent UIPanel, the coroutine ends at once and the effect
        // is left as it is.
        if (objEffect == null)
            yield break;

        var panel = GetComponentInParent<UIPanel>();

        if (panel == null)
            yield break;

        while (true)
        {
            bool isVisible = panel.IsVisible(objEffect.transform.position);

            if (objEffect.activeSelf && !isVisible)
            {
                objEffect.SetActive(false);
            }
            else if (!objEffect.activeSelf && isVisible)
            {
                objEffect.SetActive(true);
            }

            yield return null;
        }
    }
}
