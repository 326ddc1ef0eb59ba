/*
 * Wraps the Fyber plugin as a boot-time component that is also reachable as a singleton. Init
 * starts the SDK with the Android app ID and security token from AppConfigManager's global
 * settings, and OnEnable/OnDisable attach and detach the SDK's static callbacks. The Request
 * methods ask the SDK for an ad per placement. The SDK answers through AdAvailableEventHandler or
 * AdNotAvailableEventHandler, which store or clear one pending ad per format and raise this
 * class's events. The Start methods play a stored ad once and drop it, so each interstitial,
 * rewarded video or offer wall needs a fresh request. The SDK's start and finish callbacks keep
 * per-format visibility flags behind HasVisibleAds, and Locked makes each Start method refuse to
 * run.
 */
using UnityEngine;

namespace PriraRen.Skeleton
{
    /// <summary>
    /// As a boot instance it reports finished as soon as Init has called Start on the SDK; no SDK
    /// callback is awaited before boot moves on.
    /// </summary>
    public class AdManager : AbstractBootInstance
    {
        #region Static Variables
        /// <summary>
        /// Set either lazily by Instance or by Init; Init always overwrites it, so after boot it
        /// points at the boot-managed component.
        /// </summary>
        private static AdManager s_wrapperInstance;
        #endregion

        #region Publics
        /// <summary>
        /// Parameterless signature shared by the availability events; subscribers learn the format
        /// only from which event fired, never the placement.
        /// </summary>
        public delegate void AdRequestResultEventHandler();
        public event AdRequestResultEventHandler OnAdRequestFailure;
        public event AdRequestResultEventHandler OnRewardedVideoAvailable;
        public event AdRequestResultEventHandler OnRewardedVideoNotAvailable;
        public event AdRequestResultEventHandler OnOfferWallAvailable;
        public event AdRequestResultEventHandler OnOfferWallNotAvailable;
        public event AdRequestResultEventHandler OnInterstitialAvailable;
        public event AdRequestResultEventHandler OnInterstitialNotAvailable;
        public event AdRequestResultEventHandler OnInterstitialFinished;
        public event AdRequestResultEventHandler OnBannerAvailable;
        public event AdRequestResultEventHandler OnBannerNotAvailable;

        /// <summary>
        /// Separate signature for the rewarded-video outcome events raised from
        /// AdFinishedEventHandler.
        /// </summary>
        public delegate void AdEngagementEventHandler();
        public event AdEngagementEventHandler OnRewardedAdCompletedSuccessfully;
        public event AdEngagementEventHandler OnRewardedAdNotCompleted;

        /// <summary>
        /// Signature for banner interaction events, which carry none of the banner or error details
        /// the SDK passes in.
        /// </summary>
        public delegate void BannerAdEventHandler();
        public event BannerAdEventHandler OnBannerClicked;
        public event BannerAdEventHandler OnBannerError;
        public event BannerAdEventHandler OnBannerRedirectsUserFromApp;
        #endregion

        #region Privates
        // Flags
        private bool m_isInitComplete;
        /// <summary>
        /// Copied into each rewarded-video request, so changing it affects only later
        /// RequestRewardedVideoAd calls.
        /// </summary>
        private bool m_rewardedVidNotification;
        /// <summary>
        /// Copied into each offer-wall request in the same way; set it before RequestOfferWallAd.
        /// </summary>
        private bool m_closeOfferWallOnRedirect;

        // Stored Ads
        private FyberPlugin.Ad m_offerWallAd;
        /// <summary>
        /// Like the offer-wall slot above, this holds at most one ready ad. A later availability
        /// callback replaces it, and a not-available callback, the SDK start callback or the
        /// matching Start method clears it.
        /// </summary>
        private FyberPlugin.Ad m_interstitialAd;
        private FyberPlugin.Ad m_rewardedVideoAd;
        /// <summary>
        /// Unlike the other slots, the banner stays stored after it starts, because HideBannerAd,
        /// UnHideBannerAd and RemoveBannerAd all act on this same object.
        /// </summary>
        private FyberPlugin.BannerAd m_bannerAd;

