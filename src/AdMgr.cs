using Ads;

namespace Game
{
    /// <summary>
    /// Shows the game's ads through the ad service.
    /// </summary>
    public class AdMgr
    {
        public void ShowBaner()
        {
            AdService.ShowBanner();
        }

        public void ShowInterstitial()
        {
            AdService.ShowInterstitial();
        }

        public void ShowVideo()
        {
            AdService.ShowVideo();
        }
    }
}
