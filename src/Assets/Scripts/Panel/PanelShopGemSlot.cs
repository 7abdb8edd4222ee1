/*
 * A shop entry for a gem pack. It shows the gem count, a price string taken as is from the shop
 * data, and an optional bonus boost count, and passes its id to a buy listener on click. Unlike
 * the coin and boost slots, it does not watch the gem balance. Its effect object follows the same
 * per-frame visibility loop.
 */
using System;
using System.Collections;
using UnityEngine;

public class PanelShopGemSlot : MonoBehaviour
{
    [SerializeField]
    private int shopGemId;

    [SerializeField]
    private UILabel labelCount;

    [SerializeField]
    private UILabel labelBoostCount;

    [SerializeField]
    private UILabel labelPay;

    [SerializeField]
    private GameObject objEffect;

    [SerializeField]
    private GameObject btnBuy;

    public Action<int> eventBuy;

    private void Awake()
    {
        UIEventListener.Get(btnBuy).onClick += OnClickFunction;
    }

    private void OnEnable()
    {
        var gem = MonoSingletonNoCreate<ShopManager>.Instance.GetGem(shopGemId);
        labelCount.text = Localization.Format("Number", gem.count);
        labelPay.text = gem.pay;
        // The bonus boost label is optional, and slots without one skip this step.
        if (labelBoostCount != null)
        {
            labelBoostCount.text = Localization.Format("xNum", gem.bonusBoostCount);
        }

        StartCoroutine(UpdateEffect());
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnBuy)
        {
            Utility.SafeInvoke(eventBuy, shopGemId);
        }
    }

    private IEnumerator UpdateEffect()
    {
        if (objEffect == null)
            yield break;

        var panel = GetComponentInParent<UIPanel>();

        if (panel == null)
            yield break;

        while (true)
        {
            // The effect is shown while its position is inside the panel's visible area and hidden
            // otherwise.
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
