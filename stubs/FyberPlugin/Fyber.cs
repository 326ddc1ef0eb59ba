// Stand-in for the Fyber ad SDK: start, requests and ads answered at once on the calling thread.
// A request after Start makes an ad available; a started ad finishes at once. Prints "[Ads]" lines.
using System;
using System.Collections.Generic;

namespace FyberPlugin
{
    public enum AdFormat { OFFER_WALL, INTERSTITIAL, REWARDED_VIDEO, BANNER }

    public enum AdStatus { OK, Error }

    public enum UserConnection { wifi, three_g }

    public static class FyberLogger
    {
        /// <summary>
        /// Does nothing here, while the SDK uses the flag to turn its own log output on or off.
        /// </summary>
        public static void EnableLogging(bool shouldLog) { }
    }

    public static class IntegrationAnalyzer
    {
        public static void ShowTestSuite() => Console.WriteLine("[Ads] integration test suite shown");
    }

    public class Fyber
    {
        private readonly string m_appId;
        private string m_securityToken;

        public static bool IsStarted { get; private set; }

        private Fyber(string appId) { m_appId = appId; }

        public static Fyber With(string appId) => new Fyber(appId);

        public Fyber WithSecurityToken(string securityToken)
        {
            m_securityToken = securityToken;
            return this;
        }

        public void Start()
        {
            IsStarted = true;
            Console.WriteLine("[Ads] Fyber started for app " + m_appId);
        }

        /// <summary>Not started, user values cleared (for tests).</summary>
        public static void Reset()
        {
            IsStarted = false;
            User.Clear();
        }
    }

    /// <summary>The SDK's callbacks; the Raise methods are how the SDK (or a test) fires them.</summary>
    public static class FyberCallback
    {
        public static event Action<string> NativeError;
        public static event Action<Ad> AdAvailable;
        /// <summary>
        /// None of NativeError, AdNotAvailable or the banner events has a Raise method, so they
        /// never fire here. The SDK does fire AdNotAvailable when no ad can be filled.
        /// </summary>
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;
        public static event Action<BannerAd> BannerAdClicked;
        public static event Action<BannerAd, string> BannerAdError;
        public static event Action<BannerAd> BannerAdLeftApplication;

        public static void RaiseAdAvailable(Ad ad) => AdAvailable?.Invoke(ad);
        public static void RaiseRequestFail(RequestError error) => RequestFail?.Invoke(error);
        public static void RaiseAdStarted(Ad ad) => AdStarted?.Invoke(ad);
        public static void RaiseAdFinished(AdResult result) => AdFinished?.Invoke(result);
    }

    public class RequestError
    {
        public RequestError(string description) { Description = description; }

        public string Description { get; }
    }

    public class AdResult
    {
        public AdResult(AdFormat format, AdStatus status, string message) { AdFormat = format; Status = status; Message = message; }

        public AdFormat AdFormat { get; }
        public AdStatus Status { get; }
        public string Message { get; }
    }

    public class Ad
    {
        public Ad(AdFormat format, string placementId) { AdFormat = format; PlacementId = placementId; }

        public AdFormat AdFormat { get; }
        public string PlacementId { get; }

        /// <summary>Shows the ad, which the viewer watches to the end and closes.</summary>
        public virtual void Start()
        {
            // The ad counts as watched once it starts: AdStarted and then an OK AdFinished both
            // fire before Start returns. The SDK instead reports the end only after the viewer
            // closes the ad.
            Console.WriteLine("[Ads] " + AdFormat + " started for " + PlacementId);
            FyberCallback.RaiseAdStarted(this);
            Console.WriteLine("[Ads] " + AdFormat + " finished for " + PlacementId + ": OK CLOSE_FINISHED");
            FyberCallback.RaiseAdFinished(new AdResult(AdFormat, AdStatus.OK, "CLOSE_FINISHED"));
        }
    }

    public class BannerAd : Ad
    {
        public BannerAd(string placementId, NetworkBannerSize size) : base(AdFormat.BANNER, placementId) { Size = size; }

        public NetworkBannerSize Size { get; }
        public string Position { get; private set; } = "bottom";

        public BannerAd DisplayAtTop() { Position = "top"; return this; }

        public BannerAd DisplayAtBottom() { Position = "bottom"; return this; }

        public override void Start()
        {
            Print("started at the " + Position);
            FyberCallback.RaiseAdStarted(this);
        }

        /// <summary>
        /// Hide, Show and Destroy only print here, while in the SDK they hide, show or remove the
        /// banner on screen.
        /// </summary>
        public void Hide() { Print("hidden"); }

        public void Show() { Print("shown"); }

        public void Destroy() { Print("destroyed"); }

        private void Print(string change) => Console.WriteLine("[Ads] BANNER " + PlacementId + " " + change);
    }

    public class BannerSize
    {
        public readonly int width;
        public readonly int height;

        public BannerSize(int width, int height) { this.width = width; this.height = height; }
    }

