// Stand-in for the ads service: no ad SDK. It records that a banner was asked for.
public class Ads0Manager
{
	public static bool isAdsDebug = false;
	public static Ads0Manager instance = new Ads0Manager();

	public int bannerRequests;

	public void ShowBanner()
	{
		bannerRequests++;
	}
}
