/*
 * Shop popup with three tabs (coin, gem and boost), each a child object shown one at a time by
 * ChangeCategory; SetData selects the starting tab. OnIn finds every slot component under the
 * panel, including inactive ones, and hooks their buy events, and OnOut unhooks the same set. Coin
 * and boost purchases cost gems, so when the balance is short the panel switches to the gem tab
 * instead of buying.
 */
using UnityEngine;

public class PanelShop : UIPopupPanel
{
	public enum Category
	{
		Coin,
		Gem,
		Boost,
	}

	[SerializeField]
	private string animChangeTapName = string.Empty;
	[SerializeField]
	private Animator animChangeTap;
	
	[SerializeField]
	private GameObject objGemShop;
	[SerializeField]
	private GameObject objCoinShop;
	[SerializeField]
	private GameObject objBoostShop;

	/// <summary>
	/// Each tab may have several buttons, and any of them selects that tab.
	/// </summary>
	[SerializeField]
	private GameObject[] btnCoinTab;
	[SerializeField]
	private GameObject[] btnGemTab;
	[SerializeField]
	private GameObject[] btnBoostTab;

	[SerializeField]
	private GameObject btnClose;
	
	void Awake()
	{
		foreach (var go in btnCoinTab)
			UIEventListener.Get(go).onClick = OnClickFunction;
		foreach (var go in btnGemTab)
			UIEventListener.Get(go).onClick = OnClickFunction;
		foreach (var go in btnBoostTab)
			UIEventListener.Get(go).onClick = OnClickFunction;

		UIEventListener.Get(btnClose).onClick = OnClickFunction;
	}
	
	protected override void OnIn(bool isFirstCall)
	{
		// Passing true includes inactive children, so slots under the hidden tabs are hooked too.
		var gemSlots = GetComponentsInChildren<PanelShopGemSlot>(true);
		foreach (var gemSlot in gemSlots)
			gemSlot.eventBuy += OnBuyGem;
		
		var coinSlots = GetComponentsInChildren<PanelShopCoinSlot>(true);
		foreach (var coinSlot in coinSlots)
			coinSlot.eventBuy += OnBuyCoin;

		var boostSlots = GetComponentsInChildren<PanelShopBoostSlot>(true);
		foreach (var boostSlot in boostSlots)
			boostSlot.eventBuy += OnBuyBoost;
	}
	
	protected override void OnOut()
	{
		var gemSlots = GetComponentsInChildren<PanelShopGemSlot>(true);
		foreach (var gemSlot in gemSlots)
			gemSlot.eventBuy -= OnBuyGem;
		
		var coinSlots = GetComponentsInChildren<PanelShopCoinSlot>(true);
		foreach (var coinSlot in coinSlots)
			coinSlot.eventBuy -= OnBuyCoin;
		
		var boostSlots = GetComponentsInChildren<PanelShopBoostSlot>(true);
		foreach (var boostSlot in boostSlots)
			boostSlot.eventBuy -= OnBuyBoost;
	}

	private void ChangeCategory(Category c)
	{
		// The tab animation plays only when the inherited _activeSelf flag is set. A tab chosen
		// through SetData while that flag is false switches without animating.
		if (_activeSelf)
			PlayCategoryAnim();
		
		switch (c)
		{
			case Category.Coin:
				objCoinShop.SetActive(true);
				objGemShop.SetActive(false);
				objBoostShop.SetActive(false);
				break;
			case Category.Boost:
				objCoinShop.SetActive(false);
				objGemShop.SetActive(false);
				objBoostShop.SetActive(true);
				break;
			case Category.Gem:
				objCoinShop.SetActive(false);
				objGemShop.SetActive(true);
				objBoostShop.SetActive(false);
				break;
		}
	}

	private void PlayCategoryAnim()
	{
		ActiveAnimation.Play(animChangeTap, animChangeTapName, AnimationOrTween.Direction.Forward);
	}

	public void SetData(Category c)
	{
		ChangeCategory(c);
	}

	/// <summary>
	/// Gem purchases go straight to ShopManager with no balance check here.
	/// </summary>
	private void OnBuyGem(int gemId)
	{
		ShopManager.Instance.PurchaseGem(gemId);
	}
	
	private void OnBuyCoin(int coinId)
	{
		// An unknown id returns null and the tap is ignored. Example: with 30 gems and a payGem of
		// 50, the gem tab opens and nothing is bought; with 50 gems the purchase goes ahead.
		var info = ShopManager.Instance.GetCoin(coinId);
		if (info == null)
			return;
		
		if (AccountManager.Instance.Gem < info.payGem)
			ChangeCategory(Category.Gem);
		else
			ShopManager.Instance.PurchaseCoin(coinId);
	}
	
	private void OnBuyBoost(int boostId)
	{
		var info = ShopManager.Instance.GetBoost(boostId);
		if (info == null)
			return;
		
		if (AccountManager.Instance.Gem < info.payGem)
			ChangeCategory(Category.Gem);
		else
			ShopManager.Instance.PurchaseBoost(boostId);
	}

	private void OnClickFunction(GameObject go)
	{
		// All three arrays are checked without stopping at a match, so a button listed in more
		// than one array ends on the last matching tab, with boost checked last.
		foreach (var o in btnGemTab)
		{
			if (o == go)
				ChangeCategory(Category.Gem);
		}
		foreach (var o in btnCoinTab)
		{
			if (o == go)
				ChangeCategory(Category.Coin);
		}
		foreach (var o in btnBoostTab)
		{
			if (o == go)
				ChangeCategory(Category.Boost);
		}
		if (go == btnClose)
			Out();
	}
}
