// Stand-ins for the two ad services, which are not here. GoogleMobileAds.Api (AdMob): a load gives a
// blank ad, Show prints a line, an interstitial is used up when shown. ChartboostSDK: there is no ad
// network, so caching finds no ad and raises didFailToLoadInterstitial; no interstitial is ever ready.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize ();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build ()
			{
				return new AdRequest ();
			}
		}
	}

	public class BannerView
	{
		AdPosition position;
		bool loaded;

		public BannerView (string adUnitId, AdSize size, AdPosition position)
		{
			this.position = position;
		}

		public void LoadAd (AdRequest request)
		{
			loaded = true;
		}

		public void Show ()
		{
			if (loaded)
				Console.WriteLine ("ad: banner at the " + position.ToString ().ToLower ());
		}

		public void Hide ()
		{
			Console.WriteLine ("ad: banner hidden");
		}
	}

	public class InterstitialAd
	{
		bool loaded;

		public InterstitialAd (string adUnitId) { }

		public void LoadAd (AdRequest request)
		{
			loaded = true;
		}

		public bool IsLoaded ()
		{
			return loaded;
		}

		public void Show ()
		{
			if (loaded)
				Console.WriteLine ("ad: AdMob interstitial");
			loaded = false;
		}
	}
}

namespace ChartboostSDK
{
	public enum CBImpressionError { NoAdFound }

	public class CBLocation
	{
		public static readonly CBLocation GameOver = new CBLocation ();
	}

	public static class Chartboost
	{
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static void cacheInterstitial (CBLocation location)
		{
			didFailToLoadInterstitial?.Invoke (location, CBImpressionError.NoAdFound);
		}

		public static bool hasInterstitial (CBLocation location)
		{
			return false;
		}

		public static void showInterstitial (CBLocation location) { }
	}
}
