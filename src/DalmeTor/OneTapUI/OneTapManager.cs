using System;
using System.Collections.Generic;
using UnityEngine;
using PriraRen.Skeleton;

namespace DalmeTor.OneTapUI
{
    /// <summary>
    /// The UI framework's hub: holds the panels and the game data, and turns the messages that the
    /// UI's controls send into the events that the game listens to.
    /// </summary>
    public class OneTapManager : MonoSingleton<OneTapManager>
    {
        public delegate void StoreItemDelegate(string id);

        public event Action OnGameStarted;
        public event StoreItemDelegate OnThemeSelected;
        /// <summary>
        /// True when muted.
        /// </summary>
        public event Action<bool> OnMusicSettingChange;
        public event Action<bool> OnSFXSettingChange;

        public GameDataManager gameDataManager = new GameDataManager();
        public ViewsManager viewsManager = new ViewsManager();
        public GameDataLoader gameDataLoader;

        [SerializeField]
        private string m_supportEmail = "support@example.com";
        [SerializeField]
        private string m_supportSubject = "Support";

        private Dictionary<string, IMessage> m_messages;
        private bool m_musicMuted;
        private bool m_sfxMuted;

        /// <summary>
        /// Built on first use, so controls may send before this component's Awake.
        /// </summary>
        private Dictionary<string, IMessage> Messages
        {
            get
            {
                if (m_messages == null)
                {
                    m_messages = new Dictionary<string, IMessage>();
                    foreach (IMessage t_message in OneTapMessages.GetMessages())
                    {
                        m_messages[t_message.type] = t_message;
                    }

                    Subscribe(OneTapMessages.UI_START_GAME, a_data => { if (OnGameStarted != null) OnGameStarted(); });
                    Subscribe(OneTapMessages.THEME_SELECTED, a_data => { if (OnThemeSelected != null) OnThemeSelected((string)a_data); });
                    Subscribe(OneTapMessages.UI_SETTINGS_TOGGLE_MUSIC_UPDATE, a_data =>
                    {
                        m_musicMuted = !m_musicMuted;
                        if (OnMusicSettingChange != null) OnMusicSettingChange(m_musicMuted);
                    });
                    Subscribe(OneTapMessages.UI_SETTINGS_TOGGLE_SFX_UPDATE, a_data =>
                    {
                        m_sfxMuted = !m_sfxMuted;
                        if (OnSFXSettingChange != null) OnSFXSettingChange(m_sfxMuted);
                    });
                    Subscribe(OneTapMessages.UI_OPEN_PANEL, a_data => OpenPanel((PanelID)a_data));
                    Subscribe(OneTapMessages.UI_SETTINGS_RESTORE_PURCHASES, a_data => PurchaseManager.Instance.RestorePurchases());
                    Subscribe(OneTapMessages.UI_SUPPORT_EMAIL, a_data => Application.OpenURL("mailto:" + m_supportEmail
                        + "?subject=" + Uri.EscapeDataString(m_supportSubject) + "&body=" + Uri.EscapeDataString(DeviceInfo.Get())));
                }
                return m_messages;
            }
        }

        /// <summary>
        /// Sends the message of the given type (a OneTapMessages value) with its data.
        /// </summary>
        public void Send(string a_type, object a_data = null)
        {
            Messages[a_type].Send(a_data);
        }

        public void OpenPanel(PanelID a_id)
        {
            viewsManager.panelsManager.OpenPanel(a_id);
        }

        public void ClosePanel(PanelID a_id)
        {
            viewsManager.panelsManager.ClosePanel(a_id);
        }

        public void GameFinished()
        {
            Send(OneTapMessages.GAME_EVENT_GAMEOVER);
        }

        /// <summary>
        /// Adds coins; a_screenPos is where they were won on screen.
        /// </summary>
        public void UpdateCurrency(int a_amount, Vector3 a_screenPos)
        {
            gameDataLoader.Currency += a_amount;
        }

        private void Subscribe(string a_type, MessageHandler a_handler)
        {
            m_messages[a_type].AddSubscriber(a_handler);
        }
    }
}
