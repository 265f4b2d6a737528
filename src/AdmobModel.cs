using System;
using UnityEngine;

/// <summary>
/// Ad unit ids by platform (placeholders) and the load state AdManager keeps.
/// </summary>
[Serializable]
public class AdmobModel
{
	public string androidBannerId = "ANDROID_BANNER_ID";
	public string androidInterstitialId = "ANDROID_INTERSTITIAL_ID";
	public string iosBannerId = "IOS_BANNER_ID";
	public string iosInterstitialId = "IOS_INTERSTITIAL_ID";

	public bool isBannerLoaded;
	public bool isInterstitalLoaded;

	public string GetBannerId()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer ? iosBannerId : androidBannerId;
	}

	public string GetInterstitialId()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer ? iosInterstitialId : androidInterstitialId;
	}
}
