/*
 * Runs a lobby popup for one package. Awake pushes it onto the popup stack, and Close pops it,
 * runs closeCallback and destroys it. The buy button asks for confirmation, then subscribes to the
 * billing success and failure events and starts the purchase. Either result detaches both
 * handlers; success also reports the sale, sends the receipt and grants the contents.
 */
using UnityEngine;

/* 스페셜 패키지 캔버스 UI (로비에서 사용됨) */
public class SpecialPackageGUI : MonoBehaviour, IPopup
{
	public UILabel _title;
	public EventCall closeCallback;
	PackageProductKind _packageKind = PackageProductKind.Package1;
	
	public IPopup getInstance()
	{
		return this;
	}
	
	void Awake()
	{
		PopupManager.getInstance.Push(this);
		_title.text = TextLanguage.GetText("SPkg");
	}
	
	public void Close()
	{
		PopupManager.getInstance.Pop();
		if(closeCallback != null)
		{
			closeCallback();
		}
		Destroy(gameObject);
	}
	
	/* 패키지1 구매 버튼 */
	public void BuyPackage1Button()
	{
		_packageKind = PackageProductKind.Package1;
		MessageBox.instance.YesNoPopup(TextLanguage.GetText("YouBuyThis"),
		                                TextLanguage.GetText("Cancel"), 
		                                TextLanguage.GetText("Identify"),
		                                null,
		                                () =>
		{
			// The handlers are attached only after confirmation and removed in both result
			// handlers, so later purchase events do not grant this package again.
			Prime31.GoogleIABManager.purchaseSucceededEvent += InAppPurchaseFinish;
			Prime31.GoogleIABManager.purchaseFailedEvent += InAppPurchasFaile;
			
			/* 인앱결제 - 아이템 구입 */
			InAppPurchaseSystem.instance.PurchasePackageProduct();
		},
		NGUIText.Alignment.Left,
		25,
		"icon_exclamation");
	}
	
	/* 인앱결제 아이템 구입 완료시 - 패키지 지급 */
	void InAppPurchaseFinish(Prime31.GooglePurchase product)
	{
		// Reports the sale with GetPrice's value as a USD amount, which is 15 for Package1.
		TapjoyUnity.Tapjoy.TrackPurchase(product.productId, "USD", GetPrice(), null);
		
		Prime31.GoogleIABManager.purchaseSucceededEvent -= InAppPurchaseFinish;
		Prime31.GoogleIABManager.purchaseFailedEvent -= InAppPurchasFaile;
		
		// 영수증 확인 : 구글
		JSONNetworkSystem.Instance.BillingVerifyReceipt(Brasavel.Profile.instance.localID, product.productId,
		1,
		product.orderId,
		0,
		"", "",
		0.0f,
		"",
		null);
		
		// 패키지에 포함되는 아이템들 지급
		MoneySystem.instance.AddMoney(MoneyKind.Jewel, 150);
		// The items are granted in the same call, right after the receipt request is sent.
		MoneySystem.instance.AddMoney(MoneyKind.Gold, 5000);
		FuelSystem.instance.AddPlayCount(100);
		ItemManager.instance.AddItemCount(NewItemKind.Workmanship200, 10);
		ItemManager.instance.AddItemCount(NewItemKind.Exp200, 10);
		
		// 메시지 박스
		MessageBox.instance.PlayMessageBox(TextLanguage.GetText("BuyScs"), Color.white, null, 0.0f, 40);
	}
	
	/* 인앱결제 - 아이템 구입 실패시 */
	void InAppPurchasFaile(string error, int response)
	{
		Prime31.GoogleIABManager.purchaseSucceededEvent -= InAppPurchaseFinish;
		Prime31.GoogleIABManager.purchaseFailedEvent -= InAppPurchasFaile;
		
		// 메시지 박스
		MessageBox.instance.PlayMessageBox(TextLanguage.GetText("BuyFi"), Color.white, null, 0.0f, 40);
	}
	
	/* 가격 반환 */
	int GetPrice()
	{
		// 가격
		int price = 0;
		
		// Any kind other than Package1 gives a price of 0.
		switch(_packageKind)
		{
			case PackageProductKind.Package1:
			price = 15;
			break;
		}
		
		// 인앱패키지 가격
		return price;
	}
}
