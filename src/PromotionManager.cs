/*
 * Loads remote-configured cross-promotion content and shows it through registered placeholders.
 * Init waits for the remote config, either directly or through its ConfigLoaded event, and then
 * runs LoadCrossPromotions. That coroutine reads the APP_LAUNCH settings through GetData,
 * downloads the image, marks boot finished and then chains LoadMiniPromos for the numbered mini
 * promos. Placeholders register per placement and get a UI built from the default prefab;
 * ShowCrossPromotion later picks the placeholder for a placement, applies the session rules and
 * shows it. A show request made before loading ends is remembered and replayed for APP_LAUNCH once
 * the download finishes.
 */
#define SHOW_LOGS

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PromotionManager : PriraRen.Skeleton.AbstractBootInstance
{
	/// <summary>
	/// Set by Awake, or by Instance, which creates a host GameObject when none exists yet.
	/// </summary>
	private static PromotionManager s_wrapperInstance = null;
	
	private bool m_isBootFinished = false;
	private bool m_hasLoadedImages = false;
	/// <summary>
	/// Written only after a successful image download, so a placement appears here only once its
	/// texture is set.
	/// </summary>
	private Dictionary<CrossPromotionPlacementEnum, CrossPromotionData> m_promotionData = null;
	/// <summary>
	/// One placeholder per placement; a later registration for the same placement replaces the
	/// earlier one.
	/// </summary>
	private Dictionary<CrossPromotionPlacementEnum, CrossPromotionPlaceholder> m_placeholders = null;

	/// <summary>
	/// Assigned by GetMiniPromoData and again when LoadMiniPromos finishes, with textures set for
	/// options whose download succeeded.
	/// </summary>
	private MiniPromoData m_miniPromoData;
	private int loadedMiniPromos = 0;
	
	[SerializeField]
	private CrossPromotionUI m_defaultUIPrefab = null;
	
	private bool m_configIsLoaded = false;
	/// <summary>
	/// Set when a show is requested before boot finishes; LoadCrossPromotions clears it and shows
	/// APP_LAUNCH.
	/// </summary>
	private bool m_isWaitingForLoad = false;
	
	public MiniPromoData LoadedMiniPromoData
	{
		get { return m_miniPromoData; }
	}
	
	/**---------------------------------------------------------------------------------------*/

	// Public

	/**---------------------------------------------------------------------------------------*/


	public override void Init()
	{
		m_promotionData = new Dictionary<CrossPromotionPlacementEnum, CrossPromotionData>();
		m_placeholders = new Dictionary<CrossPromotionPlacementEnum, CrossPromotionPlaceholder>();

		// If the remote config is already done, loading starts now; otherwise it starts when
		// ConfigLoaded fires, since GetData reads config values.
		if(PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.IsBootFinished)
		{
			StartCoroutine(LoadCrossPromotions());
		}
		else
		{
			PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.ConfigLoaded += OnConfigLoaded;
		}
	}

	/**---------------------------------------------------------------------------------------*/
	private void Awake()
	{
		s_wrapperInstance = this;
	}

	public void TryToShowCrossPromotion(CrossPromotionPlacementEnum a_placement, bool ignoreSessionCount = false)
	{
		// Before boot finishes only the request is noted; the later replay always uses APP_LAUNCH
		// with session checks on, whatever placement or flag was passed here.
		if(IsBootFinished)
		{
			ShowCrossPromotion(a_placement, ignoreSessionCount);
		}
		else
		{
			m_isWaitingForLoad = true;
		}
	}

	/**---------------------------------------------------------------------------------------*/
	public void ShowCrossPromotion(CrossPromotionPlacementEnum a_placement, bool ignoreSessionCount = false)
	{
		if (m_promotionData == null || !m_promotionData.ContainsKey(a_placement))
		{
			GCDebug.LogWarning("[PromotionManager] - Couldn't find any promotion data for: " + a_placement);
			return;
		}

		if(m_placeholders == null || m_placeholders.Count < 1 || !m_placeholders.ContainsKey(a_placement))
		{
			GCDebug.LogWarning("[PromotionManager] - Couldn't find a placeholder, unable to show the cross promotion image.");
			return;
		}

		// Only one promotion may be visible at a time across all placeholders; a second request
		// throws rather than stacking UIs.
		foreach (KeyValuePair<CrossPromotionPlacementEnum, CrossPromotionPlaceholder> uiKeyValuePair in m_placeholders)
		{
			if(uiKeyValuePair.Value.HasVisibleUI)
			{
				throw new UnityException("[PromotionManager] - There's already a visible cross promotion!");
			}
		}
		
		CrossPromotionData data = m_promotionData[a_placement];
		if(!ignoreSessionCount)
		{
			int sessionCount = PriraRen.Skeleton.SessionManager.Instance.SessionCount;
			// Example: with DisplayFromSession 3 and SessionDisplayInterval 2, sessions 1 and 2
			// are too early, session 3 fails because 3 % 2 is 1, and sessions 4, 6 and 8 show.
			// Because GetData clamps the interval to at least 1, an interval of 1 shows on every
			// session from the start session on.
			if(sessionCount < data.DisplayFromSession || (data.SessionDisplayInterval > 0 && sessionCount % data.SessionDisplayInterval != 0))
			{
				GCDebug.Log("[PromotionManager] - Can't show cross promotion '" + a_placement + "' at session: " + sessionCount);
				return;
			}
		}

		PriraRen.Skeleton.AdManager.Instance.HideBannerAd();
		m_placeholders[a_placement].Show(data);
	}
	
	/**---------------------------------------------------------------------------------------*/
	public void RegisterPlaceholder(CrossPromotionPlaceholder a_placeholder)
	{
		// Requires Init to have run, since Init creates this dictionary; the placement the
		// placeholder reports is its key.
		m_placeholders[a_placeholder.SupportedPlacements] = a_placeholder;
		
		// Create a UI
		a_placeholder.CreateUI(m_defaultUIPrefab);
	}
	
	/**---------------------------------------------------------------------------------------*/

	// Private

	/**---------------------------------------------------------------------------------------*/
	private void OnConfigLoaded(bool isLoaded)
	{
		// The isLoaded argument is not checked, so loading starts whether or not the config load
		// succeeded.
		StartCoroutine(LoadCrossPromotions());
	}
	
	IEnumerator LoadMiniPromos()
	{
		GCDebug.Log("[PromotionManager] - Loading mini promos...");

		MiniPromoData data = GetMiniPromoData();
		// When mini promos are disabled, m_miniPromoData keeps what GetMiniPromoData stored and no
		// downloads start.
		if (!data.Enabled) yield break;

		GCDebug.Log("[PromotionManager] There are: " + data.PromoCount);

		// Options are downloaded one after another; index 0 holds the values read with config
		// suffix 1.
		for (int promoNum = 0; promoNum < data.PromoCount; ++promoNum)
		{
			var option = data.options[promoNum];
			
			GCDebug.Log("[PromotionManager] - trying to load image: " + option.ImageUrl);
			
			var www = new WWW(option.ImageUrl);
			
			var timeElapsed = 0f;
			// Elapsed time grows by the frame delta on each frame. Past a fixed 5 seconds, boot is
			// marked finished and the coroutine yields the request itself, which in Unity waits
			// until the download completes.
			while (!www.isDone)
			{
				timeElapsed += Time.deltaTime;
				
				// Don't wait too long for the load...
				if (timeElapsed > 5f)
				{
					// If configured, continue the boot...
					m_isBootFinished = true;
					
					GCDebug.Log("[PromotionManager] - Couldn't load the images in the specified time, continuing...");
					
					yield return www;
				}
				
				yield return new WaitForEndOfFrame();
			}
			
			if (www.error == null)
			{
				// Assign our texture...
				data.options[promoNum].Texture2d = www.texture;
				
				GCDebug.Log("[PromotionManager] - Image successfully loaded for mini promo " + promoNum);
			}
			else
			{
				GCDebug.LogError("[PromotionManager] - Image(s) failed to load.");
				// On failure the AdManager lock is released, as in LoadCrossPromotions.
				PriraRen.Skeleton.AdManager.Instance.Locked = false;
			}
			www.Dispose();
		}
		
		// The finished data, with any loaded textures, is stored again here after every option has
		// been tried.
		m_miniPromoData = data;
	}
	
	IEnumerator LoadCrossPromotions()
	{
		GCDebug.Log("[PromotionManager] - Loading cross promotions...");
		CrossPromotionPlacementEnum placement = CrossPromotionPlacementEnum.APP_LAUNCH;
		CrossPromotionData data = GetData(placement);
		// A disabled promotion, or a missing image URL or affirmative action, ends boot at once
		// with no download and no stored data; mini promos are not loaded on this path.
		if (!data.Enabled || data.ImageUrl.Length < 1 || data.AffirmativeAction.Length < 1)
		{
			GCDebug.Log("[PromotionManager] - Cross promotion is disabled, continuing... " + data.Enabled + " / " + data.ImageUrl + " / " + data.AffirmativeAction);
			m_isBootFinished = true;
			yield break;
		}
		
		var www = new WWW(data.ImageUrl);
		
		var timeElapsed = 0f;
		// Unlike mini promos, the wait limit here comes from the configured Timeout, counted in
		// seconds of frame time.
		while (!www.isDone)
		{
			timeElapsed += Time.deltaTime;
			
			// Don't wait too long for the load...
			if (timeElapsed > data.Timeout)
			{
				// If configured, continue the boot...
				m_isBootFinished = true;
				
				GCDebug.Log("[PromotionManager] - Couldn't load the images in the specified time, continuing...");
				
				yield return www;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		if (www.error == null)
		{
			// Assign our texture...
			data.Texture2d = www.texture;
			// Only a successful download puts the data in m_promotionData, which
			// ShowCrossPromotion requires.
			m_promotionData[placement] = data;
			
			m_hasLoadedImages = true;
			
			GCDebug.Log("[PromotionManager] - Image(s) successfully loaded.");
		}
		else
		{
			GCDebug.LogError("[PromotionManager] - Image(s) failed to load.");
			PriraRen.Skeleton.AdManager.Instance.Locked = false;
		}
		www.Dispose();

		// Boot counts as finished after success or failure, so a failed image still lets waiting
		// callers continue.
		m_isBootFinished = true;


		if(m_isWaitingForLoad)
		{
			m_isWaitingForLoad = false;
			Debug.Log("m_isWaitingForLoad so try load: ");
			// Replays the earlier request; if the image failed, ShowCrossPromotion finds no data
			// and only logs a warning.
			Instance.ShowCrossPromotion(
				CrossPromotionPlacementEnum.APP_LAUNCH,
				false);
		}
		// Mini promos start only after boot is already marked finished.
		StartCoroutine(LoadMiniPromos());
	}
	/**---------------------------------------------------------------------------------------*/
	// this function may only be called after the remote config has been loaded
	private  CrossPromotionData GetData(CrossPromotionPlacementEnum a_placement)
	{
		// Starts from any stored data for the placement, or else a fresh instance, then overwrites
		// its fields from config keys built as prefix plus name. For example, APP_LAUNCH reads
		// CrossPromo_AppLaunch_Timeout, while other placements use the bare CrossPromo_ prefix.
		CrossPromotionData data = m_promotionData.ContainsKey(a_placement) ? m_promotionData[a_placement] : new CrossPromotionData();
		
		// Load our default values, as well as any that need to be customized per the placement...
		string prefix = "CrossPromo_"; // Default (GENERIC)
		
		switch(a_placement)
		{
			case CrossPromotionPlacementEnum.APP_LAUNCH:
				prefix += "AppLaunch_";
				break;
		}
		
		// Starts as #000000 and is passed by ref so the config call can replace it.
		string backgroundColour = "#000000";
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(prefix + "Enabled", ref data.Enabled);
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(prefix + "Timeout", ref data.Timeout);
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(prefix + "StartDate", ref data.StartDate);
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(prefix + "ExpiryDate", ref data.ExpiryDate);
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(prefix + "ImageURL", ref data.ImageUrl);
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(prefix + "AffirmativeAction", ref data.AffirmativeAction);
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(prefix + "SessionDisplayInterval", ref data.SessionDisplayInterval);
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(prefix + "DisplayFromSession", ref data.DisplayFromSession);
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(prefix + "BackgroundColor", ref backgroundColour);
		
		// 0 would result in a divide-by-0 error in ShowCrossPromotion(). So just set it to something else if it's invalid.
		if(data.SessionDisplayInterval < 1)
		{
			data.SessionDisplayInterval = 1;
		}
		
		if(data.DisplayFromSession < 1)
		{
			data.DisplayFromSession = 1;
		}
		
		Color bgCol = new Color();
		// An unparsable colour string leaves BackgroundColor null instead of a colour.
		if(!ColorUtility.TryParseHtmlString(backgroundColour, out bgCol))
		{
			data.BackgroundColor = null;
		}
		else
		{
			data.BackgroundColor = bgCol;
		}
		return data;
	}
	
	
	
	private MiniPromoData GetMiniPromoData()
	{
		// Reuses the stored data when it already has options, otherwise starts fresh, and stores
		// that choice before reading any config.
		MiniPromoData data =  (m_miniPromoData.options == null || m_miniPromoData.options.Count == 0) ? new MiniPromoData() : m_miniPromoData;
		
		m_miniPromoData = data;
		
		const string PREFIX = "CrossPromo_MiniPromo_";

		string backgroundColour = "#000000";
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(PREFIX + "Enabled", ref data.Enabled);

		// When mini promos are disabled, the dates, count and options are not read.
		if (!data.Enabled) return data;
		
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(PREFIX + "StartDate", ref data.StartDate, skipVerification:true);
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(PREFIX + "ExpiryDate", ref data.ExpiryDate, skipVerification:true);
		PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(PREFIX + "PromoCount", ref data.PromoCount, skipVerification:true);

		data.options = new List<MiniPromoOption>();
		// Keys are numbered from 1: with PromoCount 2 it reads AffirmativeAction1, ImageURL1,
		// AffirmativeAction2 and ImageURL2 under the prefix, building a new list of two options on
		// each call.
		for (int num = 1; num <= data.PromoCount; ++num)
		{
			var option = new MiniPromoOption();
			
			PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(PREFIX + "AffirmativeAction" + num, ref option.AffirmativeAction, skipVerification:true);
			PriraRen.Skeleton.Analytics.Managers.RemoteConfigManager.Instance.GetConfigValue(PREFIX + "ImageURL" + num, ref option.ImageUrl, skipVerification:true);

			data.options.Add(option);
		}

		return data;
	}


	/**---------------------------------------------------------------------------------------*/

	// Getters and setters

	/**---------------------------------------------------------------------------------------*/
	public bool HasLoadedImages
	{
		// True only once the APP_LAUNCH image has downloaded without error; mini promo downloads
		// don't set it.
		get { return m_hasLoadedImages; }
	}
	
	public override bool IsBootFinished
	{
		get { return m_isBootFinished; }
	}
	
	public static PromotionManager Instance
	{
		get
		{
			if(s_wrapperInstance == null)
			{
				// AddComponent runs Awake, which also assigns the static field, so the same
				// component is returned afterwards.
				s_wrapperInstance = new GameObject("PromotionManager").AddComponent<PromotionManager>();
			}
			return s_wrapperInstance;
		}
	}
}