        // Viewability tracking
        private bool m_offerWallVisible;
        /// <summary>
        /// These flags, together with the offer-wall flag above, are set when the SDK reports an ad
        /// started and are cleared on finish or on hide/remove. They are read only by
        /// HasVisibleAds.
        /// </summary>
        private bool m_interstitialVisible;
        private bool m_rewardedVideoVisible;
        private bool m_bannerVisible;

        // Used to track whether or not ads are active
        private bool m_locked;
        #endregion

        #region Properties
        /// <summary>
        /// True straight after Init returns; whether the SDK has actually finished starting is not
        /// tracked here.
        /// </summary>
        public override bool IsBootFinished { get { return m_isInitComplete; } }

        public static AdManager Instance
        {
            get
            {
                // If this is read before the boot sequence calls Init, a new GameObject named
                // AdManager is created with its own component, and Init later replaces this
                // reference with the boot-managed one.
                if(s_wrapperInstance == null)
                {
                    s_wrapperInstance = (new GameObject("AdManager")).AddComponent<AdManager>();
                }
                return s_wrapperInstance;
            }
        }

        /// <summary>
        /// Raised only from StartInterstitialAd, right after a stored interstitial is started; the
        /// rewarded, offer-wall and banner starts do not raise it.
        /// </summary>
        public event System.Action<AdManager> AdViewed;

        /// <summary>
        /// Write-only; the value is read when RequestRewardedVideoAd builds its request.
        /// </summary>
        public bool IsUserNotifiedAfterCompletedRewardedVideo { set { m_rewardedVidNotification = value; } }
        /// <summary>
        /// Write-only; the value is read when RequestOfferWallAd builds its request.
        /// </summary>
        public bool IsOfferWallClosedAfterUserClicksOnOffer { set { m_closeOfferWallOnRedirect = value; } }
        #endregion

        #region Override Methods
        public override void Init()
        {
            // Turns on SDK logging unconditionally, in every build.
            FyberPlugin.FyberLogger.EnableLogging(true);

            // Takes over the singleton slot, so Instance returns this component even if an earlier
            // Instance read created another one.
            s_wrapperInstance = this;

            // Requires the global settings asset to load, since its fyber section supplies both
            // the app ID and the security token passed to the SDK before Start.
            FyberPlugin.Fyber
                .With(AppConfigManager.GlobalAppSettingsInstance.fyber.m_androidFyberAppID)
                .WithSecurityToken(AppConfigManager.GlobalAppSettingsInstance.fyber.m_androidFyberSecurityToken)
                .Start();

            m_isInitComplete = true;
        }
        #endregion

        #region Internal Event Handling
        /// <summary>
        /// Subscribes to the SDK's static callbacks. OnDisable removes exactly the same handlers,
        /// so a disabled component stops receiving them and re-enabling does not add duplicates.
        /// </summary>
        void OnEnable()
        {
            FyberPlugin.FyberCallback.NativeError += FyberNativeExceptionEventHandler;
            FyberPlugin.FyberCallback.AdAvailable += AdAvailableEventHandler;
            FyberPlugin.FyberCallback.AdNotAvailable += AdNotAvailableEventHandler;
            FyberPlugin.FyberCallback.RequestFail += FailedRequestEventHandler;
            FyberPlugin.FyberCallback.AdStarted += AdStartedEventHandler;
            FyberPlugin.FyberCallback.AdFinished += AdFinishedEventHandler;
            
            FyberPlugin.FyberCallback.BannerAdClicked   += BannerClickedEventHandler;
            FyberPlugin.FyberCallback.BannerAdError     += BannerErrorEventHandler;
            FyberPlugin.FyberCallback.BannerAdLeftApplication += BannerUserRedirectEventHandler;
        }

