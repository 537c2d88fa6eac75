// Stand-in for the iOS StoreKit plug-in (IOSInAppPurchaseManager, ISN_* results): no store, no
// products, no payment. The game subscribes none of its handlers; the types are what it names.
using System.Collections.Generic;

public class ISN_Error
{
	public int Code { get; private set; }
	public string Description { get; private set; }
}

public class ISN_Result
{
	public ISN_Error Error { get; private set; }

	public bool IsSucceeded
	{
		get { return Error == null; }
	}
}

public enum InAppPurchaseState
{
	Purchased,
	Restored,
	Deferred,
	Failed
}

public class IOSStoreKitResult : ISN_Result
{
	public string ProductIdentifier { get; private set; }
	public InAppPurchaseState State { get; private set; }
	public string Receipt { get; private set; }
	public string TransactionIdentifier { get; private set; }
}

public class IOSStoreKitRestoreResult : ISN_Result
{
}

public class IOSStoreKitVerificationResponse
{
	public string originalJSON;
}

public class IOSProductTemplate
{
	public string Id { get; set; }
	public string LocalizedPrice { get; set; }
}

public class ISN_Singleton<T> where T : class, new()
{
	static T sInstance;

	public static T instance
	{
		get
		{
			if (sInstance == null)
				sInstance = new T();
			return sInstance;
		}
	}
}

public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
	readonly List<IOSProductTemplate> mProducts = new List<IOSProductTemplate>();

	// Products the store offers: none.
	public List<IOSProductTemplate> products
	{
		get { return mProducts; }
	}
}

public static class IOSNativePopUpManager
{
	// A native alert; here the message goes to the log.
	public static void showMessage(string title, string message)
	{
		UnityEngine.Debug.Log(title + ": " + message);
	}
}
