// Stand-in for the ad service: it shows no ads, it only logs what would be shown.
using UnityEngine;

public class K_AdmobCtrl
{
    public static K_AdmobCtrl instance = new K_AdmobCtrl();

    public void ShowBanner()
    {
        Log("banner shown");
    }

    public void HideBanner()
    {
        Log("banner hidden");
    }

    public void ShowInterstitial()
    {
        Log("interstitial shown");
    }

    // Nothing shows once the player has bought no-ads.
    private void Log(string message)
    {
        if (!K_ClientData.instance.isBuyNoAdmob)
        {
            Debug.Log("[Ads] " + message);
        }
    }
}
