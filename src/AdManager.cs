/*
 * Runs the app's banner and interstitial ads with the Google Mobile Ads SDK. Start creates both
 * ads, wires their load events and requests them. The load handlers record success in the shared
 * AdmobModel flags, which ShowBanner and ShowInterstital check before showing anything. A loaded
 * banner is shown right away, and every closed interstitial triggers a new request so another one
 * is ready.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;

public class AdManager : MonoSingleton<AdManager> {

	public AdmobModel admob;
	BannerView bannerView;
	InterstitialAd interstitial;
	/// <summary>
	/// Listeners notified through OnBannerShow each time ShowBanner actually shows the banner.
	/// </summary>
	public List<IBannerShow> admobAffectedObjected = new List<IBannerShow>();

	// Use this for initialization
	void Start () {
		bannerView = new BannerView(admob.GetBannerId(), AdSize.SmartBanner, AdPosition.Bottom);
		bannerView.OnAdLoaded += HandleOnAdLoaded;
		bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		LoadBanner ();

		// Create an interstitial.
		interstitial = new InterstitialAd(admob.GetInterstitialId());
		// Register for ad events.
		interstitial.OnAdLoaded += HandleOnInterstitalLoaded;
		interstitial.OnAdFailedToLoad += HandleOnInterstitalFailedToLoad;
		interstitial.OnAdClosed += HandleOnInterstitalClosed;
		LoadInterstital ();
	}

	public void LoadBanner()
	{
		// Create an ad request.
		AdRequest adRequest = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
		// Load the banner with the request.
		bannerView.LoadAd(adRequest);
	}

	public void ShowBanner()
	{
		// Does nothing until a banner load has succeeded, so listeners are not told about a banner
		// that is not there.
		if (admob.isBannerLoaded) {
			bannerView.Show ();

			foreach (var item in admobAffectedObjected) {
				item.OnBannerShow ();
			}
		}
	}

	public void HideBanner()
	{		
		bannerView.Hide ();
	}

	public void LoadInterstital( )
	{
		// Create an ad request.
		AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}

	public void ShowInterstital( )
	{
		if (admob.isInterstitalLoaded) {
			interstitial.Show ();
		}

	}

	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		print("OnAdLoaded event received.");
		admob.isBannerLoaded = true;
		// Showing from the load callback makes the banner appear as soon as it arrives, without a
		// separate call.
		ShowBanner ();
	}
	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("banner Failed to load: " + args.Message);
		admob.isBannerLoaded = false;
	}

	public void HandleOnInterstitalLoaded(object sender, EventArgs args)
	{
		print("OnAdLoaded event received.");
		admob.isInterstitalLoaded = true;
	}

	public void HandleOnInterstitalFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("Interstitial Failed to load: " + args.Message);
		admob.isInterstitalLoaded = false;
	}

	public void HandleOnInterstitalClosed(object sender, EventArgs args)
	{
		print("HandleOnInterstitalClosed");
		// Requests the next interstitial as soon as one is closed.
		LoadInterstital ();
	}
}
