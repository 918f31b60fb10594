/*
 * Wraps Prime31's Google Play billing plugin for jewel purchases and store price display. Init
 * starts billing, and once billing is reported as supported, the four jewel SKUs and the package
 * SKU are queried. Any owned purchases found are consumed, and the returned prices are sorted
 * cheapest first into _price before _initFinish is set. GetPrice reads that array by position, so
 * it returns empty text until the inventory query has succeeded. Purchases are started by jewel
 * amount and consumed as soon as the store reports success.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class InAppPurchaseSystem : MonoBehaviour 
{
	private static InAppPurchaseSystem _instance;

	public bool _initFinish = false;
	private string[] _price;

	public static InAppPurchaseSystem instance
	{
		get
		{
			if(_instance == null)
			{ 
				// The first access creates a new GameObject carrying this component, so no
				// instance has to be placed in the scene beforehand.
				_instance = (new GameObject("InAppPurchaseSystem")).AddComponent<InAppPurchaseSystem>();
			}
			return _instance;
		}
	}
	
	public string GetPrice(int itemValue)
	{
		if(!_initFinish)
			return string.Empty;

		string _itemPrice = string.Empty;

		// Maps a jewel amount to a slot in the price-sorted array, so 20 reads the cheapest entry
		// and 400 reads the fourth cheapest. Any other amount returns an empty string.
		switch (itemValue) 
		{
		case 20:
			_itemPrice = _price [0];
			break;
	
		case 50:
			_itemPrice = _price[1];
			break;

		case 160:
			_itemPrice = _price[2];
			break;

		case 400:
			_itemPrice = _price[3];
			break;
		}

		return _itemPrice;
	}

	public void Init()
	{
		string signKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		Prime31.GoogleIAB.init( signKey );
	}

	public void PurchaseProduct(int itemValue)
	{
		// Amounts other than 20, 50, 160 and 400 start no purchase.
		switch (itemValue) 
		{
		case 20:
			Prime31.GoogleIAB.purchaseProduct("jewel20");
			break;
			
		case 50:
			Prime31.GoogleIAB.purchaseProduct("jewel50");
			break;
			
		case 160:
			Prime31.GoogleIAB.purchaseProduct("jewel160");
			break;
			
		case 400:
			Prime31.GoogleIAB.purchaseProduct("jewel400");
			break;
		}
	}

	public void PurchasePackageProduct()
	{
		Prime31.GoogleIAB.purchaseProduct("package1");
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the static plugin events from calling
	/// into a disabled or destroyed component.
	/// </summary>
	void OnEnable()
	{
		// Listen to all events
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	
	void billingSupportedEvent()
	{
		// These are the same five ids the purchase methods buy, so owned copies of any of them
		// come back and are consumed below.
		string[] skus = new string[]{"jewel20", "jewel50", "jewel160", "jewel400", "package1"};
		Prime31.GoogleIAB.queryInventory( skus );
	}
	
	
	void billingNotSupportedEvent( string error )
	{
	}
	
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Prime31.Utils.logObject( purchases );
		
		// Every purchase still owned is consumed in one batch, which lets the same SKU be bought
		// again.
		if( purchases.Count > 0 )
		{
			var skuList = new string[purchases.Count];
			for( int i = 0; i < skuList.Length; i++ )
				skuList[i] = purchases[i].productId;
			Prime31.GoogleIAB.consumeProducts( skuList );
		}
		
		// Bubble sort of the price strings, shortest first and, at equal length, by string
		// comparison. For prices in the same format a shorter string is the smaller amount, for
		// example "$9.99" (5 chars) sorts before "$19.99" (6 chars).
		if(skus.Count > 1)
		{
			for(int n=skus.Count;n>0  ;n--)
			{
				for(int i=1;i<n;i++)
				{
					int _compare = skus[i-1].price.Length.CompareTo( skus[i].price.Length );
					
					if( _compare == 1)
					{
						GoogleSkuInfo _tempSKU = skus[i-1];
						skus[i-1] = skus[i];
						skus[i] = _tempSKU;
					}
					else if( _compare == 0 && skus[i-1].price.CompareTo( skus[i].price ) > 0 )
					{
						GoogleSkuInfo _tempSKU = skus[i-1];
						skus[i-1] = skus[i];
						skus[i] = _tempSKU;
					}
				}
			}
		}
	
		// The sorted order, not the SKU ids, decides which price GetPrice returns for each amount.
		this._price = new string[skus.Count];
		for(int i=0;i<skus.Count;i++)
		{
			_price[i] = skus[i].price;
		}

		// Set only here, so GetPrice stays empty if the query fails or billing is unsupported.
		this._initFinish = true;
	}
	
	
	void queryInventoryFailedEvent( string error )
	{
		MessageBox.instance.PlayMessageBox ("queryInventoryFailedEvent: " + error,Color.white);
	}
	
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
	}
	
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// Consumed at once so the product can be bought again; the outcome arrives through the
		// consume events below.
		Prime31.GoogleIAB.consumeProduct( purchase.productId );
	}
	
	
	void purchaseFailedEvent( string error, int response )
	{ 
	}
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		MessageBox.instance.PlayMessageBox ("consumePurchaseFailedEvent: " + error,Color.white);
	}
}