        void OnDisable()
        {
            FyberPlugin.FyberCallback.NativeError -= FyberNativeExceptionEventHandler;
            FyberPlugin.FyberCallback.AdAvailable -= AdAvailableEventHandler;
            FyberPlugin.FyberCallback.AdNotAvailable -= AdNotAvailableEventHandler;
            FyberPlugin.FyberCallback.RequestFail -= FailedRequestEventHandler;

            FyberPlugin.FyberCallback.AdStarted -= AdStartedEventHandler;
            FyberPlugin.FyberCallback.AdFinished -= AdFinishedEventHandler;

            FyberPlugin.FyberCallback.BannerAdClicked -= BannerClickedEventHandler;
            FyberPlugin.FyberCallback.BannerAdError -= BannerErrorEventHandler;
            FyberPlugin.FyberCallback.BannerAdLeftApplication -= BannerUserRedirectEventHandler;
        }

        void FyberNativeExceptionEventHandler(string a_message)
        {
            GCDebug.Log("Fyber native exeption! Details: " + a_message);
        }

        /// <summary>
        /// Stores the ready ad in its format's slot before raising the matching Available event, so
        /// a subscriber can call the Start method from inside the event. Formats not listed in the
        /// switch are only logged.
        /// </summary>
        private void AdAvailableEventHandler(FyberPlugin.Ad a_ad)
        {
            GCDebug.Log(a_ad.AdFormat + " Ad is available for the " + a_ad.PlacementId + " placement");

            switch (a_ad.AdFormat)
            {
                case FyberPlugin.AdFormat.OFFER_WALL:
                    m_offerWallAd = a_ad;

                    if(OnOfferWallAvailable != null)
                        OnOfferWallAvailable.Invoke();
                break;

                case FyberPlugin.AdFormat.INTERSTITIAL:
                    m_interstitialAd = a_ad;

                    if (OnInterstitialAvailable != null)
                        OnInterstitialAvailable.Invoke();
                break;

                case FyberPlugin.AdFormat.REWARDED_VIDEO:
                    m_rewardedVideoAd = a_ad;

                    if (OnRewardedVideoAvailable != null)
                        OnRewardedVideoAvailable.Invoke();
                break;

                case FyberPlugin.AdFormat.BANNER:
                    // The as-cast yields null for an ad that is not a BannerAd, leaving the banner
                    // slot empty while OnBannerAvailable still fires.
                    m_bannerAd = a_ad as FyberPlugin.BannerAd;

                    if (OnBannerAvailable != null)
                        OnBannerAvailable.Invoke();
                break;
            }
        }

        /// <summary>
        /// Clears the format's slot before raising the Not Available event, so the matching Start
        /// method then reports that no ad is available.
        /// </summary>
        private void AdNotAvailableEventHandler(FyberPlugin.AdFormat a_adFormat)
        {
            GCDebug.Log(a_adFormat + " Ad not currently available");

            switch (a_adFormat)
            {
                case FyberPlugin.AdFormat.OFFER_WALL:
                    m_offerWallAd = null;
                    if (OnOfferWallNotAvailable != null)
                        OnOfferWallNotAvailable.Invoke();
                break;

                case FyberPlugin.AdFormat.INTERSTITIAL:
                    m_interstitialAd = null;
                    if (OnInterstitialNotAvailable != null)
                        OnInterstitialNotAvailable.Invoke();
                break;

                case FyberPlugin.AdFormat.REWARDED_VIDEO:
                    m_rewardedVideoAd = null;
                    if (OnRewardedVideoNotAvailable != null)
                        OnRewardedVideoNotAvailable.Invoke();
                break;

                case FyberPlugin.AdFormat.BANNER:
                    m_bannerAd = null;
                    if (OnBannerNotAvailable != null)
                        OnBannerNotAvailable.Invoke();
                break;
            }
        }

        /// <summary>
        /// Leaves every stored ad slot untouched. Subscribers get no information about which
        /// request or format failed.
        /// </summary>
        private void FailedRequestEventHandler(FyberPlugin.RequestError a_error)
        {
            // Uh Oh...
            GCDebug.Log("Ad request failed! Details: " + a_error.Description);

            if (OnAdRequestFailure != null)
                OnAdRequestFailure.Invoke();
        }

