// Stand-in for the TnkAd SDK (TnkAd.Plugin): no interstitials or offerwall are shown and no points
// are ever earned. The game names no object that would receive its point answers.
namespace TnkAd
{
	public class Plugin
	{
		static Plugin sInstance;

		public static Plugin Instance
		{
			get
			{
				if (sInstance == null)
					sInstance = new Plugin();
				return sInstance;
			}
		}

		public void applicationStarted()
		{
		}

		public void setUserName(string userName)
		{
		}

		public void prepareInterstitialAd(string logicName)
		{
		}

		public void showInterstitialAd()
		{
		}

		public void showAdList()
		{
		}

		// Asks for the player's points; there is no object of that name to take the answer.
		public void queryPoint(string handlerName)
		{
		}
	}
}
