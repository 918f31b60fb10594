// Stand-in for Prime31's GoogleIABManager: the billing events, raised one frame after the GoogleIAB call from
// the Update of a manager object made on first use and kept across scenes, as the plugin delivers them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
#pragma warning disable CS0067 // never raised: billing is supported, the inventory query succeeds, purchases need no verification
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
#pragma warning restore CS0067

		static GoogleIABManager _instance;

		readonly Queue<Action> _pending = new Queue<Action>();

		internal static void PostBillingSupported()
		{
			Post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
		}

		internal static void PostQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); });
		}

		internal static void PostPurchaseSucceeded(GooglePurchase purchase)
		{
			Post(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); });
		}

		internal static void PostPurchaseFailed(string error, int response)
		{
			Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); });
		}

		internal static void PostConsumePurchaseSucceeded(GooglePurchase purchase)
		{
			Post(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); });
		}

		internal static void PostConsumePurchaseFailed(string error)
		{
			Post(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); });
		}

		static void Post(Action raise)
		{
			if (!_instance)
			{
				_instance = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			_instance._pending.Enqueue(raise);
		}

		void Update()
		{
			// Events posted by the handlers themselves wait for the next frame.
			for (int count = _pending.Count; count > 0; count--)
				_pending.Dequeue()();
		}
	}
}
