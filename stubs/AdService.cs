// Stand-in for the ad service the game shows its banner, interstitial and video through (an ad
// network cannot be had here): it shows nothing, it records each request and logs it.
using UnityEngine;

namespace Ads
{
    public static class AdService
    {
        public static int Banners, Interstitials, Videos;

        public static void ShowBanner()
        {
            Banners++;
            Debug.Log("ad: banner");
        }

        public static void ShowInterstitial()
        {
            Interstitials++;
            Debug.Log("ad: interstitial");
        }

        public static void ShowVideo()
        {
            Videos++;
            Debug.Log("ad: video");
        }
    }
}
