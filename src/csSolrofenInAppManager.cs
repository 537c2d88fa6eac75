/*
 * Acts as a persistent singleton that connects the game to store billing, rewarded video,
 * offerwalls and analytics, and turns server-verified purchases into in-game grants. GetInstance
 * creates the GameObject and runs CustomInit, which registers the Android SKUs, subscribes the
 * static billing handlers and connects. On Android a successful purchase is consumed first. The
 * consume callback posts the order fields to a verification server, and only an XML reply with
 * error "0" reaches DisPatchPurchase, which grants gems, boxes and flags or hands package ids to
 * an InAppItemController. The iOS path posts the StoreKit receipt, reads a JSON reply and strips
 * "_Global" before the same dispatch. Prices from either store are cached in mPriceInfo, and
 * Tapjoy callbacks spend the whole balance and credit it as gems once the spend is answered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Valvivel.JSON;
using System.Xml;

//Tapjoy
using TapjoyUnity;

public class csSolrofenInAppManager : MonoBehaviour
{

    bool isCall_TapJoy = false;


    //PlacementHandler.cs에서 복사해옴
    //////////////////////////////////////////////////
    public bool shouldPreload = false;
    public bool contentIsReadyForPlacement = false;
    //////////////////////////////////////////////////

    public static bool _isInited;
    /// <summary>
    /// The static _isInited above lets the static billing callbacks record readiness without an
    /// instance. It becomes true only after OnRetrieveProductsFinised receives a successful
    /// product-detail result, and stays false if billing setup or retrieval fails.
    /// </summary>
    public bool IsInitialized;

	/// <summary>
	/// Runs during AddComponent in GetInstance, so the object is already persistent before
	/// CustomInit starts the billing and ad work.
	/// </summary>
	void Awake()
	{
		// Make this GameObject persistent as this is where
		// we will listen for events and then trigger the UI to update
		DontDestroyOnLoad (transform.gameObject);
	}


    /// <summary>
    /// GetSignKey joins these five parts strictly in order 1 to 5, so changing or reordering any
    /// part changes the combined key.
    /// </summary>
    public string mKeyParts1 = "YOUR_LICENSE_KEY_PART_1";
    public string mKeyParts2 = "YOUR_LICENSE_KEY_PART_2";
    public string mKeyParts3 = "YOUR_LICENSE_KEY_PART_3";
    public string mKeyParts4 = "YOUR_LICENSE_KEY_PART_4";
    public string mKeyParts5 = "YOUR_LICENSE_KEY_PART_5";



    public string output = string.Empty;

    /// <summary>
    /// DisPatchPurchase sets this just before starting InappRewardSetData. That coroutine copies
    /// the value into its form before its first yield, and it clears the field only after the
    /// server answers with a non-empty reply.
    /// </summary>
    private string mChargePoint = String.Empty;

    /// <summary>
    /// Both the Android retrieval and the iOS StoreKit init write into this one map, keyed by SKU
    /// or product id, with the localized price as the value. The indexer assignment overwrites an
    /// existing entry instead of throwing on a duplicate id.
    /// </summary>
    public Dictionary<string, string> mPriceInfo = new Dictionary<string, string>();
 
	//-0____________________________________
	//CS SINGLETON CLASS
	//________________________________________
	public static csSolrofenInAppManager _instance = null;

	//GET INSTANCE
	public static csSolrofenInAppManager GetInstance()
	{
		// The first call builds the object and initializes it; later calls return the cached
		// component. The static billing callbacks also go through here, so they always reach the
		// same instance.
		if( _instance == null )
		{
			// AddComponent below triggers Awake at once, which marks this new object
			// DontDestroyOnLoad.
			GameObject newObject = new GameObject( "SolrofenInAppManager" );		//CREATE OBJECT
			newObject.AddComponent <csSolrofenInAppManager>();						//ADD CLASS
			// Fetches the component that was just added and caches it as the shared instance
			// before CustomInit runs.
			_instance = newObject.GetComponent<csSolrofenInAppManager>();			//SET INSTCNACE
            // CustomInit runs once for each object this method creates, so the products and the
            // static event handlers are registered a single time through this path.
            _instance.CustomInit();												//INIT

        }
        
		return _instance;
	}

    //초기화 동록
    //-------------------------------------
    // [ Public Member Methods ]
    //-------------------------------------
    public void CustomInit()
    {
        // Every product is registered before Connect, so the list is complete by the time setup
        // finishes and OnBillingConnected asks for product details.
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_5500");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_20000");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_70000");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_5500_bonus");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_20000_bonus");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_70000_bonus");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_95000_bonus");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_month");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_starting");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_legend");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_rank_s");
         AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_rank_ss");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_honor");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_devilbox");

        // These events are static and the handlers are static too, so one subscription serves the
        // singleton. OnBillingConnected removes itself after the first setup result, so it cannot
        // run twice.
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;

        // Starts the Android chain: setup finished leads to OnBillingConnected, then
        // RetrieveProducDetails, then OnRetrieveProductsFinised, which fills mPriceInfo.
        AndroidInAppPurchaseManager.Client.Connect();

        // Ads must be initialized here before GetEnableReadyUnityAD or ShowUnityAD can report or
        // show a ready placement.
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");


        // Invoke looks the method up by its name string after 3 seconds, so renaming
        // InvokePopupNotice requires changing this string as well.
        Invoke("InvokePopupNotice", 3.0f);

    }

    public void InvokePopupNotice()
    {
        // Asks the LiveOps module to show the popup registered under the "default_start_popup"
        // key.
        IgaworksUnityPluginAOS.LiveOps.showPopUp("default_start_popup");
        Debug.Log("InvokePopupNotice : default_start_popup");
    }

    // CPI 조건별 상태변경
    // -------------------------
    public void CheckCPIState(string _package, string _version)
    {

        //현재 받은 CPI상태를 넣어줌.
        csPlayerSecure.GetInstance().SetString("CURRENT_CPI_SHOW_STATE", "Loading");


        WWWForm tempWWWform = new WWWForm();
        tempWWWform.AddField("package", _package);
        tempWWWform.AddField("version", _version);
        // WWWForm makes this a POST with the package and version fields. The coroutine replaces
        // the "Loading" marker set above once the reply is handled, so readers can tell a pending
        // check from a finished one.
        StartCoroutine(CheckCPIStateFromServer(new WWW("http://newad.game.example/mapi/ios/iosversionmgr.php", tempWWWform)));
    }

    private IEnumerator CheckCPIStateFromServer(WWW _www)
    {
        // Yielding a WWW suspends the coroutine until the download ends, whether it succeeds or
        // fails.
        yield return _www;
        // A network error clears the stored state to an empty string, which differs from the
        // "Loading" set before the request.
        if (!string.IsNullOrEmpty(_www.error))
        {
            csPlayerSecure.GetInstance().SetString("CURRENT_CPI_SHOW_STATE", string.Empty);
            yield break;
        }
        string xmlString = _www.text;

        Debug.Log("CheckServerCoupon -> " + _www.text);

        System.Xml.XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, the parser does not fetch external DTDs or entities referenced by the
        // server text.
        xmlDoc.XmlResolver = null;

        // A malformed reply is caught here and ends with an empty state, instead of an exception
        // stopping the coroutine.
        bool isLoaded = true;
        try
        {
            xmlDoc.LoadXml(xmlString);
        }
        catch (XmlException)
        {
            isLoaded = false;
        }
        if (!isLoaded)
        {
            csPlayerSecure.GetInstance().SetString("CURRENT_CPI_SHOW_STATE", string.Empty);
            yield break;
        }

        System.Xml.XmlNode rootNode = xmlDoc.DocumentElement;
        // Only the first child's inner XML is stored; for example, <root><state>ON</state></root>
        // stores "ON". If the root has no children, nothing is written and the state stays
        // "Loading".
        if (rootNode.HasChildNodes)
        {
            System.Xml.XmlNodeList childs = rootNode.ChildNodes;

            //현재 받은 CPI상태를 넣어줌.
            csPlayerSecure.GetInstance().SetString("CURRENT_CPI_SHOW_STATE", childs[0].InnerXml);
        }
    }


    //UNITY AD  구현부
    // -------------------------
    public bool GetEnableReadyUnityAD()
    {
        // Reports readiness only for the "rewardedVideo" placement, which is the same id that
        // ShowUnityAD shows.
        return Advertisement.IsReady("rewardedVideo");
    }

    public void ShowUnityAD()
    {
        // This flag is set before the ad plays and is not reset by OnShowResult, whatever the
        // result.
        csPlayerSecure.GetInstance().SetString("UnityAdsViewState", "Y");
        ShowOptions tempOptions = new ShowOptions();
        // The outcome arrives later through OnShowResult, not as a return value.
        tempOptions.resultCallback = OnShowResult;
        Advertisement.Show("rewardedVideo", tempOptions);
    }

    private void OnShowResult(ShowResult ret)
    {
        // Only Finished leads to a reward. Failed and Skipped fall through with no grant and no
        // message.
        switch (ret)
        {
            case ShowResult.Failed:
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Finished:

                Debug.Log("ShowResult.Finished 동영상을 끝까지 다봤다.");

                // Find only sees active objects by exact name; if MainController is not found, the
                // completed view is logged but UnityAddEnd is not called.
                GameObject MainObj = GameObject.Find("MainController");
                if (MainObj != null)
                {

                    Debug.Log("UnityAdsEnd Start");
                    csMainGameController MainController = MainObj.GetComponent<csMainGameController>();
                    MainController.UnityAddEnd();
                }

                break;
        }

    }
    //TNK AD 구현부
    //-------------------------
    public void TnkStart()
    {
        // Reports the app start to the TnkAd plugin.
        TnkAd.Plugin.Instance.applicationStarted();
    }

    public void TryToShowTnk(string _type)
    {

        //혹시 몰라서 UUID 를 넣어둔다 (공용 리워드라서 ID를 넣어서 파악해야 됨)
        string UniqueKey = csStringUtill.GetUniqueKey();
        TnkAd.Plugin.Instance.setUserName(UniqueKey);

        // The interstitial is prepared for the given type and shown straight away, with no wait
        // for a load result between the two calls.
        TnkAd.Plugin.Instance.prepareInterstitialAd(_type);
        TnkAd.Plugin.Instance.showInterstitialAd();
    }


    //  IN_APP_PURCHASE 구현부 (Android_1) ANDROID
    //---------------------------
    public void PurchaseItem(string _key)
    {
        // This only starts the store flow. The result comes back through ActionProductPurchased to
        // OnProductPurchased, and items are granted only after consumption and server
        // verification.
        AndroidInAppPurchaseManager.Client.Purchase(_key);
    }

    //IOS
    public void TryIphonePurchase()
    {
    }

    //AdBrix Item_Buying Tracking Call
    //---------------------------
    public void CheckPurchaseAdBrix(string _itemKey)
    {
        // The user id is reset to the unique key on every call before the purchase event is sent,
        // so each event is tagged to the current player.
        string UniqueKey = csStringUtill.GetUniqueKey();
        IgaworksUnityPluginAOS.Common.setUserId(UniqueKey);

        IgaworksUnityPluginAOS.Adbrix.buy(_itemKey);

        Debug.Log("CheckPurchaseAdBrix ANDROID:" + _itemKey);
    }

    //Billing 갱신
    //---------------------------
    public void CheckPurchaseItem()
    {
    }

    //signkey 조합기..
    //---------------------------
    private string GetSignKey()
    {
        // With all five parts set, the key is simply their concatenation in field order.
        return mKeyParts1 + mKeyParts2 + mKeyParts3 + mKeyParts4 + mKeyParts5;
    }

    //OfferWall  use IgaWorks Module
    //------------------------------
    private void mOnGetRewardInfo(String campaignkey, string campaignname, string quantity, string cv, string rewardkey)
    {

        //보상 지급시 실행 

        csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", quantity, false);

        // The quantity string goes straight to the gem counter before this lookup. The charge
        // display is refreshed only when MainController is active in the scene.
        GameObject MainObj = GameObject.Find("MainController");
        if (MainObj != null)
        {
            csMainGameController MainController = MainObj.GetComponent<csMainGameController>();
            MainController.RefreshCharge();
        }

        // Acknowledges the reward to the offerwall with the cv and reward key, and this happens
        // only after the gems are added.
        IgaworksUnityPluginAOS.Common.didGiveRewardItem(cv, rewardkey);
    }

    private void mOnDidGiveRewardItemRequestResult(bool isSuccess, string rewardkey)
    {
    }

    private void mOnClosedOfferwallPage()
    {
    }

    //------------------------------
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }

    //------------------------------
    public void InitLiveOps()
    {
        // The user id must be set before initialize, so LiveOps starts with the player's unique
        // key.
        string UniqueKey = csStringUtill.GetUniqueKey();

        IgaworksUnityPluginAOS.Common.setUserId(UniqueKey);
        IgaworksUnityPluginAOS.LiveOps.initialize();

    }


    //ad_brix 리텐션 관련 데이터를 보낸다
    public void AdBrixState_retention(string _key)
    {
        // As with the purchase event, the user id is set again before each retention event is
        // sent.
        string UniqueKey = csStringUtill.GetUniqueKey();
        IgaworksUnityPluginAOS.Common.setUserId(UniqueKey);
        IgaworksUnityPluginAOS.Adbrix.retention(_key);
    }
    public void ShowActionTNK()
    {

        // Tags the offerwall session with the unique key before the ad list opens.
        string UniqueKey = csStringUtill.GetUniqueKey();
        TnkAd.Plugin.Instance.setUserName(UniqueKey);

        TnkAd.Plugin.Instance.showAdList();

    }

    public void ShowActionAdPopcon()
    {
        string UniqueKey = csStringUtill.GetUniqueKey();
        IgaworksUnityPluginAOS.Common.setUserId(UniqueKey);


        // Opens the offerwall after the user id is set; rewards come back through the reward
        // callbacks on the same module.
        IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();


    }


    // ANOTHER TAPJOY	CALL FUNCTION
    //-------------------------------------
    private void OnEnable()
    {
        Debug.Log("VALVIVEL c# PlacementExample Enable -- Adding Tapjoy Placement delegates");

    }
    private void OnDisable()
    {
    }
    // Called when TapPlacement content should dismiss itself
    //------------------------------
    public void HandleViewDidClose(int viewType)
    {

        // Closing the placement view triggers a balance request, which is answered in
        // HandleGetCurrencyBalanceResponse.
        TapjoyUnity.Tapjoy.GetCurrencyBalance();
    }
    //------------------------------
    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        Debug.Log("VALVIVEL c#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);

        // A zero or negative balance does nothing.
        if (balance > 0)
        {
            // If no spend is pending, the whole balance is stored as a pending string and spent;
            // for example, balance 30 stores "30" and calls SpendCurrency(30). If a spend is
            // already pending, only the retry counter in csInAppItemManager is advanced.
            if (!csInAppItemManager.GetInstance().IsWaitForTapjoy())
            {
                csInAppItemManager.GetInstance().SetgWaitTapjoyPoint(balance.ToString());

                TapjoyUnity.Tapjoy.SpendCurrency(balance);

            }
            else
            {
                csInAppItemManager.GetInstance().CheckTapjoy_Spend_Counter();
            }




        }
    }

    //------------------------------
    public void OnSpendCurrencyResponse(string currencyName, int balance)
    {
        Debug.Log("VALVIVEL : OnSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);


        // The gems credited come from the stored pending amount, not from the balance argument of
        // this callback.
        string returnStr = csInAppItemManager.GetInstance().GetgWaitTapjoyPoint();


        // int.Parse throws on a value that is not numeric. After a grant the pending value is
        // reset to "0", so a repeated response grants nothing; for example, "30" adds 30 gems
        // once.
        if (int.Parse(returnStr) > 0)
        {
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", returnStr, false);

            csInAppItemManager.GetInstance().SetgWaitTapjoyPoint("0");
            csInAppItemManager.GetInstance().ResetTapjoy_Spend_Counter();


            // The charge display is refreshed only when MainController is present, and the gems
            // are already added either way.
            GameObject MainObj = GameObject.Find("MainController");
            if (MainObj != null)
            {
                csMainGameController MainController = MainObj.GetComponent<csMainGameController>();
                MainController.RefreshCharge();
            }

        }
    }

    //InApp ANDROID
    //PURCHASE SECTION

    //------------------------------
    static private void OnBillingConnected(BillingResult result)
    {
        // Unsubscribe to prevent this code run twice in case there is are 2 MonoBehavior scripts in scene
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        // On success, product details are requested, which leads to OnRetrieveProductsFinised. On
        // failure nothing more happens, so mPriceInfo stays empty and _isInited stays false.
        if (result.IsSuccess)
        {
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
        }
        else
        {
        }
    }

    //
    //------------------------------
    static private void OnRetrieveProductsFinised(BillingResult result)
    {

        if (result.IsSuccess)
        {
            // The ready flag is set before the prices are copied. A caller reading it right after
            // may see the flag before every entry is filled.
            _isInited = true;



            foreach (GoogleProductTemplate tmpProduct in AndroidInAppPurchaseManager.Client.Inventory.Products)
            {
                // The handler is static, so it reaches the price map through GetInstance. Entries
                // are overwritten per SKU.
                GetInstance().mPriceInfo[tmpProduct.SKU] = tmpProduct.LocalizedPrice;
            }
        }
        else
        {

        }
    }

    /// <summary>
    /// Raises the product purchased event.
    /// </summary>
    //------------------------------
    static private void OnProductPurchased(BillingResult result)
    {
        // A successful purchase is consumed at once. Nothing is granted here; the grant waits for
        // OnProductConsumed and the server check.
        if (result.IsSuccess)
        {
            OnProcessingPurchasedProduct(result.Purchase);

        }
        else
        {
            string _responseCode = result.Response.ToString();

            // Only the first character of the response text is compared, so any response whose
            // string form begins with "7" takes the branch below.
            string _resultCode = _responseCode.Substring(0, 1);


            //ITEM_ALREADY_OWNED - AFTER JOB PROCESSING
            if (_resultCode == "7")
            {
                // Consuming an already owned SKU lets it be bought again. The consume result then
                // goes through OnProductConsumed and server verification like a fresh purchase.
                AndroidInAppPurchaseManager.Client.Consume(result.Purchase.SKU);
            }

        }
    }

    //------------------------------
    static private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        // Or ask billing manager to consume product 
        //누구나 자유롭게 구매할 수 있는 무한 아이템은 이렇게 처리 
        AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);
    }

    /// <summary>
    /// Raises the product consumed event.
    /// </summary>
    //------------------------------
	static private void OnProductConsumed(BillingResult result)
	{
		// Only a successful consume sends the order to verification; a failed consume grants
		// nothing and is not retried here.
		if(result.IsSuccess) {
			OnProcessingConsumeProduct(result.Purchase);

		} else {

		}
	}
	//------------------------------
	static private void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
	{

		// These four keys are exactly the ones CheckSolrofenServer reads; a key missing from the
		// map would be sent as an empty string.
		Dictionary<string, string> tmpInfo	= new Dictionary<string, string>();
		tmpInfo.Add("packageName", purchase.PackageName);
		tmpInfo.Add("orderId", purchase.OrderId);
		tmpInfo.Add("productId", purchase.SKU);
		tmpInfo.Add("purchaseToken", purchase.Token);

		// GetInstance is needed because this handler is static, while the coroutine has to run on
		// the component.
		GetInstance().CheckInappVerify(tmpInfo);
	}

	public void CheckInappVerify(Dictionary<string, string> _info)
	{
        // The coroutine lives on this persistent object, so a scene change does not interrupt the
        // verification request.
        StartCoroutine(CheckSolrofenServer(_info));
        return;

    }

    public IEnumerator CheckSolrofenServer(Dictionary<string, string> _info)
    {
        Debug.Log("Alex CheckSolrofenServer");
		Dictionary<string, string> container	= _info;
		// Each missing key falls back to an empty string, so the form always carries all four
		// fields.
		string packageName	= container.ContainsKey("packageName")? container["packageName"]: string.Empty;
		string productId	= container.ContainsKey("productId")? 	container["productId"]: string.Empty;
		string purchaseToken = container.ContainsKey("purchaseToken")? container["purchaseToken"]: string.Empty;
		string orderId		= container.ContainsKey("orderId")? 	container["orderId"]: string.Empty;

		WWWForm form = new WWWForm ();
		form.AddField ("packageName", 	packageName);
		form.AddField ("productId",  	productId);
		form.AddField ("purchaseToken", purchaseToken);
		form.AddField ("orderId", 		orderId);
		// Adds the player's cloud key and the Android bundle id, so the server can tie the order
		// to a user and an app.
		form.AddField ("usercode",		csStringUtill.GetUniqueKeyCloud());
		form.AddField ("bundleID",		csStringUtill.ANDROID_Bundle_ID);
		
        WWW www = new WWW("https://inapp.game.example/android/inapp_verification_regist.php", form);

        yield return www;

        Debug.Log("Alex==================================== " + www.text.ToString());
        string xmlString = www.text.ToString();

        System.Xml.XmlDocument xmlDoc = new XmlDocument();
        // Turns off the resolution of external DTDs and entities, as in CheckCPIStateFromServer.
        xmlDoc.XmlResolver = null;
		
		// LoadXml throws XmlException on a malformed reply, which ends this coroutine with no
		// grant and no record.
		xmlDoc.LoadXml(xmlString);
		
		System.Xml.XmlNode rootNode = xmlDoc.DocumentElement;

		Dictionary<string, string> resultContainer	= new Dictionary<string, string>();
		
		// Each child element's name becomes a key and its inner XML the value; for example,
		// <r><error>0</error><productId>salarywarrior_inapp_5500</productId></r> gives error "0"
		// and productId "salarywarrior_inapp_5500". A repeated element name makes Add throw.
		if(rootNode.HasChildNodes) {
			XmlNodeList childs = rootNode.ChildNodes;
			for(int i =0; i < childs.Count; i++) {
				
				//child node == product
				string key		= childs[i].Name;
				string value	= childs[i].InnerXml;
				
				resultContainer.Add(key, value);
			}
		}


		// ANDROID VERIFY CODE
		string errorState = resultContainer["error"];
		
        //ERROR IS 0 (DISPATCH_PURCHASE)
        if (errorState == "0") {
			// A reply with error "0" dispatches the productId returned by the server, not the one
			// that was sent. A reply without that element throws KeyNotFoundException.
			string result_productId = resultContainer["productId"];
			DisPatchPurchase (result_productId);
 
        // ERROR IS 1
        } else {

			// Any error value other than "0" passes the order id from the reply to
			// csInAppItemManager and grants nothing.
			string result_orderId = resultContainer["orderId"];

            csInAppItemManager.GetInstance().AddItemKey (result_orderId);
		}
    }

	//----------------
    public IEnumerator InappRewardSetData()
    {
        string UserCode = csStringUtill.GetUniqueKeyCloud();

        // The report is skipped when there is no cloud user key.
        if (UserCode != string.Empty)
        {
            WWWForm form = new WWWForm();

            form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
            form.AddField("event_type", "inapp");
            form.AddField("data_type", "data");
            // mChargePoint is read here, before the first yield. StartCoroutine runs this part at
            // once, so the value set by DisPatchPurchase is the one sent.
            form.AddField("data", mChargePoint);

            WWW www = new WWW("http://api.game.example:8888/event_accumulate/setData", form);

            yield return www;

            // Any non-empty reply counts as success: the pending charge value is cleared and the
            // charge popup is restarted if it is open.
            if (www.text != string.Empty)
            {
                Debug.Log("InappChargeSetData Success");
                mChargePoint = string.Empty;


                //POPUP 체크 
                GameObject Main = GameObject.Find("MainController");
                csMainGameController MainController = null;
                if (Main != null)
                {
                    MainController = Main.GetComponent<csMainGameController>();
                }

                // CustomStart runs only when the shop controller and its charge popup both exist
                // in the popup chain.
                if (MainController.mPopupController.mShopController != null)
                {
                    if (MainController.mPopupController.mShopController.mChargeController.mInappChargePopup != null)
                    {
                        MainController.mPopupController.mShopController.mChargeController.mInappChargePopup.CustomStart();
                    }
                }

            }
        }
    }

    // INAPP PURCHASE -
    //---------------------
    private void DisPatchPurchase(string _productKey)
    {

        Debug.Log("Alex DisPatchPurchase   == > " + _productKey);
		// Every dispatched id, including one that matches no branch below, is reported as a
		// purchase before any grant.
		CheckPurchaseAdBrix (_productKey);

        // MainController can stay null here; the package branches check it before showing their
        // message.
        GameObject Main = GameObject.Find("MainController");
        csMainGameController MainController = null;
        if (Main != null)
        {
            MainController = Main.GetComponent<csMainGameController>();
        }

        // Each gem pack follows the same steps: set the charge value and start the report, track
        // it with its price string, count one purchase, add gems, then refresh. For example, 5500
        // gives 50 gems, 20000 gives 220 gems and 1 box, and 70000 gives 900 gems and 3 boxes.
        if (_productKey == "salarywarrior_inapp_5500")
        {

            //------
            mChargePoint = "50";
            // Starting the coroutine right after the assignment locks in this pack's charge value
            // for the report.
            StartCoroutine(InappRewardSetData());
            //------

            csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "5500");
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "50", false);

            MainController.RefreshCharge();
        }
        else if (_productKey == "salarywarrior_inapp_20000")
        {

            //------
            mChargePoint = "220";
            StartCoroutine(InappRewardSetData());
            //------

            csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "20000");
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "220", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "1", false);

            MainController.RefreshCharge();
        }
        else if (_productKey == "salarywarrior_inapp_70000")
        {

            //------
            mChargePoint = "900";
            StartCoroutine(InappRewardSetData());
            //------

            csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "70000");
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "900", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "3", false);

            MainController.RefreshCharge();
        }
        else if (_productKey == "salarywarrior_inapp_95000")
        {

            //------
            mChargePoint = "1600";
            // The 95000 pack gives 1600 gems and 6 boxes, and it also refreshes the open charge
            // list so its state is updated at once.
            StartCoroutine(InappRewardSetData());
            //------

            csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "95000");
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "1600", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "6", false);

            MainController.RefreshCharge();

            // The charge list is refreshed only while the shop is open; otherwise the next open
            // shows the new state.
            if (MainController.mPopupController.mShopController != null)
                MainController.mPopupController.mShopController.mChargeController.Refresh();

        }
        else if (_productKey == "salarywarrior_inapp_5500_bonus")
        {

            //------
            mChargePoint = "50";
            // Bonus packs report the same charge value and tracking price as their base pack but
            // add twice the gems: 100, 440, 1800 and 3200 instead of 50, 220, 900 and 1600.
            StartCoroutine(InappRewardSetData());
            //------

            csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "5500");
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);

            // Each bonus pack sets its own ShopEvent_Type flag, numbered 1 to 4, to "Y".
            csPlayerSecure.GetInstance().SetString("ShopEvent_Type_1", "Y");

            MainController.RefreshCharge();

            if (MainController.mPopupController.mShopController != null)
                MainController.mPopupController.mShopController.mChargeController.Refresh();
        }
        else if (_productKey == "salarywarrior_inapp_20000_bonus")
        {

            //------
            mChargePoint = "220";
            StartCoroutine(InappRewardSetData());
            //------

            csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "20000");

            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "440", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "1", false);

            csPlayerSecure.GetInstance().SetString("ShopEvent_Type_2", "Y");

            MainController.RefreshCharge();

            if (MainController.mPopupController.mShopController != null)
                MainController.mPopupController.mShopController.mChargeController.Refresh();
        }
        else if (_productKey == "salarywarrior_inapp_70000_bonus")
        {

            //------
            mChargePoint = "900";
            StartCoroutine(InappRewardSetData());
            //------

            csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "70000");
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "1800", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "3", false);

            csPlayerSecure.GetInstance().SetString("ShopEvent_Type_3", "Y");

            MainController.RefreshCharge();

            if (MainController.mPopupController.mShopController != null)
                MainController.mPopupController.mShopController.mChargeController.Refresh();
        }
        else if (_productKey == "salarywarrior_inapp_95000_bonus")
        {

            //------
            mChargePoint = "1600";
            StartCoroutine(InappRewardSetData());
            //------

            csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "95000");

            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "3200", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "6", false);

            csPlayerSecure.GetInstance().SetString("ShopEvent_Type_4", "Y");

            MainController.RefreshCharge();

            if (MainController.mPopupController.mShopController != null)
                MainController.mPopupController.mShopController.mChargeController.Refresh();
        }
        else if (_productKey == "salarywarrior_package_month")
        {

            // Package products are granted by the InAppItemController's Listener. Tracking and the
            // grant both happen only when that object is active.
            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "5500");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                // Without the item controller, the player only sees a system message, and this
                // method grants nothing for the package.
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_package_starting")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "8800");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_package_legend")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "75000");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_package_rank_s")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "15000");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_package_rank_ss")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "40000");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_package_honor")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "75000");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_package_devilbox")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
				csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "95000");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_package_autoboxopen")
        {
            //------
            mChargePoint = "100";
            // The auto-open pack reports 100 as its charge value, adds 100 gems, and sets both the
            // event slot and the auto-open flags before AutoBoxOpenStart.
            StartCoroutine(InappRewardSetData());
            //------

			csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "3300");
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);
            csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");
            csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");

            MainController.RefreshCharge();
            MainController.AutoBoxOpenStart();

            // Refreshes the event list, not the charge list, so the bought slot shows as taken
            // while the shop is open.
            if (MainController.mPopupController.mShopController != null)
                MainController.mPopupController.mShopController.mEventPopupController.RefreshList();
        }
        else if (_productKey == "salarywarrior_package_xmas2016")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "75000");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_package_rank_ss3")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "50000");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_package_rank_ss6")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "110000");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_package_draon_item")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "5500");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_pet_conure7")
        {

            // Pet products use the same package path as above, each with its own tracking price.
            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
				csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "3300");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_pet_conure14")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "9900");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_pet_hawk7")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
                csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "5900");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
        else if (_productKey == "salarywarrior_pet_hawk30")
        {

            GameObject tempInApp = GameObject.Find("InAppItemController");

            if (tempInApp != null)
            {
				csSolrofenFacebookManager.GetInstance().InAppFaceBookTracking(_productKey, "15000");
                tempInApp.GetComponent<csInAppItemController>().Listener(_productKey);
            }
            else
            {
                if (MainController != null)
                {
                    MainController.ShowSysMessage(LO.UILabelString("Text_1_339"), 3.0f);
                }
            }
        }
    }
    public string GetPriceInfo(string _itemkey)
    {
        string returnText = string.Empty;

		returnText = _itemkey;

        // Ids must match the store SKU exactly; until a price has been retrieved, callers get
        // "Wait.." instead of a price.
        if (mPriceInfo.ContainsKey(returnText))
        {
            return mPriceInfo[returnText];
        }
        else
        {
            return "Wait..";
        }
    }



    // IN_APP_PURCHASE 구현부 (Android_2) IOS


    public void initIOS_InApp()
    {
    }

    // Handle restore
    public void RestoreIphone()
    {
    }

    private void UnlockProducts(string productIdentifier)
    {
        // Routes the verified iOS id through the suffix stripping before the shared grant logic.
        IOS_DisPatchPurchase(productIdentifier);
    }

    //------------------------------
    public void CheckVerificationIOS_InApp(IOSStoreKitResult response)
    {
        Debug.Log("========================================================================");
        Debug.Log("=====>>CheckVerificationIOS_InApp: " + response.Receipt);
        Debug.Log("=====>>CheckVerificationIOS_InApp: ios");
        Debug.Log("=====>>CheckVerificationIOS_InApp: " + response.ProductIdentifier);
        Debug.Log("=====>>CheckVerificationIOS_InApp: " + response.TransactionIdentifier);
        Debug.Log("=====>>CheckVerificationIOS_InApp: TEST");
        Debug.Log("=====>>CheckVerificationIOS_InApp: ");


        // These field names differ from the Android form (productid and orderid, lowercase), and
        // the id is sent as uid.
        WWWForm form = new WWWForm();

        form.AddField("receipt", response.Receipt);
        form.AddField("productid", response.ProductIdentifier);
        form.AddField("orderid", response.TransactionIdentifier);
        form.AddField("uid", csStringUtill.GetUniqueKeyCloud());
        form.AddField("bundleID", csStringUtill.IOS_Bundle_ID);

        // The POST starts at once, and the coroutine below waits for and reads its reply.
        StartCoroutine(CheckVerificationIOS_Solrofen(new WWW("https://ad.game.example/ios/inapp_verificationNEW.php", form)));
    }

    //우리서버로 결제정보를 한번 더 보내주자.
	public IEnumerator CheckVerificationIOS_Solrofen(WWW _www)
	{
		// Yields each frame until the request is done, then reads the text without checking for an
		// error.
		while(!_www.isDone){ yield return _www;	}

		string resultText = _www.text;

		Debug.Log("CheckVerificationIOS_Solrofen:" + resultText);


		JSONObject j = new JSONObject(resultText);
		// The iOS reply is JSON, and its keys are lowercase, so "productid" here corresponds to
		// "productId" in the Android XML.
		Dictionary<string, string> resultContainer = j.ToDictionary();

		Debug.Log("CheckVerificationIOS_Solrofen:" + resultContainer["productid"]);

		// Only error "0" unlocks the product; any other value is logged and grants nothing.
		if (resultContainer["error"] == "0")
		{
			UnlockProducts(resultContainer["productid"]);
		}
		else
		{

			Debug.Log("결제 실 패 ");

		}

	}

    private void OnTransactionComplete(IOSStoreKitResult response)
    {
        Debug.Log("OnTransactionComplete: " + response.ProductIdentifier);
        Debug.Log("OnTransactionComplete: state: " + response.State);
        // Restored transactions take the same verification path as new purchases, so a restore
        // that the server accepts is dispatched and granted again.
        switch (response.State)
        {
            case InAppPurchaseState.Purchased:
            {
                CheckVerificationIOS_InApp(response);
                break;
            }

            case InAppPurchaseState.Restored:
            {
                CheckVerificationIOS_InApp(response);
                break;
            }

            // Deferred purchases wait for approval, so nothing is sent until a later Purchased
            // state arrives.
            case InAppPurchaseState.Deferred:
            	{ //iOS 8
            	break;
            	}

            case InAppPurchaseState.Failed:
            {
                Debug.Log("Transaction failed with error, code: " + response.Error.Code);
                Debug.Log("Transaction failed with error, description: " + response.Error.Description);
                break;
            }

            default: break;
        }
		
        // A failure is logged a second time here with the code and description on one message.
        if (response.State == InAppPurchaseState.Failed)
        {
            Debug.Log("Transaction Failed\nError code: " + response.Error.Code + "\nError description:" + response.Error.Description);
        }
        else
        {
			
        }
    }

    private void OnRestoreComplete(IOSStoreKitRestoreResult res)
    {
		
        // Shows only a native result popup; the restored items themselves arrive through
        // OnTransactionComplete.
        if (res.IsSucceeded)
        {
            Debug.Log("Success Restore Compleated");
            IOSNativePopUpManager.showMessage("Success", "Restore Compleated");
        }
        else
        {
            Debug.Log("Error: "+ res.Error.Code + res.Error.Description);
            IOSNativePopUpManager.showMessage("Error: ", res.Error.Code + res.Error.Description);
        }
    }

    private static void HandleOnVerificationComplete(IOSStoreKitVerificationResponse response)
    {
        // Only logs the verification JSON; it does not grant anything.
        Debug.Log("ORIGINAL JSON HandleOnVerificationComplete: " + response.originalJSON);
    }

    private void OnStoreKitInitComplete(ISN_Result result)
    {
        if (result.IsSucceeded)
        {
            Debug.Log("StoreKit Init Succeeded Available products count: " + ISN_Singleton<IOSInAppPurchaseManager>.instance.products.Count.ToString());

            // iOS prices go into the same mPriceInfo map, keyed by product id, so GetPriceInfo
            // works the same on both platforms.
            foreach (IOSProductTemplate tpl in ISN_Singleton<IOSInAppPurchaseManager>.instance.products)
            {
                string ketStr = tpl.LocalizedPrice;
                string keyStr = tpl.Id;

                mPriceInfo[keyStr] = ketStr;
                Debug.Log("IOS_PriceInfo :" + keyStr + "---->" + ketStr);
            }

        }
        else
        {
            Debug.Log("StoreKit Init Failed Error code: " + result.Error.Code.ToString() + "\nError description:" + result.Error.Description);
        }
    }

    // ANDROID END

    //IOS InApp Purchase Interface Event Connect function
    //----------------------------
    public void IphonePurchaseState(bool _isStart)
    {
        //INDICATOR ON -> PURCHASE START
        if (_isStart == true)
        {
            // A true value shows the spinner for a purchase in progress, and false hides it.
            ShowIndicator();

            //INDICATOR OFF -> PURCHASE OFF
        }
        else
        {
            HideIndicator();
        }

    }
    public void ShowIndicator()
    {
        // A backup hide is scheduled by name 10 seconds ahead, so the spinner goes away even if no
        // false call ever arrives.
        Invoke("HideIndicator", 10f);

        Handheld.StartActivityIndicator();
    }
    public void HideIndicator()
    {
		// An extra call is possible, because both the timed Invoke and IphonePurchaseState(false)
		// can hide the spinner.
		Handheld.StopActivityIndicator();
    }



    //--------------------------
    private void IOS_DisPatchPurchase(string _productKey)
  {
        // Removes every "_Global" substring, so iOS ids map onto the Android keys; for example,
        // "salarywarrior_inapp_5500_Global" becomes "salarywarrior_inapp_5500".
        string DisPatchStr = _productKey.Replace("_Global", string.Empty);

        Debug.Log("IOS_DisPatchPurchase :" + DisPatchStr);

        DisPatchPurchase(DisPatchStr);
    }

    //IOS EvnetLocal_Noti
    public void SetLocalPushIOS(int _id, string _time, string _msg)
    {
        // Passes the id, time and message, with empty strings and 0 for the remaining arguments.
        LiveOpsPluginIOS.LiveOpsRegisterLocalPushNotification(_id, _time, _msg, string.Empty, string.Empty, 0, string.Empty);
    }
}