        /// <summary>
        /// The SDK reports the ad is now showing. The slot is cleared again (the Start methods have
        /// already nulled it) and the format is marked visible. The banner slot is kept for later
        /// hide, show or destroy calls.
        /// </summary>
        private void AdStartedEventHandler(FyberPlugin.Ad a_ad)
        {
            GCDebug.Log(a_ad.AdFormat + " Ad started for " + a_ad.PlacementId + " placement");
            switch (a_ad.AdFormat)
            {
                case FyberPlugin.AdFormat.OFFER_WALL:
                    m_offerWallAd = null;
                    m_offerWallVisible = true;
                break;

                case FyberPlugin.AdFormat.INTERSTITIAL:
                    m_interstitialAd = null;
                    m_interstitialVisible = true;
                break;

                case FyberPlugin.AdFormat.REWARDED_VIDEO:
                    m_rewardedVideoAd = null;
                    m_rewardedVideoVisible = true;
                break;

                case FyberPlugin.AdFormat.BANNER:
                    m_bannerVisible = true;
                break;
            }
        }

        /// <summary>
        /// Clears the visibility flag for the finished format. For rewarded videos it first raises
        /// one of the two outcome events, and for interstitials it raises OnInterstitialFinished
        /// after clearing the flag.
        /// </summary>
        private void AdFinishedEventHandler(FyberPlugin.AdResult a_result)
        {
            GCDebug.Log(a_result.AdFormat + " Ad finished. \nResult Status: " + a_result.Status + "\nMessage: " + a_result.Message);
            switch (a_result.AdFormat)
            {
                case FyberPlugin.AdFormat.OFFER_WALL:
                    m_offerWallVisible = false;
                break;

                case FyberPlugin.AdFormat.REWARDED_VIDEO:
                    // A reward is signalled only when the message equals CLOSE_FINISHED and the
                    // status is OK. Any other pair, for example OK with a different message,
                    // raises OnRewardedAdNotCompleted instead.
                    if (a_result.Message == "CLOSE_FINISHED" && a_result.Status == FyberPlugin.AdStatus.OK)
                    {
                        GCDebug.Log("Rewarded Video completed by user. Dispense reward to user");
                        if (OnRewardedAdCompletedSuccessfully != null)
                            OnRewardedAdCompletedSuccessfully.Invoke();
                    }
                    else
                    {
                        GCDebug.Log("Rewarded Video was interrupted/failed. No reward");
                        if(OnRewardedAdNotCompleted != null)
                            OnRewardedAdNotCompleted.Invoke();
                    }
                    m_rewardedVideoVisible = false;
                break;

                case FyberPlugin.AdFormat.INTERSTITIAL:
                    m_interstitialVisible = false;

                    if (OnInterstitialFinished != null)
                        OnInterstitialFinished.Invoke();
                break;

                case FyberPlugin.AdFormat.BANNER:
                    m_bannerVisible = true;
                break;
            }
        }

        private void BannerClickedEventHandler(FyberPlugin.BannerAd a_banner)
        {
            GCDebug.Log("User clicked banner.");

            if (OnBannerClicked != null)
                OnBannerClicked.Invoke();
        }

        private void BannerErrorEventHandler(FyberPlugin.BannerAd a_banner, string a_errMsg)
        {
            GCDebug.Log("Error occoured in processing " + a_banner.PlacementId + ", error message: " + a_errMsg);

            if (OnBannerError != null)
                OnBannerError.Invoke();
        }

