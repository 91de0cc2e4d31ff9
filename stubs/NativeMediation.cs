// Stand-in for the NativeMediation ad plug-in, which is not rebuilt: no ad network is asked; each ad and toast is
// logged, and a rewarded video completes at once, reported back as the plug-in's callback would.
using UnityEngine;

public class NativeMediation
{
	static NativeMediation _instance;
	public static NativeMediation getInstance => _instance ??= new NativeMediation();

	public bool isRewardedVideAvailable = true;

	public void ShowInterstitialAd() => Debug.Log("Ad: interstitial shown");

	public void ShowChartboostCrossPromotionInterstitial() => Debug.Log("Ad: cross-promotion interstitial shown");

	public void ShowRewardedVideo()
	{
		Debug.Log("Ad: rewarded video shown");
		AdsManager.getInstance.OnCompleteRewardedVideoEvent();
	}

	public void ShowNativeToast(string text) => Debug.Log("Toast: " + text);
}
