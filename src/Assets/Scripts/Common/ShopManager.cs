/*
 * Runs the in-game shop: it loads gem, coin and boost offers from CSV text assets, registers the
 * gem and ball products with Unity IAP, and handles both gem-priced purchases and real-money store
 * purchases. Coins and boosts are paid for locally by spending gems through AccountManager. A
 * store purchase goes through PurchaseStore, then Unity IAP calls ProcessPurchase, which sends the
 * purchase token to the game server and leaves the transaction pending until OnValidateReceipt
 * hands the server's answer to PurchaseComplete, which confirms the transaction, grants the item
 * and raises eventPurchaseComplete. m_purchaseProductId and m_isPurchasePending carry one purchase
 * at a time across these callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using MiniJSON;

public class ShopManager : MonoSingletonNoCreate<ShopManager>, IStoreListener
{
	#region 클래스 정의
	/// <summary>
	/// A real-money gem pack; pay is the display price, set from the CSV and later replaced by the
	/// store's localized price once IAP initializes.
	/// </summary>
	public class Gem
	{
		public int id;
		public int count;
		public int bonusBoostCount;
		public string pay = "$99.99";
		public string iapId = string.Empty;
	}

	public class Coin
	{
		public int id;
		public int count;
		public int payGem;
	}

	public class Boost
	{
		public int id;
		public int count;
		public int payGem;
	}
	#endregion

	/// <summary>
	/// Raised once per finished store purchase, with true only when the product was granted as a
	/// gem pack or a ball.
	/// </summary>
	public System.Action<bool> eventPurchaseComplete;

	private IStoreController m_storeController;
	private IExtensionProvider m_storeExtension;

	private List<Gem> m_vGem = new List<Gem>();
	private Dictionary<int, Gem> m_dictGem = new Dictionary<int, Gem>();

	private List<Coin> m_vCoin = new List<Coin>();
	private Dictionary<int, Coin> m_dictCoin = new Dictionary<int, Coin>();

	private List<Boost> m_vBoost = new List<Boost>();
	private Dictionary<int, Boost> m_dictBoost = new Dictionary<int, Boost>();

	private bool m_isLastCoinActive = false;
	private bool m_isLastGemActive = false;

	/// <summary>
	/// Store id of the purchase in progress; it is non-empty from PurchaseStore or ProcessPurchase
	/// until PurchaseComplete clears it, which is what IsPurchasing reports.
	/// </summary>
	private string m_purchaseProductId = string.Empty;
	/// <summary>
	/// Set only in ProcessPurchase; PurchaseComplete confirms the pending store transaction only
	/// when it is set.
	/// </summary>
	private bool m_isPurchasePending = false;

	#region 비지니스 로직
	/// <summary>
	/// Load must run before InitStore because the store registers its products from the loaded gem
	/// list.
	/// </summary>
	public void Init()
	{
		Load();
		InitStore();
	}

	private void Load()
	{
		LoadGem();
		LoadCoin();
		LoadBoost();
	}

	// "Gem" 리소스를 파싱해서 형식에 맞게 Gem 리소스를 생성합니다.
	private void LoadGem()
	{
		m_vGem.Clear();
		m_dictGem.Clear();

		// Splitting on both commas and newlines flattens the table into one array, so parsing
		// depends on exactly five columns per row; index 5 skips the header row. With a header,
		// two rows and a trailing newline the array has 16 items: rows start at 5 and 10, and i =
		// 15 stops the loop because 19 is not below 16.
		TextAsset _csv = Resources.Load<TextAsset>("Gem");
		string _data = _csv.text.Replace("\r", string.Empty);
		string[] _splitItems = _data.Split(new char[] { ',', '\n' });
		int _length = _splitItems.Length;
		for (int i = 5; i + 4 < _length; i += 5)
		{
			Gem gem = new Gem
			{
				id = Convert.ToInt32(_splitItems[i]),
				count = Convert.ToInt32(_splitItems[i + 1]),
				pay = _splitItems[i + 2],
				iapId = _splitItems[i + 3],
				bonusBoostCount = Convert.ToInt32(_splitItems[i + 4])
			};

			// 달러 표시 없으면 임시로 달러 표시한다
			if (!gem.pay.Contains("$"))
				gem.pay = "$" + gem.pay;

			m_vGem.Add(gem);
			// Dictionary.Add throws ArgumentException on a duplicate id, and Convert.ToInt32
			// throws FormatException on a non-numeric field.
			m_dictGem.Add(gem.id, gem);
		}
	}

	// 코인 상점 리소스에서
	private void LoadCoin()
	{	
		m_vCoin.Clear();
		m_dictCoin.Clear();

		// Same flattened layout with three columns, so the first data row starts at index 3.
		TextAsset _csv = Resources.Load<TextAsset>("Coin");
		string _data = _csv.text.Replace("\r", string.Empty);
		string[] _splitItems = _data.Split(new char[] { ',', '\n' });
		int _length = _splitItems.Length;
		for (int i = 3; i + 2 < _length; i += 3)
		{
			Coin coin = new Coin
			{
				id = Convert.ToInt32(_splitItems[i]),
				count = Convert.ToInt32(_splitItems[i + 1]),
				payGem = Convert.ToInt32(_splitItems[i + 2])
			};
			
			m_vCoin.Add(coin);
			m_dictCoin.Add(coin.id, coin);
		}
	}

	// 부스트 샵 리소스에서 
	private void LoadBoost()
	{	
		m_vBoost.Clear();
		m_dictBoost.Clear();

		// Uses the coin layout: three columns, with the first data row at index 3.
		TextAsset _csv = Resources.Load<TextAsset>("Boost");
		string _data = _csv.text.Replace("\r", string.Empty);
		string[] _splitItems = _data.Split(new char[] { ',', '\n' });
		int _length = _splitItems.Length;
		for (int i = 3; i + 2 < _length; i += 3)
		{
			Boost boost = new Boost
			{
				id = Convert.ToInt32(_splitItems[i]),
				count = Convert.ToInt32(_splitItems[i + 1]),
				payGem = Convert.ToInt32(_splitItems[i + 2])
			};

			m_vBoost.Add(boost);
			m_dictBoost.Add(boost.id, boost);
		}
	}

	private void InitStore()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (Gem gem in m_vGem)
		{
			// Gems are registered as consumable so they can be bought repeatedly; the same id is
			// used for the generic, App Store and Google Play entries.
			builder.AddProduct(gem.iapId, ProductType.Consumable, new IDs() { { gem.iapId, new string[] { } }, { "AppleAppStore", new string[] { } }, { "GooglePlay", new string[] { } } });
		}

		List<CommonDefine.Ball> vBall = CommonDefine.GetBallList();
		foreach (var ball in vBall)
		{
			if (!string.IsNullOrEmpty(ball.iapId))
			{
				// Only balls with a store id are registered, and they are registered as
				// non-consumables.
				builder.AddProduct(ball.iapId, ProductType.NonConsumable, new IDs() { { ball.iapId, new string[] { } }, { "AppleAppStore", new string[] { } }, { "GooglePlay", new string[] { } } });
			}
		}

		// Initialization is asynchronous; until OnInitialized sets m_storeController,
		// PurchaseStore fails at once.
		UnityPurchasing.Initialize(this, builder);
	}

	public Gem GetGem(int id)
	{
		Gem gem = null;
		m_dictGem.TryGetValue(id, out gem);
		return gem;
	}

	public Coin GetCoin(int id)
	{
		Coin coin = null;
		m_dictCoin.TryGetValue(id, out coin);
		return coin;
	}

	public Boost GetBoost(int id)
	{
		Boost boost = null;
		m_dictBoost.TryGetValue(id, out boost);
		return boost;
	}

	public void ShowCoinShop()
	{
		ShowShop(PanelShop.Category.Coin);
	}

	public void ShowGemShop()
	{
		ShowShop(PanelShop.Category.Gem);
	}

	public void ShowBoostShop()
	{
		ShowShop(PanelShop.Category.Boost);
	}

	private void ShowShop(PanelShop.Category category)
	{
		var panelShop = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelShop>();
		// If the shop is already open, only its category changes; otherwise the coin and gem
		// panels' current state and visibility are saved so OnStopShopPanel can restore them when
		// the shop closes.
		if (panelShop._activeSelf)
		{
			panelShop.SetData(category);
		}
		else
		{
			var panelCoins = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCoins>();
			var panelGems = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems>();
			var panelGems2 = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems2>();

			panelCoins.SaveCurrentSetData();
			panelGems.SaveCurrentSetData();
			panelGems2.Hide();
			panelCoins.SetData(false, true);
			panelGems.SetData(false);

			m_isLastCoinActive = panelCoins._activeSelf;
			m_isLastGemActive = panelGems._activeSelf;

			panelShop.SetData(category);
			panelShop.eventStopPanel = OnStopShopPanel;
			UIPopupPanelManager.PlayPopup(panelShop, panelCoins, panelGems);
		}
	}

	public void PurchaseCoin(int id)
	{
		Coin coin = GetCoin(id);
		if (coin == null)
			return;
			
		// TryUseGem decides whether the gem price can be paid; coins are granted and logged only
		// when it returns true.
		if (MonoSingletonNoCreate<AccountManager>.Instance.TryUseGem(coin.payGem))
		{
			MonoSingletonNoCreate<AccountManager>.Instance.BuyCoin(coin.count);
			MonoSingletonNoCreate<AnalyticsManager>.Instance.BuyCoin(id);
		}
	}

	public void PurchaseBoost(int id)
	{
		Boost boost = GetBoost(id);
		if (boost == null)
			return;
		
		if (MonoSingletonNoCreate<AccountManager>.Instance.TryUseGem(boost.payGem))
		{
			MonoSingletonNoCreate<AccountManager>.Instance.BuyBoost(boost.count);
			MonoSingletonNoCreate<AnalyticsManager>.Instance.BuyBoost(id);
		}
	}

	public void PurchaseGem(int id)
	{
		Gem gem = GetGem(id);
		
		if (gem != null)
		{	
			PurchaseStore(gem.iapId);
		}
	}

	public void PurchaseBall(int ballId)
	{
		CommonDefine.Ball ball = CommonDefine.GetBall(ballId);
		if (ball != null && !string.IsNullOrEmpty(ball.iapId))
		{
			PurchaseStore(ball.iapId);
		}
	}

	public void RestoreProduct()
	{
		if (m_storeExtension != null)
			m_storeExtension.GetExtension<IAppleExtensions>().RestoreTransactions(OnRestoreProductComplete);
	}

	private void PurchasedGem(Gem g)
	{
		MonoSingletonNoCreate<AccountManager>.Instance.BuyGem(g.count);
		if (g.bonusBoostCount > 0)
		{
			MonoSingletonNoCreate<AccountManager>.Instance.AddBoost(g.bonusBoostCount);
		}

		MonoSingletonNoCreate<AnalyticsManager>.Instance.BuyGem(g.id);
	}

	private void PurchasedBall(CommonDefine.Ball ball)
	{
		MonoSingletonNoCreate<AccountManager>.Instance.AddBall(ball.id);
		MonoSingletonNoCreate<AnalyticsManager>.Instance.BuyBall(ball.id);
	}

	private void PurchaseStore(string iapid)
	{
		m_purchaseProductId = iapid;

		// Touch defence stays up until PurchaseComplete stops it, and that includes the early
		// failure path below.
		MonoSingletonNoCreate<PopupUI>.Instance.PlayTouchDefence();

		if (m_storeController == null)
		{
			PurchaseComplete(false);
			return;
		}

		m_storeController.InitiatePurchase(iapid);
	}

	private void PurchaseComplete(bool isSuccess)
	{		
		bool isPurchased = false;

		// Every product whose store id matches is confirmed whether validation succeeded or not,
		// so the transaction is finished in both cases.
		if (m_storeController != null && m_isPurchasePending && !string.IsNullOrEmpty(m_purchaseProductId))
		{
			var products = m_storeController.products;
			foreach (Product p in products.all)
			{
				if (p.definition.storeSpecificId == m_purchaseProductId)
				{
					m_storeController.ConfirmPendingPurchase(p);
				}
			}
		}
		
		m_isPurchasePending = false;
		if (isSuccess && !string.IsNullOrEmpty(m_purchaseProductId))
		{
	
			// Gem packs are matched first, and balls are checked only if no gem pack has that
			// store id.
			foreach (Gem g in m_vGem)
			{
				if (g.iapId == m_purchaseProductId)
				{
					PurchasedGem(g);
					isPurchased = true;
					break;
				}
			}

			if (!isPurchased)
			{
				List<CommonDefine.Ball> vBall = CommonDefine.GetBallList();
				foreach (var ball in vBall)
				{
					if (ball.iapId == m_purchaseProductId)
					{
						PurchasedBall(ball);
						isPurchased = true;
						break;
					}
				}
			}
		}

		Utility.SafeInvoke<bool>(eventPurchaseComplete, isPurchased);

		m_purchaseProductId = string.Empty;

		MonoSingletonNoCreate<PopupUI>.Instance.StopTouchDefence();
	}

	private void OnStopShopPanel()
	{
		var panelCoins = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCoins>();
		var panelGems = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems>();
		var panelGems2 = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems2>();

		panelCoins.LoadLastSetData();
		panelGems.LoadLastSetData();

		if (!m_isLastGemActive)
		{
			panelGems.Out();
		}

		if (!m_isLastCoinActive)
		{
			panelCoins.Out();
		}

		panelGems2.RestoreHide();

		panelCoins.RebuildDepth(UIPopupPanelManager.CurrentLevelDepth);
		panelGems.RebuildDepth(UIPopupPanelManager.CurrentLevelDepth);
	}
	#endregion

	#region Unity IAP Callback IStoreListener
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_storeController = controller;
		m_storeExtension = extensions;

		m_storeExtension.GetExtension<IAppleExtensions>().RegisterPurchaseDeferredListener((Product) => {});

		#region 현지화 된 가격으로 대체
		// Overwrites the CSV prices with the store's localized price strings for each matching gem
		// and ball; any product not found keeps its current price.
		foreach (Gem g in m_vGem)
		{
			var products = m_storeController.products;
			foreach (Product p in products.all)
			{
				if (g.iapId == p.definition.storeSpecificId)
				{
					g.pay = p.metadata.localizedPriceString;
					break;
				}
			}
		}

		List<CommonDefine.Ball> vBall = CommonDefine.GetBallList();
		foreach (var ball in vBall)
		{
			var products = m_storeController.products;
			foreach (Product p in products.all)
			{
				if (ball.iapId == p.definition.storeSpecificId)
				{
					ball.iapPay = p.metadata.localizedPriceString;
					break;
				}
			}
		}
		#endregion
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
	}

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{
		PurchaseComplete(false);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		string gameServerReceipt = string.Empty;
		string transactionId = string.Empty;

		// Only the purchase token is taken from the receipt; it sits as JSON text inside Payload,
		// and that in turn holds JSON text under json.
		GetGameServerReceiptFromStoreReceiptAndTransactionID(e.purchasedProduct.receipt, out gameServerReceipt, out transactionId);

		m_purchaseProductId = e.purchasedProduct.definition.storeSpecificId;

		Dictionary<string, string> dicHeader = new Dictionary<string, string>();
		if(Singleton<GameServerManager>.Instance.IsLogin)
		{
			dicHeader = Singleton<GameServerManager>.Instance.MakeLoginHeader();
		}

		// Marks the transaction pending before the request so that PurchaseComplete will confirm
		// it once the server answers.
		m_isPurchasePending = true;

		WWWForm post = new WWWForm();
		post.AddField("product_id", e.purchasedProduct.definition.storeSpecificId);
		post.AddField("purchase_token", gameServerReceipt);

		MonoSingleton<WWWManager>.Instance.LoadWWWAsync("validate_play_purchase.php", post.data, dicHeader, OnValidateReceipt);


		// Pending keeps the transaction open in Unity IAP until ConfirmPendingPurchase is called
		// from PurchaseComplete.
		return PurchaseProcessingResult.Pending;
	}

	private void OnValidateReceipt(WWWManager.WWWObject wwwObject)
	{	
		bool isSuccess = false;
		if (MonoSingleton<WWWManager>.Instance.IsSuccess(wwwObject))
		{	
			Dictionary<string, object> objResult = (Dictionary<string, object>)Json.Deserialize(wwwObject.www.text);
			if (objResult != null)
			{
				object objValue = null;
				if (objResult.TryGetValue("result", out objValue))
				{
					// Success requires a JSON object whose result equals 1; a failed request, a
					// null parse result or a missing key all count as failure.
					isSuccess = (Convert.ToInt32(objValue) == 1);
				}
			}
		}

		PurchaseComplete(isSuccess);
	}
	
	
	private void OnRestoreProductComplete(bool isSuccess)
	{
		
	}
	#endregion

	private void GetGameServerReceiptFromStoreReceiptAndTransactionID(string receipt, out string gameServerReceipt, out string transactionId)
	{
		// Any missing level leaves gameServerReceipt empty, and that empty value is then posted as
		// purchase_token.
		Dictionary<string, object> objPurchaseReceipt = (Dictionary<string, object>)Json.Deserialize(receipt);
		gameServerReceipt = string.Empty;
		transactionId = string.Empty;

		if (objPurchaseReceipt == null)
			return;

		object objValue = null;
		if (objPurchaseReceipt.TryGetValue("Payload", out objValue))
		{
			string strPayload = Convert.ToString(objValue);
			Dictionary<string, object> objReceiptPayload = (Dictionary<string, object>)Json.Deserialize(strPayload);
			if (objReceiptPayload == null)
				return;

			if (objReceiptPayload.TryGetValue("json", out objValue))
			{
				string strJson = Convert.ToString(objValue);
				Dictionary<string, object> objJson = (Dictionary<string, object>)Json.Deserialize(strJson);
				if (objJson == null)
					return;
				
				if (objJson.TryGetValue("purchaseToken", out objValue))
				{
					gameServerReceipt = Convert.ToString(objValue);
				}
			}
		}
	}

	public List<Gem> ListGem
	{
		get
		{
			return m_vGem;
		}
	}

	public List<Coin> ListCoin
	{
		get
		{
			return m_vCoin;
		}
	}

	public bool IsPurchasing
	{
		get
		{
			return !string.IsNullOrEmpty(m_purchaseProductId);
		}
	}
}
