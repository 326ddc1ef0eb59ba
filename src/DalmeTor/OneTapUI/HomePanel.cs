/*
 * Runs the panel shown after a round. Each button may grant coins, open a link, the store, the
 * share sheet or a social screen, and raises its event. Coins go through
 * OneTapManager.UpdateCurrency, which adds them to the saved total. While enabled, the panel
 * listens to AdManager for finished rewarded ads and to PurchaseManager for closed purchases.
 * Rate, social and mini promo rewards each pay once, tracked by one PlayerPrefs flag per reward
 * name. The free gift and the reward ad pay on every call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PriraRen.Skeleton;

namespace DalmeTor.OneTapUI
{
    /// <summary>
    /// The panel shown after a round. The scene wires each button to one public handler, which
    /// raises its event and does the button's work. One-off rewards are kept in PlayerPrefs.
    /// </summary>
    public class HomePanel : MonoBehaviour
    {
        /// <summary>
        /// Prefix of the flags that Claim sets; for example, the rate reward's flag is
        /// HomePanelClaimed_Rate.
        /// </summary>
        private const string CLAIMED_KEY = "HomePanelClaimed_";

        /// <summary>
        /// Each coin event passes the amount just added.
        /// </summary>
        public event Action<int> FreeGiftClaimed;
        public event Action<int> RateRewardClaimed;
        public event Action<int> FacebookRewardClaimed;
        public event Action<int> TwitterRewardClaimed;
        public event Action<int> MiniPromoClaimed;
        public event Action<int> RewardAdCompleted;

        /// <summary>
        /// The click events fire on each press, before or after the button's action and whatever
        /// its outcome; RemoveAdsComplete fires only after a successful purchase.
        /// </summary>
        public event Action<HomePanel> RewardAdPressed;
        public event Action<HomePanel> RemoveAdsClicked;
        public event Action<HomePanel> RemoveAdsComplete;
        public event Action<HomePanel> ShareClicked;
        public event Action<HomePanel> LeaderboardsClicked;
        public event Action<HomePanel> AchievementsClicked;

        [SerializeField]
        private int m_freeGiftCoins = 10;
        [SerializeField]
        private int m_rateCoins = 20;
        [SerializeField]
        private int m_facebookCoins = 20;
        [SerializeField]
        private int m_twitterCoins = 20;
        [SerializeField]
        private int m_miniPromoCoins = 20;
        [SerializeField]
        private int m_rewardAdCoins = 15;

        [SerializeField]
        private string m_rateURL = "https://example.com/rate";
        [SerializeField]
        private string m_facebookURL = "https://example.com/facebook";
        [SerializeField]
        private string m_twitterURL = "https://example.com/twitter";

        [SerializeField]
        private string m_shareTitle = "Share";
        [SerializeField]
        private string m_shareText = "Look at my sandwich!";
        [SerializeField]
        private string m_shareFileName = "screenshot.png";

        [SerializeField]
        private DynamicButton m_socialButton;
        [SerializeField]
        private Image m_miniPromoImage;

        /// <summary>
        /// These subscriptions are undone in OnDisable, so a hidden panel neither pays for ads nor
        /// reacts to purchases.
        /// </summary>
        private void OnEnable()
        {
            AdManager.Instance.OnRewardedAdCompletedSuccessfully += OnRewardedAdCompleted;
            PurchaseManager.Instance.OnIAPClosed += OnIAPClosed;
            AdManager.Instance.RequestRewardedVideoAd("Default");
            // Refreshes the social button in case a reward was claimed since the panel was last
            // shown.
            ShowSocialStyle();

            MiniPromoOption t_option = GetMiniPromo();
            // The promo image is hidden when no loaded option has a texture.
            m_miniPromoImage.gameObject.SetActive(t_option != null);
            if (t_option != null)
            {
                // Makes a new sprite over the whole texture, pivot at its centre, each time the
                // panel is enabled.
                m_miniPromoImage.sprite = Sprite.Create(t_option.Texture2d, new Rect(0, 0, t_option.Texture2d.width, t_option.Texture2d.height), new Vector2(0.5f, 0.5f));
            }
        }

        private void OnDisable()
        {
            AdManager.Instance.OnRewardedAdCompletedSuccessfully -= OnRewardedAdCompleted;
            PurchaseManager.Instance.OnIAPClosed -= OnIAPClosed;
        }

        public void ClaimFreeGift()
        {
            AddCoins(m_freeGiftCoins, FreeGiftClaimed);
        }

        public void Rate()
        {
            Application.OpenURL(m_rateURL);
            // The link opens on every press, but coins are paid only on the first.
            if (Claim("Rate"))
            {
                AddCoins(m_rateCoins, RateRewardClaimed);
            }
        }

        /// <summary>
        /// The social button rewards following on Facebook first, then on Twitter, then does nothing.
        /// </summary>
        public void ClaimSocialReward()
        {
            // Claim sets its flag as it succeeds, so the first press pays Facebook, the second
            // pays Twitter, and later presses open no link and pay nothing.
            if (Claim("Facebook"))
            {
                Application.OpenURL(m_facebookURL);
                AddCoins(m_facebookCoins, FacebookRewardClaimed);
            }
            else if (Claim("Twitter"))
            {
                Application.OpenURL(m_twitterURL);
                AddCoins(m_twitterCoins, TwitterRewardClaimed);
            }
            // Moves the button to the next network's look after a claim.
            ShowSocialStyle();
        }

        public void WatchRewardAd()
        {
            if (RewardAdPressed != null)
            {
                RewardAdPressed(this);
            }
            // Coins are not paid here; they come from OnRewardedAdCompleted, and only if the ad
            // finishes.
            AdManager.Instance.StartRewardedVideoAd();
        }

        public void RemoveAds()
        {
            if (RemoveAdsClicked != null)
            {
                RemoveAdsClicked(this);
            }
            // The result comes back through OnIAPClosed.
            PurchaseManager.Instance.RequestPurchase("removeadverts");
        }

        public void Share()
        {
            NativeShare.ShareScreenshotWithText(this, m_shareTitle, m_shareText, m_shareFileName);
            if (ShareClicked != null)
            {
                ShareClicked(this);
            }
        }

        public void ShowLeaderboards()
        {
            Social.ShowLeaderboardUI();
            if (LeaderboardsClicked != null)
            {
                LeaderboardsClicked(this);
            }
        }

        public void ShowAchievements()
        {
            Social.ShowAchievementsUI();
            if (AchievementsClicked != null)
            {
                AchievementsClicked(this);
            }
        }

        /// <summary>
        /// Opens the shown mini promo; its coins are given once per promoted address.
        /// </summary>
        public void ClaimMiniPromo()
        {
            MiniPromoOption t_option = GetMiniPromo();
            if (t_option == null)
            {
                return;
            }

            Application.OpenURL(t_option.AffirmativeAction);
            // The flag is keyed by the promo's address, so a different promo pays again while the
            // same one pays only once.
            if (Claim("MiniPromo_" + t_option.AffirmativeAction))
            {
                AddCoins(m_miniPromoCoins, MiniPromoClaimed);
            }
        }

        private void OnRewardedAdCompleted()
        {
            AddCoins(m_rewardAdCoins, RewardAdCompleted);
        }

        private void OnIAPClosed(bool a_success)
        {
            // Only a purchase that closes successfully raises RemoveAdsComplete.
            if (a_success && RemoveAdsComplete != null)
            {
                RemoveAdsComplete(this);
            }
        }

        private void AddCoins(int a_coins, Action<int> a_claimed)
        {
            // The currency is updated before the event, so listeners already see the new total.
            OneTapManager.Instance.UpdateCurrency(a_coins, transform.position);
            if (a_claimed != null)
            {
                a_claimed(a_coins);
            }
        }

        /// <summary>
        /// True the first time a reward is claimed, false ever after.
        /// </summary>
        private bool Claim(string a_reward)
        {
            // For example, Claim("Twitter") reads HomePanelClaimed_Twitter as 0 the first time, so
            // it stores 1 and returns true; every later call returns false.
            if (PlayerPrefs.GetInt(CLAIMED_KEY + a_reward, 0) == 1)
            {
                return false;
            }
            PlayerPrefs.SetInt(CLAIMED_KEY + a_reward, 1);
            PlayerPrefs.Save();
            return true;
        }

        private void ShowSocialStyle()
        {
            // Reads the flags without setting them, in the same order that ClaimSocialReward
            // claims them.
            if (PlayerPrefs.GetInt(CLAIMED_KEY + "Facebook", 0) == 0)
            {
                m_socialButton.ShowFacebookStyle();
            }
            else if (PlayerPrefs.GetInt(CLAIMED_KEY + "Twitter", 0) == 0)
            {
                m_socialButton.ShowTwitterStyle();
            }
            else
            {
                m_socialButton.ShowDefaultStyle();
            }
        }

        /// <summary>
        /// The first loaded mini promo option, or null when none has an image.
        /// </summary>
        private MiniPromoOption GetMiniPromo()
        {
            MiniPromoData t_data = PromotionManager.Instance.LoadedMiniPromoData;
            // options is null until the promos are read, so the method returns null then instead
            // of searching.
            return t_data.options == null ? null : t_data.options.Find(a_option => a_option.Texture2d != null);
        }
    }
}
