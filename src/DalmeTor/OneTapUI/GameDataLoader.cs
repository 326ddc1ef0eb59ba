using System;
using UnityEngine;
using UnityEngine.UI;

namespace DalmeTor.OneTapUI
{
    /// <summary>
    /// Keeps the coins, the best score, the store's unlocks and the selected theme in PlayerPrefs.
    /// The store items come from Resources/StoreItems on first access.
    /// </summary>
    public class GameDataLoader : MonoBehaviour
    {
        private const string CURRENCY_KEY = "Currency";
        private const string BEST_SCORE_KEY = "BestScore";
        private const string UNLOCKED_KEY = "Unlocked_";
        private const string THEME_KEY = "SelectedTheme";

        /// <summary>
        /// Raised when a locked store item is bought with coins, before it is selected.
        /// </summary>
        public event Action<StoreItemClass> VirtualCurrencySpent;

        [SerializeField]
        private Text m_currencyText;
        [SerializeField]
        private Text m_bestScoreText;

        private StoreLoaderData m_storeLoaderData;

        public int Currency
        {
            get { return PlayerPrefs.GetInt(CURRENCY_KEY, 0); }
            set
            {
                PlayerPrefs.SetInt(CURRENCY_KEY, value);
                PlayerPrefs.Save();
                m_currencyText.text = value.ToString();
            }
        }

        public StoreLoaderData StoreLoaderData
        {
            get
            {
                if (m_storeLoaderData == null)
                {
                    m_storeLoaderData = JsonUtility.FromJson<StoreLoaderData>(Resources.Load<TextAsset>("StoreItems").text);
                    foreach (StoreItemClass t_item in m_storeLoaderData.Items)
                    {
                        t_item.isUnlocked |= PlayerPrefs.GetInt(UNLOCKED_KEY + t_item.id, 0) == 1;
                    }
                }
                return m_storeLoaderData;
            }
        }

        private void Start()
        {
            m_currencyText.text = Currency.ToString();
            m_bestScoreText.text = PlayerPrefs.GetInt(BEST_SCORE_KEY, 0).ToString();
            SelectLastTheme();
        }

        public StoreItemClass GetItem(string a_id)
        {
            return Array.Find(StoreLoaderData.Items, a_item => a_item.id == a_id);
        }

        public void UpdateScore(int a_score)
        {
            if (a_score > PlayerPrefs.GetInt(BEST_SCORE_KEY, 0))
            {
                PlayerPrefs.SetInt(BEST_SCORE_KEY, a_score);
                PlayerPrefs.Save();
                m_bestScoreText.text = a_score.ToString();
            }
        }

        /// <summary>
        /// Called by the store's buttons. A locked item is bought when the coins cover its cost;
        /// otherwise nothing happens. An unlocked item becomes the selected theme.
        /// </summary>
        public void SelectStoreItem(string a_id)
        {
            StoreItemClass t_item = GetItem(a_id);
            if (!t_item.isUnlocked)
            {
                if (Currency < t_item.cost)
                {
                    return;
                }

                Currency -= t_item.cost;
                t_item.isUnlocked = true;
                PlayerPrefs.SetInt(UNLOCKED_KEY + a_id, 1);
                PlayerPrefs.Save();
                if (VirtualCurrencySpent != null)
                {
                    VirtualCurrencySpent(t_item);
                }
            }

            PlayerPrefs.SetString(THEME_KEY, a_id);
            PlayerPrefs.Save();
            OneTapManager.Instance.Send(OneTapMessages.THEME_SELECTED, a_id);
        }

        /// <summary>
        /// Called once as the game scene starts: selects the theme chosen last, RANDOM at first.
        /// </summary>
        public void SelectLastTheme()
        {
            OneTapManager.Instance.Send(OneTapMessages.THEME_SELECTED, PlayerPrefs.GetString(THEME_KEY, "RANDOM"));
        }
    }
}
