/*
 * Runs the round loop and keeps the persistent counters. Awake loads the saved counters, passes
 * them to analytics and subscribes to panel, ad, store and settings events. A play starts with
 * StartGame. The bottom grabber's animation calls HandleBreadServed, which starts the spawner.
 * Each spawned filling registers through AddSandwichFilling and then reports that it was stacked
 * or dropped. A stacked top slice calls WinGame, and the grabbers' callbacks lead through
 * HandleSandwichTaken and HandleSandwichGoneAway to StartNextLevel, which raises the level and
 * restarts. A drop calls LoseGame. SaveGame rebuilds the whole save record from these fields on
 * every call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using DalmeTor.OneTapUI;
using PriraRen.Skeleton;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// When set, the first stacked filling forces lockFillingDepth to 1, so each filling locks the
    /// moment it lands.
    /// </summary>
    [SerializeField] bool m_debugLockOnStack = false;
    /// <summary>
    /// Once the stack holds this many fillings, the one this many places from the top is locked to
    /// the character.
    /// </summary>
    [SerializeField] int lockFillingDepth = 6;

    public enum State
    {
        Menu,
        ServingBread,
        Gameplay,
        GameLost,
        GameWon
    }

    State m_gameState = State.Menu;

    int m_level = 1;
    bool m_gameWon = false;
    /// <summary>
    /// Set to the level number at StartGame and counted down once per stacked filling; it feeds the
    /// label shown on each catch.
    /// </summary>
    int m_RemainingSandwichFillings = 0;

    SandwichFilling m_currentTopSandwichFilling = null;

    int m_coinsCollected = 0;
    int m_coinsCollectedThisPlay = 0;
    int m_wallpaperUnlocks = 0;
    /// <summary>
    /// Set true once any level is completed in the current go; reported to analytics and cleared in
    /// LoseGame.
    /// </summary>
    bool m_isHighScore = false;
    int m_levelsCompletedThisGo = 0;
    float m_gameDuration = 0.0f;
    int m_numShares = 0;
    int m_numSessions = 0;
    int m_numPlays = 0;
    int m_giftCount = 0;
    int m_adsCount = 0;
    /// <summary>
    /// Snapshot taken when Remove Ads is clicked, so completion flags ads as removed only if they
    /// were not already removed.
    /// </summary>
    bool m_alreadyRemovedAds = false;

    [SerializeField] HomePanel m_homePanel = null;
    [SerializeField] GameDataLoader m_gameDataLoader = null;
    [SerializeField] LovePanel m_lovePanel = null;
    [SerializeField] SandwichFillingSpawner m_spawner = null;
    [SerializeField] WallpaperManager m_wallpaperManager = null;
    [SerializeField] CameraManager m_cameraManager = null;
    [SerializeField] StackCountDisplay m_stackCountDisplay = null;
    [SerializeField] GameObject m_sandwichContainer = null;
    [SerializeField] GameObject m_sandwichTaker = null;
    [SerializeField] GameObject m_droppedTrigger = null;
    [SerializeField] UnityEngine.UI.Text m_levelText = null;
    [SerializeField] RectTransform m_canvasRect;
    [SerializeField] GrabberBottom m_grabberBottom;
    [SerializeField] GrabberTop m_grabberTop;
    [SerializeField] ElveDor m_elveDor = null;
    [SerializeField] SaveManager m_saveManager = null;
    [SerializeField] BeanAchievementManager m_achievementManager = null;
    [SerializeField] BeanAnalyticsManager m_analyticsManager;
    [SerializeField] LevelNumber m_levelNumber;
    [SerializeField] AudioPlayer m_catchAudioPlayer = null;
    [SerializeField] AudioPlayer m_catchGoldenBeanAudioPlayer = null;
    [SerializeField] AudioPlayer m_launchFillingAudioPlayer = null;
    [SerializeField] AudioPlayer m_loseAudioPlayer = null;
    [SerializeField] AudioPlayer m_winAudioPlayer = null;
    [SerializeField] AudioPlayer m_startGameAudioPlayer = null;
    [SerializeField] AudioPlayer m_dropAudioPlayer = null;
    [SerializeField] AudioPlayer m_unlockAudioPlayer = null;
    [SerializeField] AudioPlayer m_musicPlayer;
    [SerializeField] AudioManager m_audioManager;
    [SerializeField] BeanAppManager m_appManager = null;

    /// <summary>
    /// Every filling registered this round; LockSandwich, DestroySandwich and
    /// GetClosestFallingFilling walk this list.
    /// </summary>
    List<SandwichFilling> m_sandwichFillings = new List<SandwichFilling>();
    /// <summary>
    /// Fillings in the order they landed, used to pick which one to lock.
    /// </summary>
    List<SandwichFilling> m_stackedSandwichFillings = new List<SandwichFilling>();

    public State GameState { get { return m_gameState; } }

    public int Level { get { return m_level; } }

    public SandwichFilling CurrentTopSandwichFilling { get { return m_currentTopSandwichFilling; } }

    void Awake()
    {
        var saveData = m_saveManager.GetData();
        m_level = saveData.levelNum;

        // A saved level of 0 becomes 1, so a round always expects at least one filling.
        if (m_level == 0)
        {
            m_level = 1;
        }

        m_wallpaperUnlocks = saveData.wallpaperUnlocks;
        m_coinsCollected = saveData.coinsCollected;
        m_numShares = saveData.numShares;
        m_numPlays = saveData.numPlays;
        m_giftCount = saveData.giftCount;
        m_adsCount = saveData.adsCount;
        m_numSessions = saveData.numSessions;
        // The new session count lives only in memory until the SaveGame call in Start writes it.
        m_numSessions++;

        m_analyticsManager.SetLevel(m_level);
        m_analyticsManager.SetThemeCount(m_wallpaperUnlocks);
        m_analyticsManager.SetCoins(m_gameDataLoader.Currency);
        m_analyticsManager.SetShareCount(m_numShares);
        m_analyticsManager.SetSessionCount(m_numSessions);
        m_analyticsManager.SetPlayCount(m_numPlays);
        m_analyticsManager.SetAdViewCount(m_adsCount);
        m_analyticsManager.SetAdsRemoved(OneTapManager.Instance.gameDataManager.HasRemovedAdsViaIAP);
        m_analyticsManager.SetCurrentTheme(m_wallpaperManager.CurrentTheme);
        m_analyticsManager.SetGiftCount(m_giftCount);

        AdManager.Instance.AdViewed += OnAdViewed;

        m_musicPlayer.Play();

        m_homePanel.FreeGiftClaimed += OnFreeGiftClaimed;
        m_homePanel.RateRewardClaimed += OnRateRewardClaimed;
        m_homePanel.FacebookRewardClaimed += OnFacebookRewardClaimed;
        m_homePanel.TwitterRewardClaimed += OnTwitterRewardClaimed;
        m_homePanel.MiniPromoClaimed += OnMiniPromoClaimed;
        m_homePanel.RewardAdPressed += OnRewardAdPressed;
        m_homePanel.RewardAdCompleted += OnRewardAdComplete;
        m_homePanel.RemoveAdsClicked += OnRemoveAdsClicked;
        m_homePanel.RemoveAdsComplete += OnRemoveAdsComplete;
        m_homePanel.ShareClicked += OnShareClicked;
        m_homePanel.LeaderboardsClicked += OnLeaderbaordsClicked;
        m_homePanel.AchievementsClicked += OnAchievementsClicked;

        m_gameDataLoader.VirtualCurrencySpent += OnVirtualCurrencySpent;
        m_lovePanel.ChooseLoveOption += OnChooseLoveOption;
        m_lovePanel.CloseLovePanel += OnCloseLovePanel;

        OneTapManager.Instance.OnMusicSettingChange += OnMusicStateChange;
        OneTapManager.Instance.OnSFXSettingChange += OnSFXStateChange;
    }
    
    void OnAdViewed(AdManager a_adManager)
    {
        m_adsCount++;
        // Passing false stores the counters without moving the saved level forward.
        SaveGame(false);
        m_analyticsManager.SetAdViewCount(m_adsCount);
        m_analyticsManager.ViewInterstitial();
    }

    void OnFreeGiftClaimed(int a_value)
    {
        m_giftCount++;
        m_analyticsManager.SetGiftCount(m_giftCount);
        m_catchGoldenBeanAudioPlayer.Play();
        m_analyticsManager.FreeGiftCollected();
        m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.Gift, BeanAnalyticsManager.VirtualCurrency.Coins, a_value);
        SaveGame(false);
    }

    void OnRewardAdPressed(HomePanel a_homePanel)
    {
        m_analyticsManager.RewardAdPressed();
    }

    void OnRewardAdComplete(int a_value)
    {
        m_analyticsManager.RewardAdWatched();
        m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.AdReward, BeanAnalyticsManager.VirtualCurrency.Coins, a_value);
    }

    void OnRemoveAdsClicked(HomePanel a_homePanel)
    {
        m_analyticsManager.InAppPurchaseTapped("removeadverts", "Remove adverts");
        m_alreadyRemovedAds = OneTapManager.Instance.gameDataManager.HasRemovedAdsViaIAP;
    }

    void OnRemoveAdsComplete(HomePanel a_homePanel)
    {
        m_analyticsManager.InAppPurchaseComplete("removeadverts", "Remove adverts");
        // Only reports the change if ads were not already removed when the button was clicked.
        if (!m_alreadyRemovedAds)
        {
            m_analyticsManager.SetAdsRemoved(true);
        }
    }

    void OnShareClicked(HomePanel a_homePanel)
    {
        m_numShares++;
        m_analyticsManager.SetShareCount(m_numShares);
        m_analyticsManager.Share();
        SaveGame(false);
    }

    void OnLeaderbaordsClicked(HomePanel a_homePanel)
    {
        m_analyticsManager.ViewLeaderboard();
    }

    void OnAchievementsClicked(HomePanel a_homePanel)
    {
        m_analyticsManager.ViewAchievements();
    }

    void OnVirtualCurrencySpent(StoreItemClass a_item)
    {
        m_unlockAudioPlayer.Play();
        m_wallpaperUnlocks++;
        m_analyticsManager.SetThemeCount(m_wallpaperUnlocks);
        SaveGame(false);

        // Passes the unlock count after this purchase has been added.
        m_analyticsManager.SpendVirtualCurrency(a_item.id, BeanAnalyticsManager.VirtualCurrency.Coins, a_item.cost, m_wallpaperUnlocks);
    }

    void OnRateRewardClaimed(int a_value)
    {
        m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.Rate, BeanAnalyticsManager.VirtualCurrency.Coins, a_value);
    }

    void OnFacebookRewardClaimed(int a_value)
    {
        m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.Facebook, BeanAnalyticsManager.VirtualCurrency.Coins, a_value);
    }

    void OnTwitterRewardClaimed(int a_value)
    {        
        m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.Twitter, BeanAnalyticsManager.VirtualCurrency.Coins, a_value);
    }

    void OnMiniPromoClaimed(int a_value)
    {
        m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.Promo, BeanAnalyticsManager.VirtualCurrency.Coins, a_value);
    }

    void OnChooseLoveOption(bool a_love)
    {
        if (a_love)
        {
            m_analyticsManager.RatingsPromptUsed(BeanAnalyticsManager.ProptAction.Yes);
        }
        else
        {
            m_analyticsManager.RatingsPromptUsed(BeanAnalyticsManager.ProptAction.No);
        }
    }

    void OnCloseLovePanel(LovePanel a_lovePanel)
    {

    }

    void Start()
    {
        AddDebugFreeCoins();

        DisplayCurrentLevel();
        
        // Logs the tutorial start only while no play has been recorded; the first play logs its
        // completion.
        if (m_numPlays == 0)
        {
            m_analyticsManager.StartTutorial();
        }

        // Saves at launch so the incremented session count is written.
        SaveGame(false);
    }

    void OnMusicStateChange(bool state)
    {
        // The settings flag is passed on negated.
        m_audioManager.ToggleMusic = !state;
    }

    void OnSFXStateChange(bool state)
    {
        m_audioManager.ToggleSoundFX = !state;
    }

    void DisplayCurrentLevel()
    {
        m_levelText.text = "LEVEL\n" + m_level.ToString();
    }

    public void ClickedTapToMakeSandwich()
    {
        OneTapManager.Instance.ClosePanel(PanelID.INTRO);
        OneTapManager.Instance.OpenPanel(PanelID.GAMEPLAY);

        // Checked before m_numPlays is incremented below, so it fires only for the very first
        // play.
        if (m_numPlays == 0)
        {
            m_analyticsManager.CompleteTutorial();
        }

        // The timer is reset here; FixedUpdate adds to it and LoseGame reports it rounded down.
        StartGameTimer();
        StartGame();
        m_numPlays++;
        SaveGame(false);
        m_analyticsManager.SetPlayCount(m_numPlays);
    }

    public void ClickedReplay()
    {
        // Unlike the first play, a replay picks a random theme and moves the character back to its
        // start position.
        m_wallpaperManager.SetRandomTheme();
        OneTapManager.Instance.ClosePanel(PanelID.HOME);
        m_elveDor.PlayAgain();
        StartGameTimer();
        StartGame();
        m_numPlays++;
        SaveGame(false);
        m_analyticsManager.SetPlayCount(m_numPlays);
    }

    void StartGameTimer()
    {
        m_gameDuration = 0.0f;
    }

    void StartGame()
    {
        m_launchFillingAudioPlayer.Play();
        // Example: on level 3 the count starts at 3 and drops by one with each stacked filling.
        m_RemainingSandwichFillings = m_level;

        // A fresh container and fresh lists are made for every round; the previous container is
        // destroyed by DestroySandwich.
        m_sandwichContainer = new GameObject("SandwichContainer");
        m_sandwichFillings = new List<SandwichFilling>();
        m_stackedSandwichFillings = new List<SandwichFilling>();

        DisplayCurrentLevel();

        // The bottom grabber's animation event leads to HandleBreadServed, which begins spawning.
        m_grabberBottom.BringOnBottomSlice();
        m_cameraManager.StartGame();
        m_elveDor.StartGame();

        m_levelNumber.Shrink();
    }

    void InitiateGame()
    {
    }

    public void HandleBreadServed()
    {
        m_loseAudioPlayer.Stop();
        m_startGameAudioPlayer.Play();
        m_elveDor.GrabBottomSlice();
        // The drop trigger is active only during play; LoseGame turns it off.
        m_droppedTrigger.SetActive(true);
        m_spawner.StartSpawning(m_level);
    }

    public void HandleSandwichTaken()
    {
        // The container is parented to the taker so it moves with it, and then receives the copy
        // of the bottom slice.
        m_sandwichContainer.transform.parent = m_sandwichTaker.transform;
        m_elveDor.GiveSandwichToGrabber(m_sandwichContainer);
        m_grabberTop.TakeSandwichFromElveDor();
    }

    public void HandleSandwichGoneAway()
    {
        StartNextLevel();
    }

    void LoseGame()
    {
        // Passing false keeps the current level, so after a loss the same level is played again.
        SaveGame(false);
        m_appManager.GameOver();
        m_loseAudioPlayer.Play();
        m_levelNumber.Grow();
        m_elveDor.EndGame();
        m_droppedTrigger.SetActive(false);
        m_cameraManager.LoseGame();
        m_spawner.LoseGame();
        DestroySandwich();
        // The coins from this play are reported and then cleared along with the other per-go
        // values.
        m_analyticsManager.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.Gameplay, BeanAnalyticsManager.VirtualCurrency.Coins, m_coinsCollectedThisPlay);
        m_analyticsManager.GameOver(m_level, m_isHighScore, m_levelsCompletedThisGo, Mathf.FloorToInt(m_gameDuration));
        m_isHighScore = false;
        m_levelsCompletedThisGo = 0;
        m_coinsCollectedThisPlay = 0;
        OneTapManager.Instance.GameFinished();
        OneTapManager.Instance.OpenPanel(PanelID.HOME);
    }
    
    void IntroComplete()
    {
        OneTapManager.Instance.OpenPanel(PanelID.INTRO);
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed timestep, so this adds one step's
        // duration per call.
        m_gameDuration += Time.deltaTime;
        UpdateLevelText();
    }

    void WinGame()
    {
        // Writes level + 1 while m_level itself only rises in StartNextLevel, so the save is one
        // level ahead while the sandwich is handed off.
        SaveGame(true);

        m_winAudioPlayer.Play();
        m_achievementManager.LogStatistic(AchievementType.SCORE, m_level);

        m_grabberBottom.ComeToCollectSandwich();
        m_grabberTop.ComeToCollectSandwich();

        // Locks every registered filling to the container, which then travels with the grabber.
        LockSandwich();
        m_elveDor.SandwichComplete();
        m_cameraManager.WinGame();
    }

    void SaveGame(bool a_win)
    {
        // Built fresh on every save, so any field not assigned below keeps whatever a new SaveData
        // holds.
        SaveData saveData = new SaveData();
        if(a_win)
        {
            saveData.levelNum = m_level + 1;
            m_gameDataLoader.UpdateScore(saveData.levelNum);
            m_analyticsManager.SetLevel(m_level + 1);
        }
        else
        {
            saveData.levelNum = m_level;            
        }
        saveData.coinsCollected = m_coinsCollected;
        saveData.wallpaperUnlocks = m_wallpaperUnlocks;
        saveData.numShares = m_numShares;
        saveData.numSessions = m_numSessions;
        saveData.adsCount = m_adsCount;
        saveData.numPlays = m_numPlays;
        saveData.giftCount = m_giftCount;
        m_saveManager.Save(saveData);
    }

    void LockSandwich()
    {
        foreach (SandwichFilling t_filling in m_sandwichFillings)
        {
            t_filling.LockInPlace(m_sandwichContainer);
        }
    }

    void UpdateLevelText()
    {
        // With no current panel, the level text keeps its current visibility.
        if(OneTapManager.Instance.viewsManager.panelsManager.CurrentPanel != null)
        {
            PanelID t_panelID = OneTapManager.Instance.viewsManager.panelsManager.CurrentPanel.ID;
            if (t_panelID == PanelID.SETTINGS || t_panelID == PanelID.LOVE || t_panelID == PanelID.STORE)
            {
                m_levelText.gameObject.SetActive(false);
            }
            else
            {
                m_levelText.gameObject.SetActive(true);
            }
        }
    }

    void AddDebugFreeCoins()
    {
        if (Debug.isDebugBuild)
        {
        }
    }

    public void AddSandwichFilling(SandwichFilling a_filling)
    {
        m_sandwichFillings.Add(a_filling);
        m_launchFillingAudioPlayer.Play();
        // The subscriptions route each filling's landing or drop back into this class.
        a_filling.OnStacked += HandleSandwichFillingStacked;
        a_filling.OnDropped += HandleSandwichFillingDropped;
    }

    void HandleSandwichFillingStacked(SandwichFilling a_filling)
    {
        m_catchAudioPlayer.Play();
        m_stackedSandwichFillings.Add(a_filling);

        // A golden bean also adds one coin at its screen position and raises both the lifetime and
        // the per-play coin counts.
        if (a_filling.IsGoldenBean)
        {
            m_catchGoldenBeanAudioPlayer.Play();

            Vector3 worldCoin = a_filling.transform.position;
            Vector3 coinPos = m_cameraManager.GameCamera.WorldToScreenPoint(worldCoin); 
            OneTapManager.Instance.UpdateCurrency(1, coinPos);
            m_coinsCollected++;
            m_coinsCollectedThisPlay++;
            m_achievementManager.LogStatistic(AchievementType.COIN, m_coinsCollected);
        }

        if (m_debugLockOnStack)
        {
            lockFillingDepth = 1;
        }        

        // Example with depth 6: the sixth catch locks index 0, the seventh locks index 1, and so
        // on, so only the top five stay loose. With depth 1 the filling just caught locks at once.
        if (m_stackedSandwichFillings.Count >= lockFillingDepth)
        {
            m_stackedSandwichFillings[m_stackedSandwichFillings.Count - lockFillingDepth]
                                    .LockInPlace(m_elveDor.gameObject);
        }

        m_RemainingSandwichFillings--;

        System.String t_label = System.String.Empty;

        m_currentTopSandwichFilling = a_filling;

        Vector3 t_center = a_filling.transform.position;
        Vector2 t_screenCenter = m_cameraManager.GameCamera.WorldToScreenPoint(t_center);
        
        // scale position to canvas coords
        float t_normalizedX = t_screenCenter.x / Screen.width;
        float t_normalizedY = t_screenCenter.y / Screen.height;
        t_normalizedX = t_normalizedX - 0.5f;
        t_screenCenter.y = t_normalizedY * 2048f;
        // Screen x is scaled to 0..1, shifted to -0.5..0.5 and multiplied by 540; y is scaled to
        // 0..1 and multiplied by 2048. Example: x 810 on a 1080-wide screen gives 0.75, then 0.25,
        // then 135; a point at half height gives y 1024.
        t_screenCenter.x = t_normalizedX * 540f;

        if (a_filling.IsTopSlice)
        {
            t_label = "YUM!";
        }
        else
        {
            // Adds back the decrement above, so on level 3 the first catch shows "3" and the third
            // shows "1".
            t_label = (m_RemainingSandwichFillings + 1).ToString();
        }

        m_stackCountDisplay.ShowStackCount(t_label, t_screenCenter);

        // The label is shown first, so "YUM!" appears before the win sequence starts.
        if (a_filling.IsTopSlice)
        {
            WinGame();
        }
    }

    void HandleSandwichFillingDropped(SandwichFilling a_filling)
    {
        m_dropAudioPlayer.Play();
        // Any single drop ends the game.
        LoseGame();
    }

    void StartNextLevel()
    {
        m_isHighScore = true;
        m_levelsCompletedThisGo++;
        DestroySandwich();
        // Destroy takes effect at the end of the frame, so the container can still be detached and
        // moved here before StartGame replaces the reference.
        m_sandwichContainer.transform.parent = null;
        m_sandwichContainer.transform.position = new Vector3(0, 0, 0);
        ++m_level;
        StartGame();
    }

    void DestroySandwich()
    {
        foreach (SandwichFilling t_filling in m_sandwichFillings)
        {
            Destroy(t_filling.gameObject);
        }
        Destroy(m_sandwichContainer);
    }

    public SandwichFilling GetClosestFallingFilling()
    {
        SandwichFilling t_targetFilling = null;
        // Fillings farther than this starting bound are never picked; because the test is <=, ties
        // go to the later filling in the list.
        float t_closestMagnitude = 999999f;
        foreach (SandwichFilling t_filling in m_sandwichFillings)
        {
            // Only fillings that have not been stacked yet count as falling.
            if (!t_filling.IsStacked)
            {
                Vector3 t_fillingToElveDor = t_filling.transform.position - m_elveDor.transform.position;
                float t_fillingMagnitude = t_fillingToElveDor.magnitude;
                if (t_fillingMagnitude <= t_closestMagnitude)
                {
                    t_closestMagnitude = t_fillingMagnitude;
                    t_targetFilling = t_filling;
                }
            }
        }

        return t_targetFilling;
    }


}
