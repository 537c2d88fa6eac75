// Stand-in for the Tapjoy SDK (TapjoyUnity.Tapjoy, TJPlacement): there is no offerwall here, so no
// placement content ever arrives, the balance is always 0 and there is nothing to spend; the game
// subscribes to none of its answers.
namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static void GetCurrencyBalance()
		{
		}

		public static void SpendCurrency(int amount)
		{
		}
	}

	public class TJPlacement
	{
		TJPlacement()
		{
		}

		public static TJPlacement CreatePlacement(string placementName)
		{
			return new TJPlacement();
		}

		// Content never arrives: there is no Tapjoy service to send it.
		public bool IsContentReady()
		{
			return false;
		}

		public void RequestContent()
		{
		}

		public void ShowContent()
		{
		}
	}
}
