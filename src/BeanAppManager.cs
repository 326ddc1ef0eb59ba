/*
 * Requests interstitial and banner ads around game starts and keeps a count of starts since an
 * interstitial was last available. Awake subscribes to the game-start event and to the ad
 * manager's availability events. Each start requests an interstitial and reports the count as a
 * segmentation value. From the second game on, it also requests a bottom banner while none is
 * showing, unless ads were removed by purchase.
 */
using System;
using FyberPlugin;
using UnityEngine;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using DalmeTor.OneTapUI;
using Random = UnityEngine.Random;

public class BeanAppManager : MonoBehaviour
{
	public int m_gamesPlayedUntilAd = 5;
	private int m_gamesPlayed;
	/// <summary>
	/// Reset to zero whenever the ad manager reports an interstitial available.
	/// </summary>
	private int m_gamesWithoutInterstitial;
	/// <summary>
	/// Set when a banner arrives and never cleared here, so banner requests stop after the first
	/// one.
	/// </summary>
	private bool m_isShowingBanner;
	private float m_delayToStartBanner = 6.0f;

	private void Awake()
	{
		OneTapManager.Instance.OnGameStarted += OnGameStartPressed;
		PriraRen.Skeleton.AdManager.Instance.OnInterstitialAvailable += InterstitialAvailableEventHandler;
		PriraRen.Skeleton.AdManager.Instance.OnBannerAvailable += BannerAvailableEventHandler;
	}

	private void Start()
	{
		PromotionManager.Instance.TryToShowCrossPromotion(CrossPromotionPlacementEnum.APP_LAUNCH, false);
	}

	public void ShowFyberTestSuite()
	{
		IntegrationAnalyzer.ShowTestSuite();
	}

	private void OnGameStartPressed()
	{
		PriraRen.Skeleton.AdManager.Instance.SetCustomUserSegmentationValue("GamesWithoutInterstitial", m_gamesWithoutInterstitial.ToString());
		PriraRen.Skeleton.AdManager.Instance.RequestInterstitialAd("Default");

		if (!m_isShowingBanner)
		{
			if (m_gamesPlayed > 0)
			{
				if (OneTapManager.Instance.gameDataManager.HasRemovedAdsViaIAP)
				{
					GCDebug.Log("Won't start intersitial ad - remove ads IAP has been purchased");
					// Returning here also skips the increment at the end of the method.
					return;
				}

				PriraRen.Skeleton.AdManager.Instance.RequestBannerAd("Bottom_Banner", AdMobNetworkBannerSizes.BANNER);
			}
		}

		m_gamesWithoutInterstitial++;
	}

	public void GameOver()
	{
		PriraRen.Skeleton.AdManager.Instance.SetCustomUserSegmentationValue("GamesWithoutInterstitial", m_gamesWithoutInterstitial.ToString());
		m_gamesPlayed++;
	}

	private void BannerAvailableEventHandler()
	{
		m_isShowingBanner = true;

		PriraRen.Skeleton.AdManager.Instance.StartBannerAdBottom();
	}

	private void InterstitialAvailableEventHandler()
	{
		m_gamesWithoutInterstitial = 0;
	}
}
