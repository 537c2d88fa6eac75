/*
 * Opens the offerwalls of the free-charge popup. Every wall belongs to an outside SDK; the points
 * a wall earns come back through that SDK's own reward path in csSolrofenInAppManager (IGAWorks
 * reward items, Tapjoy currency), never through this class.
 */
using UnityEngine;

public class csSolrofenOfferwallManager
{
	private static csSolrofenOfferwallManager mInstance = null;

	private TapjoyUnity.TJPlacement mTapjoyPlacement = null;

	public static csSolrofenOfferwallManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new csSolrofenOfferwallManager();
		}
		return mInstance;
	}

	/// <summary>
	/// The TNK wall credits the user named here, so the device key is set first.
	/// </summary>
	public void ShowOfferwallTNK()
	{
		TnkAd.Plugin.Instance.setUserName(csStringUtill.GetUniqueKey());
		TnkAd.Plugin.Instance.showAdList();
	}

	public void ShowOfferwallAdPopcon()
	{
		IgaworksUnityPluginAOS.Common.setUserId(csStringUtill.GetUniqueKey());
		IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
	}

	/// <summary>
	/// The Tapjoy wall is a placement: it is shown once its content has arrived, otherwise the
	/// content is asked for and the next tap shows it.
	/// </summary>
	public void ShowOfferwallTapjoy()
	{
		if (mTapjoyPlacement == null)
		{
			mTapjoyPlacement = TapjoyUnity.TJPlacement.CreatePlacement("Offerwall");
		}

		if (mTapjoyPlacement.IsContentReady())
		{
			mTapjoyPlacement.ShowContent();
		}
		else
		{
			mTapjoyPlacement.RequestContent();
		}
	}

	/// <summary>
	/// No NAS SDK is part of this build, so the wall cannot be opened.
	/// </summary>
	public void ShowOfferwallNas()
	{
		Debug.Log("NAS offerwall is not available");
	}
}
