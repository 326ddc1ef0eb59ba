/*
 * Fixed catalogues of banner sizes, with one static class per ad network. Each readonly field
 * pairs its class's network name constant with a BannerSize built from a width and a height. The
 * fields are created once during type initialization.
 */
namespace FyberPlugin
{
    public class FacebookNetworkBannerSizes
    {
        /// <summary>
        /// Shared by every size in this class, so all of them carry the same network name string.
        /// </summary>
        private const string NETWORK_NAME = "FacebookAudienceNetwork";

        /// <summary>
        /// These two pass -1 as the width, unlike the 300-wide rectangle below; BannerSize receives
        /// the value unchanged.
        /// </summary>
        public static readonly NetworkBannerSize BANNER_50 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(-1, 50));
        public static readonly NetworkBannerSize BANNER_90 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(-1, 90));
        public static readonly NetworkBannerSize RECTANGLE_HEIGHT_250 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(300, 250));
    }
	
    public class InMobiNetworkBannerSizes
    {
        private const string NETWORK_NAME = "Inmobi";

        /// <summary>
        /// Each field name spells out the width and height it passes; for example, BANNER_320_50 is
        /// BannerSize(320, 50).
        /// </summary>
        public static readonly NetworkBannerSize BANNER_168_28 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(168, 28));
        public static readonly NetworkBannerSize BANNER_216_36 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(216, 36));
        public static readonly NetworkBannerSize BANNER_300_50 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(300, 50));
        public static readonly NetworkBannerSize BANNER_320_48 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(320, 48));
        public static readonly NetworkBannerSize BANNER_320_50 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(320, 50));
        public static readonly NetworkBannerSize BANNER_300_250 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(300, 250));
        public static readonly NetworkBannerSize BANNER_120_600 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(120, 600));
        public static readonly NetworkBannerSize BANNER_468_60 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(468, 60));
        public static readonly NetworkBannerSize BANNER_728_90 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(728, 90));
        public static readonly NetworkBannerSize BANNER_1024_768 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(1024, 768));
        public static readonly NetworkBannerSize BANNER_320_480 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(320, 480));
        public static readonly NetworkBannerSize BANNER_1280_800 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(1280, 800));
    }
}
