// Stand-in for the IGAWorks plug-ins (IgaworksUnityPluginAOS: Adbrix analytics, LiveOps popups and
// pushes, Adpopcorn offerwall; LiveOpsPluginIOS): no ads, popups or offerwall are shown and no
// reward is ever given; tracking goes nowhere.
public class IgaworksUnityPluginAOS
{
	public static class Common
	{
		public static void setUserId(string userId)
		{
		}

		// Confirms a reward the offerwall gave; the offerwall never gives one here.
		public static void didGiveRewardItem(string campaignKey, string rewardKey)
		{
		}
	}

	public static class Adbrix
	{
		public static void buy(string name)
		{
		}

		public static void retention(string name)
		{
		}
	}

	public static class LiveOps
	{
		public static void initialize()
		{
		}

		public static void showPopUp(string spaceKey)
		{
		}

		public static void cancelClientPushEvent(int eventId)
		{
		}
	}

	public static class Adpopcorn
	{
		public static void openOfferwall()
		{
		}
	}
}

public static class LiveOpsPluginIOS
{
	public static void LiveOpsRegisterLocalPushNotification(int localPushId, string date, string body, string button, string soundName, int badgeNumber, string customPayload)
	{
	}
}
