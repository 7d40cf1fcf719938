/*
 * Runs the in-game shop: a main window plus cash and premium windows, with only one active at a
 * time, and pages filled from GameData's shop data in Init. A caller may preselect the cash or
 * premium window with ForceWindow before showing. The pane hides only from the main window, and
 * PrepareToHide returns there. Purchases, the offerwall and unlimited fuel each wait for the blur
 * screenshot and then need a connection; while shown, the unlimited-fuel button tracks purchases
 * and the store price.
 */
using System.Collections;
using System.Collections.Generic;
using MIVEFEN;
using UnityEngine;

public class ShopPane : Pane {

	public GameObject mainWindow;

	public GameObject cashWindow;

	public GameObject premiumWindow;

	GameObject currentWindow;
	
	
	/// <summary>
	/// Read once by StartShow and then cleared, so a forced window applies to a single show.
	/// </summary>
	GameObject forcedWindow;
	
	public override void Init () {
		base.Init ();
		
		ShopData data = GameData.instance.shopData;
		
		cashPage.InitItems(data.GetItemsByType(CurrencyType.Cash));
		premiumPage.InitItems(data.GetItemsByType(CurrencyType.Premium));
		
		mainWindow.SetActive(false);
		cashWindow.SetActive(false);
		premiumWindow.SetActive(false);
	}
	
	public void ForceWindow(CurrencyType currencyType){
		// Any currency other than Cash selects the premium window.
		if(currencyType == CurrencyType.Cash){
			forcedWindow = cashWindow;
		}
		else {
			forcedWindow = premiumWindow;
		}
	}
	
	protected override void StartShow () {
		
		// Unity's bool conversion also treats a destroyed window object as absent, which falls
		// back to the main window.
		ShowWindow( forcedWindow ? forcedWindow : mainWindow );
		forcedWindow = null;
		
	}
	
	protected override void ShowFinished () {
		base.ShowFinished ();
		
		
		AdditionalAnalyticsData.TotalShopVisits++;
		SocialMedia.instance.ReportEvent("shop_entry", new Dictionary<string, object>{
			{"total_shop_entries", AdditionalAnalyticsData.TotalShopVisits}
		});
	}
	
	
	public ShopPage cashPage;
	
	public ShopPage premiumPage;
	
	/// <summary>
	/// Each click starts its own coroutine; the store purchase happens only after the blur
	/// screenshot is ready and the device is online.
	/// </summary>
	IEnumerator WaitForPurchase (ShopItem item) {
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo) {
			yield return null;
		}
		
		if(Device.IsConnected()){
			StoreManager.PurchaseItem(item.itemId);
		}
		else{
			PopupManager.CreateNoNetPopup();
		}
	}
	
	
	public void ItemClicked(ShopItem item){
		StartCoroutine(WaitForPurchase(item));
	}
	
	
	/// <summary>
	/// Deactivates the previous window before activating the new one, so exactly one window stays
	/// active even when the same window is shown again.
	/// </summary>
	void ShowWindow(GameObject window){
		
		if(currentWindow != null){
			currentWindow.SetActive(false);
		}
		
		currentWindow = window;
		currentWindow.SetActive(true);
	}
	
	bool IsInMain{
		get {
			return currentWindow == mainWindow;
		}
	}
	
	
	protected override void WillShow () {
		base.WillShow();
		
		
		Menu.PlayerInfo.InfoBar.instance.SetBackButtonActionName( "escape_shop");
		
		PlayerData.UnlimitedFuelBoughtEvent += UnlimitedFuelPurchased;
		
		if(PlayerData.UnlimitedFuel){
			unlimitedFuelButton.SetActive(false);
		}
		else {
			unlimitedFuelPriceDisplay.SetText( StoreManager.GetPriceStringFor("unlimited_fuel") );
			// With no store price yet, a reference USD price is shown until StoreInitialized
			// replaces it. StoreInitialized unsubscribes itself, and WillHide also unsubscribes in
			// case it never fired.
			if(string.IsNullOrEmpty(unlimitedFuelPriceDisplay.tmPro.text)){
				unlimitedFuelPriceDisplay.SetText( GameData.instance.shopData.unlFuelReferenceCost + " USD" );
				StoreManager.Initd += StoreInitialized;
			}
		}
	}	
	
	protected override void WillHide () {
		base.WillHide ();
		
		Menu.PlayerInfo.InfoBar.instance.SetBackButtonActionName( "escape");
		
		PlayerData.UnlimitedFuelBoughtEvent -= UnlimitedFuelPurchased;
		StoreManager.Initd -= StoreInitialized;
	}
	
	
	
	
	public override bool CanHide () {
		return IsInMain;
	}
	

	public override void PrepareToHide () {
		ShowWindow(mainWindow);
	}
	
	public GameObject unlimitedFuelButton;
	
	public SpritableTextMeshPro unlimitedFuelPriceDisplay;
	
	void UnlimitedFuelPurchased(){
		
		unlimitedFuelButton.SetActive(false);
	}
	
	
	public void ShowCashAction(){
		ShowWindow(cashWindow);
	}
	public void ShowPremiumAction(){
		ShowWindow(premiumWindow);
	}

	
	void StoreInitialized(){
		unlimitedFuelPriceDisplay.SetText( StoreManager.GetPriceStringFor("unlimited_fuel") );
		StoreManager.Initd -= StoreInitialized;
	}

	
	IEnumerator WaitForFreeGoldAction () {

		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo) {
			yield return null;
		}
		if(Device.IsConnected()){
			PlacementOfferwall.instance.ShowOfferwall();
		}
		else{
			PopupManager.CreateNoNetPopup();
		}
	}

	void FreeGoldAction(){
		// Started by name, as is WaitForUnlimitedFuelAction below; the coroutine method names must
		// match these strings.
		StartCoroutine("WaitForFreeGoldAction");
	}
	
	
	
	IEnumerator WaitForUnlimitedFuelAction () {
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo) {
			yield return null;
		}
		if(Device.IsConnected()){
			StoreManager.PurchaseItem("unlimited_fuel");
		}
		else{
			PopupManager.CreateNoNetPopup();
		}
	}
	
	void UnlimitedFuelAction(){
		StartCoroutine("WaitForUnlimitedFuelAction");
	}
}
