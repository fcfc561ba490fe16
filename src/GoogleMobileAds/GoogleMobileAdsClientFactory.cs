namespace GoogleMobileAds
{
    using GoogleMobileAds.Common;

    class GoogleMobileAdsClientFactory
    {
        internal static IGoogleMobileAdsInterstitialClient GetGoogleMobileAdsInterstitialClient(IAdListener listener)
        {
            #if UNITY_EDITOR
            return GoogleMobileAds.Editor.GoogleMobileAdsClientFactory.BuildInterstitialClient(listener);
            #elif UNITY_ANDROID
            return new GoogleMobileAds.Android.AndroidInterstitialClient(listener);
            #elif UNITY_IPHONE
            return new GoogleMobileAds.iOS.IOSInterstitialClient(listener);
            #else
            return null;
            #endif
        }

        internal static IGoogleMobileAdsBannerClient GetGoogleMobileAdsBannerClient(IAdListener listener)
        {
            #if UNITY_EDITOR
            return GoogleMobileAds.Editor.GoogleMobileAdsClientFactory.BuildBannerClient(listener);
            #elif UNITY_ANDROID
            return new GoogleMobileAds.Android.AndroidBannerClient(listener);
            #elif UNITY_IPHONE
            return new GoogleMobileAds.iOS.IOSBannerClient(listener);
            #else
            return null;
            #endif
        }
    }
}