        private void BannerUserRedirectEventHandler(FyberPlugin.BannerAd a_banner)
        {
            GCDebug.Log("User has left the app by clicking banner ad.");

            if (OnBannerRedirectsUserFromApp != null)
                OnBannerRedirectsUserFromApp.Invoke();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns without requesting once ad removal has been bought, so no interstitial becomes
        /// available and StartInterstitialAd later finds an empty slot.
        /// </summary>
        public void RequestInterstitialAd(string a_placementID)
        {
            GCDebug.Log("Requesting Interstitial Ad for " + a_placementID + " placement");

            if (DalmeTor.OneTapUI.OneTapManager.Instance.gameDataManager.HasRemovedAdsViaIAP)
            {
                GCDebug.Log("Won't request intersitial ad - remove ads IAP has been purchased");
                return;
            }

            FyberPlugin.InterstitialRequester.Create()
                        .WithPlacementId(a_placementID)
                        .Request();
        }

        /// <summary>
        /// The answer arrives later through AdAvailableEventHandler or AdNotAvailableEventHandler,
        /// not as a return value. The notification flag is read at this moment.
        /// </summary>
        public void RequestRewardedVideoAd(string a_placementID)
        {
            GCDebug.Log("Requesting Rewarded Video for " + a_placementID + " placement");
            FyberPlugin.RewardedVideoRequester.Create()
                        .NotifyUserOnCompletion(m_rewardedVidNotification)
                        .WithPlacementId(a_placementID)
                        .Request();
        }

        /// <summary>
        /// Applies the current close-on-redirect setting to the request; availability is again
        /// reported through the SDK callbacks.
        /// </summary>
        public void RequestOfferWallAd(string a_placementID)
        {
            GCDebug.Log("Requesting Offer Wall Ad for " + a_placementID + " placement");
            FyberPlugin.OfferWallRequester.Create()
                        .WithPlacementId(a_placementID)
                        .CloseOnRedirect(m_closeOfferWallOnRedirect)
                        .Request();
        }

        /// <summary>
        /// The banner is only requested here; it is stored when available and shown only through
        /// StartBannerAdTop or StartBannerAdBottom.
        /// </summary>
        public void RequestBannerAd(string a_placementID)
        {
            GCDebug.Log("Requesting Banner Ad for " + a_placementID + " placement");
            FyberPlugin.BannerRequester.Create()
                        .WithPlacementId(a_placementID)
                        .Request();
        }

        /// <summary>
        /// Overload that also passes a network banner size to the requester; the log prints it as
        /// width x height.
        /// </summary>
        public void RequestBannerAd(string a_placementID, FyberPlugin.NetworkBannerSize a_bannerSize)
        {
            GCDebug.Log("Requesting " + a_bannerSize.size.width + "x" + a_bannerSize.size.height + " Banner Ad for " + a_placementID + " placement");
            FyberPlugin.BannerRequester.Create()
                        .WithPlacementId(a_placementID)
                        .WithNetworkSize(a_bannerSize)
                        .Request();
        }

        /// <summary>
        /// Returns true only when a stored interstitial was started. A lock, the ad-removal
        /// purchase or an empty slot each log and return false. The slot is emptied right after
        /// Start, so one stored ad plays once.
        /// </summary>
        public bool StartInterstitialAd()
        {
            if (Locked)
            {
                GCDebug.Log("Can't start intersitial advert, ads are locked.");
                return false;
            }

            if (DalmeTor.OneTapUI.OneTapManager.Instance.gameDataManager.HasRemovedAdsViaIAP)
            {
                // this should technically never get called just to be safe
                GCDebug.Log("Won't start intersitial ad - remove ads IAP has been purchased");
                return false;
            }

            if (m_interstitialAd != null)
            {
                m_interstitialAd.Start();
                m_interstitialAd = null;

                // Raised once Start has been called, which can be before the SDK reports the ad as
                // started and marks it visible.
                if (AdViewed != null)
                    AdViewed(this);
            }
            else
            {
                GCDebug.Log("No ad available to show");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same gate as the interstitial but without the ad-removal check, so rewarded videos can
        /// still play after that purchase. It also does not raise AdViewed.
        /// </summary>
        public bool StartRewardedVideoAd()
        {
            if (Locked)
            {
                GCDebug.Log("Can't start rewarded advert, ads are locked.");
                return false;
            }

            if (m_rewardedVideoAd != null)
            {
                m_rewardedVideoAd.Start();
                m_rewardedVideoAd = null;

                return true;
            }
            else
                GCDebug.Log("No ad available to show");

            return false;
        }

        /// <summary>
        /// Follows the same pattern as the other Start methods but returns nothing, so a lock or an
        /// empty slot can only be seen in the log.
        /// </summary>
        public void StartOfferWallAd()
        {
            if (Locked)
            {
                GCDebug.Log("Can't start offer wall, ads are locked.");
                return;
            }

            if (m_offerWallAd != null)
            {
                m_offerWallAd.Start();
                m_offerWallAd = null;
            }
            else
                GCDebug.Log("No ad available to show");
        }

        /// <summary>
        /// The banner stays in its slot after starting, so a later call here or to
        /// StartBannerAdBottom reuses the same object. With no stored banner, nothing happens and
        /// nothing is logged.
        /// </summary>
        public void StartBannerAdTop()
        {
            if (Locked)
            {
                GCDebug.Log("Can't start banner (top) advert, ads are locked.");
                return;
            }

            if (m_bannerAd != null)
                m_bannerAd.DisplayAtTop().Start();
        }

        public void StartBannerAdBottom()
        {
            if (Locked)
            {
                GCDebug.Log("Can't start banner (bottom) advert, ads are locked.");
                return;
            }

            if (m_bannerAd != null)
                m_bannerAd.DisplayAtBottom().Start();
        }

        /// <summary>
        /// Hides the banner without destroying it, so it stays stored for UnHideBannerAd. Dropping
        /// the visible flag lets HasVisibleAds become false.
        /// </summary>
        public void HideBannerAd()
        {
            if (m_bannerAd != null)
            {
                m_bannerAd.Hide();
                m_bannerVisible = false;
            }
        }

        /// <summary>
        /// Shows the stored banner again but leaves m_bannerVisible unchanged, so HasVisibleAds
        /// keeps whatever the last hide or SDK callback set.
        /// </summary>
        public void UnHideBannerAd()
        {
            if (m_bannerAd != null)
            {
                m_bannerAd.Show();
            }
        }

        /// <summary>
        /// Destroys the SDK banner and empties the slot. A new RequestBannerAd and availability
        /// callback are then needed before either banner Start method does anything.
        /// </summary>
        public void RemoveBannerAd()
        {
            if (m_bannerAd != null)
            {
                m_bannerAd.Destroy();
                m_bannerAd = null;
                m_bannerVisible = false;
            }
        }

        /// <summary>
        /// Maps Unity reachability onto the SDK connection type: carrier data becomes three_g and
        /// local network becomes wifi. NotReachable matches no case, so the SDK's connection value
        /// is left untouched.
        /// </summary>
        public void SetUserConnectionType(NetworkReachability a_networkType)
        {
            switch (a_networkType)
            {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    FyberPlugin.User.SetConnection(FyberPlugin.UserConnection.three_g);
                break;

                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    FyberPlugin.User.SetConnection(FyberPlugin.UserConnection.wifi);
                break;
            }
        }

        /// <summary>
        /// This and the following setters forward targeting values to FyberPlugin.User without
        /// checks or conversion; GetUserSummary reads them back.
        /// </summary>
        public void SetUserAge(int a_age)
        {
            FyberPlugin.User.SetAge(a_age);
        }
        
        public void SetUserLocation(double a_longitude, double a_latitude)
        {
            FyberPlugin.User.SetLocation(new FyberPlugin.Location() {
                                            Long = a_longitude,
                                            Lat  = a_latitude});
        }

        public void SetUserInterests(string[] a_interests)
        {
            FyberPlugin.User.SetInterests(a_interests);
        }

        public void SetUserIapActivity(bool a_userHasPurchased)
        {
            FyberPlugin.User.SetIap(a_userHasPurchased);
        }

        public void SetUserIapAmount(float a_totalAmount)
        {
            FyberPlugin.User.SetIapAmount(a_totalAmount);
        }

        public void SetUserSessionCount(int a_numberOfSessions)
        {
            FyberPlugin.User.SetNumberOfSessions(a_numberOfSessions);
        }

        /// <summary>
        /// The timestamp is passed through as given, so its unit is whatever the caller supplies.
        /// </summary>
        public void SetUserAccountCreationTimestamp(long a_createdOn)
        {
            FyberPlugin.User.SetPsTime(a_createdOn);
        }

        public void SetUserLastSessionTimestamp(long a_lastSession)
        {
            FyberPlugin.User.SetLastSession(a_lastSession);
        }

        public void SetUserDevice(string a_device)
        {
            FyberPlugin.User.SetDevice(a_device);
        }

        public void SetUserAppVersion(string a_appVersion)
        {
            FyberPlugin.User.SetAppVersion(a_appVersion);
        }

        /// <summary>
        /// Stores an arbitrary key/value pair; GetUserSummary lists it only when the same key is
        /// passed in its key array.
        /// </summary>
        public void SetCustomUserSegmentationValue(string a_keyName, string a_value)
        {
            FyberPlugin.User.PutCustomValue(a_keyName, a_value);
        }

        // Quick debug aide to help developers test + debug logic
        public string GetUserSummary(string[] a_customSegmentationValueKeys = null)
        {
            // Appends one line for each user field the SDK has a value for, skipping unset
            // nullable values and null strings, then interests, then the requested custom keys.
            // With nothing set and no keys, the result is just a newline followed by End of
            // report.
            string userSummary = string.Empty;

            if(FyberPlugin.User.GetConnection().HasValue)
                userSummary += "\nUser Connection: " + FyberPlugin.User.GetConnection().Value;

            if(FyberPlugin.User.GetAge().HasValue)
                userSummary += "\nUser Age: " + FyberPlugin.User.GetAge().Value;

            if(FyberPlugin.User.GetLocation() != null)
                userSummary += "\nUser Location, Lat: " + FyberPlugin.User.GetLocation().Lat + ", Long: " + FyberPlugin.User.GetLocation().Long;

            if(FyberPlugin.User.GetIap().HasValue)
                userSummary += "\nUser is iap purchaser?: " + FyberPlugin.User.GetIap().Value;

            if(FyberPlugin.User.GetIapAmount().HasValue)
                userSummary += "\nUser total iap spend: " + FyberPlugin.User.GetIapAmount().Value;

            if(FyberPlugin.User.GetNumberOfSessions().HasValue)
                userSummary += "\nUser Session Count: " + FyberPlugin.User.GetNumberOfSessions().Value;

            if(FyberPlugin.User.GetPsTime().HasValue)
                userSummary += "\nUser Created: " + FyberPlugin.User.GetPsTime().Value;

            if(FyberPlugin.User.GetLastSession().HasValue)
                userSummary += "\nUser's last session : " + FyberPlugin.User.GetLastSession().Value;

            if(FyberPlugin.User.GetDevice() != null)
                userSummary += "\nUser's device: " + FyberPlugin.User.GetDevice();

            if(FyberPlugin.User.GetAppVersion() != null)
                userSummary += "\nUser's App Version: " + FyberPlugin.User.GetAppVersion();

            string[] interests = FyberPlugin.User.GetInterests();
            if(interests != null && interests.Length > 0)
            {
                userSummary += "\nUser's interests: ";
                for (int i = 0; i < interests.Length; i++)
                {
                    // Every interest is followed by a comma and a space, so the list ends with a
                    // trailing separator; for example, a and b give "a, b, ".
                    userSummary += interests[i] + ", ";
                }
            }

            // Each key is looked up even if it was never set. An empty array adds only the header
            // line.
            if(a_customSegmentationValueKeys != null)
            {
                userSummary += "\n--- Custom Segmentation Values ---";
                for (int i = 0; i < a_customSegmentationValueKeys.Length; i++)
                {
                    userSummary += "\nKey: " + a_customSegmentationValueKeys[i] + " Value: " + FyberPlugin.User.GetCustomValue(a_customSegmentationValueKeys[i]);
                }
            }

            userSummary += "\nEnd of report";

            return userSummary;
        }

        /// <summary>
        /// Checked only at the start of each Start method; it does not stop ads already showing,
        /// pending requests, or UnHideBannerAd.
        /// </summary>
        public bool Locked
        {
            get
            {
                return m_locked;
            }
            set
            {
                m_locked = value;
            }
        }

        /// <summary>
        /// True while any format's visibility flag is set; for example, an interstitial that has
        /// started but not finished keeps it true.
        /// </summary>
        public bool HasVisibleAds
        {
            get
            {
                return m_bannerVisible ||
                    m_interstitialVisible ||
                    m_offerWallVisible ||
                    m_rewardedVideoVisible;
            }
        }
        #endregion
    }
}
