/*
 * Defines the message identifiers for the one-tap UI, each a public static readonly string holding
 * a plain text key. Code that sends a message and code that listens for it can both refer to these
 * fields, so they share the same key without retyping it.
 */
namespace DalmeTor.OneTapUI
{
    public class OneTapMessages : AbstractMessageConfig<OneTapMessages>
    {
        /// <summary>
        /// These are static readonly rather than const, so each value is read at run time and
        /// cannot be used as a switch case label.
        /// </summary>
        public static readonly string UI_OPEN_PANEL = "UI_OPEN_PANEL";

        public static readonly string UI_OPEN_POPUP = "UI_OPEN_POPUP";

        public static readonly string UI_START_GAME = "UI_START_GAME";

        public static readonly string UI_GAMEPLAY_UPDATE_SCORE = "UI_GAMEPLAY_UPDATE_SCORE";

        /// <summary>
        /// The value lacks the field name's _WITH_ID suffix, so text matching must use
        /// UI_STORE_SLOT_SELECTED.
        /// </summary>
        public static readonly string UI_STORE_SLOT_SELECTED_WITH_ID = "UI_STORE_SLOT_SELECTED";

        public static readonly string STORE_UNLOCKED_WITH_ID = "STORE_UNLOCKED_WITH_ID";

        public static readonly string THEME_SELECTED = "THEME_SELECTED";

        public static readonly string UI_STORE_INIT_STORE = "UI_STORE_INIT_STORE";

        public static readonly string UI_SETTINGS_TWITTER_LIKE_US = "UI_SETTINGS_TWITTER_LIKE_US";

        public static readonly string UI_SETTINGS_RATE_US = "UI_SETTINGS_RATE_US";

        public static readonly string UI_SETTINGS_FACEBOOK_FOLLOW_US = "UI_SETTINGS_FACEBOOK_FOLLOW_US";

        public static readonly string UI_SETTINGS_RESTORE_PURCHASES = "UI_SETTINGS_RESTORE_PURCHASES";

        public static readonly string UI_SETTINGS_SIGN_OUT = "UI_SETTINGS_SIGN_OUT";

        public static readonly string UI_SETTINGS_SIGN_IN = "UI_SETTINGS_SIGN_IN";

        public static readonly string UI_SETTINGS_ON_SIGN_IN = "UI_SETTINGS_ON_SIGN_IN";


        public static readonly string UI_SETTINGS_TOGGLE_MUSIC_UPDATE = "UI_SETTINGS_TOGGLE_MUSIC_UPDATE";

        /// <summary>
        /// The value says AUDIO where the field name says SFX.
        /// </summary>
        public static readonly string UI_SETTINGS_TOGGLE_SFX_UPDATE = "UI_SETTINGS_TOGGLE_AUDIO_UPDATE";

        public static readonly string UI_HOME_LEADERBOARDS = "UI_HOME_LEADERBOARDS";

        public static readonly string UI_HOME_ACHIEVEMENTS = "UI_HOME_ACHIEVEMENTS";

        public static readonly string UI_HOME_REMOVE_ADS = "UI_HOME_REMOVE_ADS";

        public static readonly string UI_HOME_SHARE = "UI_HOME_SHARE";
        public static readonly string UI_SUPPORT_EMAIL = "UI_SUPPORT_EMAIL";
        
        public static readonly string GAME_EVENT_GAMEOVER = "GAME_EVENT_GAMEOVER";
    }
}