    public class NetworkBannerSize
    {
        public readonly string network;
        public readonly BannerSize size;

        public NetworkBannerSize(string network, BannerSize size) { this.network = network; this.size = size; }
    }

    public class AdMobNetworkBannerSizes
    {
        public static readonly NetworkBannerSize BANNER = new NetworkBannerSize("AdMob", new BannerSize(320, 50));
    }

    /// <summary>Fluent request for one ad format; Request answers through FyberCallback at once.</summary>
    public abstract class Requester<T> where T : Requester<T>
    {
        private readonly AdFormat m_format;
        protected string m_placementId;

        protected Requester(AdFormat format) { m_format = format; }

        public T WithPlacementId(string placementId)
        {
            m_placementId = placementId;
            return (T)this;
        }

        public void Request()
        {
            Console.WriteLine("[Ads] " + m_format + " requested for " + m_placementId);
            if (!Fyber.IsStarted)
            {
                FyberCallback.RaiseRequestFail(new RequestError("Fyber has not been started"));
                return;
            }
            // The answer arrives before Request returns, on the calling thread, whereas the SDK
            // answers later through these callbacks.
            FyberCallback.RaiseAdAvailable(CreateAd());
        }

        protected virtual Ad CreateAd() => new Ad(m_format, m_placementId);
    }

    public class InterstitialRequester : Requester<InterstitialRequester>
    {
        private InterstitialRequester() : base(AdFormat.INTERSTITIAL) { }

        public static InterstitialRequester Create() => new InterstitialRequester();
    }

    public class RewardedVideoRequester : Requester<RewardedVideoRequester>
    {
        private RewardedVideoRequester() : base(AdFormat.REWARDED_VIDEO) { }

        public static RewardedVideoRequester Create() => new RewardedVideoRequester();

        /// <summary>
        /// The flag is ignored here; the SDK uses it to notify the user when a rewarded video is
        /// complete.
        /// </summary>
        public RewardedVideoRequester NotifyUserOnCompletion(bool notifyUser) => this;
    }

    public class OfferWallRequester : Requester<OfferWallRequester>
    {
        private OfferWallRequester() : base(AdFormat.OFFER_WALL) { }

        public static OfferWallRequester Create() => new OfferWallRequester();

        public OfferWallRequester CloseOnRedirect(bool closeOnRedirect) => this;
    }

    public class BannerRequester : Requester<BannerRequester>
    {
        private NetworkBannerSize m_size;

        private BannerRequester() : base(AdFormat.BANNER) { }

        public static BannerRequester Create() => new BannerRequester();

        public BannerRequester WithNetworkSize(NetworkBannerSize size) { m_size = size; return this; }

        protected override Ad CreateAd() => new BannerAd(m_placementId, m_size);
    }

    public class Location
    {
        public double Lat { get; set; }
        public double Long { get; set; }
    }

    /// <summary>Segmentation values about the user; each getter returns what its setter kept.</summary>
    public static class User
    {
        private static readonly Dictionary<string, object> s_values = new();
        private static readonly Dictionary<string, string> s_custom = new();

        public static void SetConnection(UserConnection connection) => s_values["connection"] = connection;
        public static UserConnection? GetConnection() => (UserConnection?)Get("connection");
        public static void SetAge(int age) => s_values["age"] = age;
        public static int? GetAge() => (int?)Get("age");
        public static void SetLocation(Location location) => s_values["location"] = location;
        public static Location GetLocation() => (Location)Get("location");
        public static void SetInterests(string[] interests) => s_values["interests"] = interests;
        public static string[] GetInterests() => (string[])Get("interests");
        public static void SetIap(bool iap) => s_values["iap"] = iap;
        public static bool? GetIap() => (bool?)Get("iap");
        public static void SetIapAmount(float amount) => s_values["iap_amount"] = amount;
        public static float? GetIapAmount() => (float?)Get("iap_amount");
        public static void SetNumberOfSessions(int sessions) => s_values["sessions"] = sessions;
        public static int? GetNumberOfSessions() => (int?)Get("sessions");
        public static void SetPsTime(long psTime) => s_values["ps_time"] = psTime;
        public static long? GetPsTime() => (long?)Get("ps_time");
        public static void SetLastSession(long lastSession) => s_values["last_session"] = lastSession;
        public static long? GetLastSession() => (long?)Get("last_session");
        public static void SetDevice(string device) => s_values["device"] = device;
        public static string GetDevice() => (string)Get("device");
        public static void SetAppVersion(string appVersion) => s_values["app_version"] = appVersion;
        public static string GetAppVersion() => (string)Get("app_version");
        public static void PutCustomValue(string key, string value) => s_custom[key] = value;
        public static string GetCustomValue(string key) => s_custom.TryGetValue(key, out string v) ? v : null;

        internal static void Clear()
        {
            s_values.Clear();
            s_custom.Clear();
        }

        private static object Get(string key) => s_values.TryGetValue(key, out object v) ? v : null;
    }
}
