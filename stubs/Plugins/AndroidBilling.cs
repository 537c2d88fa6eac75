// Stand-in for the Android in-app billing plug-in (AndroidInAppPurchaseManager and its templates):
// the store connects but nothing is for sale and no payment is ever made, so every purchase
// reports failure and nothing is owned or consumed.
using System;
using System.Collections.Generic;

public class BillingResult
{
	// Google Play billing response codes used here.
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;
	public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

	public BillingResult(int response)
	{
		Response = response;
	}

	public int Response { get; private set; }

	// The purchase a successful result is about; there never is one here.
	public GooglePurchaseTemplate Purchase { get; private set; }

	public bool IsSuccess
	{
		get { return Response == BILLING_RESPONSE_RESULT_OK; }
	}
}

public class GoogleProductTemplate
{
	public string SKU { get; set; }
	public string LocalizedPrice { get; set; }
}

public class GooglePurchaseTemplate
{
	public string OrderId;
	public string PackageName;
	public string SKU;
	public string Token;
}

public class AndroidInventory
{
	readonly List<GoogleProductTemplate> mProducts = new List<GoogleProductTemplate>();

	// Products whose details the store sent: none, nothing is on sale.
	public List<GoogleProductTemplate> Products
	{
		get { return mProducts; }
	}
}

public class AndroidInAppPurchaseManager
{
	static AndroidInAppPurchaseManager sClient;

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	readonly List<string> mProductSKUs = new List<string>();
	readonly AndroidInventory mInventory = new AndroidInventory();
	bool mConnected;

	public static AndroidInAppPurchaseManager Client
	{
		get
		{
			if (sClient == null)
				sClient = new AndroidInAppPurchaseManager();
			return sClient;
		}
	}

	public AndroidInventory Inventory
	{
		get { return mInventory; }
	}

	// SKUs the game will ask the store about.
	public void AddProduct(string SKU)
	{
		if (!mProductSKUs.Contains(SKU))
			mProductSKUs.Add(SKU);
	}

	public void Connect()
	{
		mConnected = true;
		Raise(ActionBillingSetupFinished, new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK));
	}

	// The store knows none of the SKUs, so the inventory stays empty.
	public void RetrieveProducDetails()
	{
		if (!mConnected)
		{
			Raise(ActionRetrieveProducsFinished, new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE));
			return;
		}
		Raise(ActionRetrieveProducsFinished, new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK));
	}

	// No payment is taken: the purchase always fails.
	public void Purchase(string SKU)
	{
		Raise(ActionProductPurchased, new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE));
	}

	// Nothing was bought, so there is nothing to consume.
	public void Consume(string SKU)
	{
		Raise(ActionProductConsumed, new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED));
	}

	static void Raise(Action<BillingResult> _action, BillingResult _result)
	{
		if (_action != null)
			_action(_result);
	}
}
