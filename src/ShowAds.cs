/*
 * Drives Google Mobile Ads through static state. loadAds creates a top banner that shows itself
 * once loaded, and preloads an interstitial. loadInterstitial and ShowInterstitial use that same
 * interstitial field, so loadAds has to run before either of them.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class ShowAds : MonoBehaviour 
{
	public static AdRequest req, interstitialReq;
	public static BannerView bannerView;
	public static InterstitialAd interstitial;
	// Use this for initialization
	void Start () 
	{

	}

	public static void loadAds()
	{
		bannerView = new BannerView("YOUR_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Top);
		req = new AdRequest.Builder().Build();

		bannerView.LoadAd(req);

		bannerView.AdLoaded += (object sender, EventArgs e) =>{

			bannerView.Show();
		};


		interstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
		interstitialReq = new AdRequest.Builder().Build();
		interstitial.LoadAd(interstitialReq);
	}

	public static void loadInterstitial()
	{
		interstitialReq= new AdRequest.Builder().Build();
		interstitial.LoadAd(interstitialReq);
	}

	public static void ShowInterstitial()
	{
		interstitial.Show();
	}
}
