// Stand-in for the Google Mobile Ads plugin and its ad service, which are not rebuilt here: the
// banner and the interstitial print what they show, and their events come as the service's would.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Top }

	public class BannerView
	{
		readonly string adUnitId;
		public event EventHandler<EventArgs> AdLoaded;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }

		/// <summary>The answer comes at the next frame, after LoadAd has returned.</summary>
		public void LoadAd(AdRequest request) => Engine.nextFrame.Add(() => AdLoaded?.Invoke(this, EventArgs.Empty));

		public void Show() => Console.WriteLine("[ad] banner " + adUnitId + " shows at the top");
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		public event EventHandler<EventArgs> AdClosing, AdClosed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { }

		/// <summary>Shows the ad, which the player then closes.</summary>
		public void Show()
		{
			Console.WriteLine("[ad] interstitial " + adUnitId + " shows");
			AdClosing?.Invoke(this, EventArgs.Empty);
			AdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace GoogleMobileAds.Common
{
	public interface IAdListener { }
	public interface IGoogleMobileAdsBannerClient { }
	public interface IGoogleMobileAdsInterstitialClient { }
}
