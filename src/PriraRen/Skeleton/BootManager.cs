/*
 * Runs the startup sequence as phases of boot instances. Each phase starts by calling Init on all
 * its instances, and Update polls them every frame until all report finished, then moves to the
 * next phase. Alongside the phases it may load an intro scene additively and load the first game
 * scene in the background with activation held back. Progress from finished phases, the current
 * phase and these scene loads is summed and scaled onto the loading screen bar. When the last
 * phase and the loads are done, state becomes COMPLETE and either the intro animation plays or the
 * game scene is activated or loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PriraRen.Skeleton
{
    public class BootManager : MonoBehaviour
    {
        public enum BootState
        {
            IDLE,
            INIT,
            COMPLETE
        }
        /// <summary>
        /// Static and shared. Update does nothing unless the state is INIT, so polling starts only
        /// after Init and stops once COMPLETE is set.
        /// </summary>
        public static BootState state = BootState.IDLE;

        public LoadingScreen m_loadingScreen;

        public List<IBootPhase> m_bootPhases;

        [System.Serializable]
        public class IBootPhase
        {
            public List<AbstractBootInstance> m_iBootInstances;
        }

        [Tooltip("Should an intro animation scene be played after the loading scene sequence has finished?")]
        public bool m_includeIntroAnimationScene = true;

        [Tooltip("Should the first game scene be loaded in the background as part of the loading sequence, instead of loaded after the intro animation has played?")]
        public bool m_preloadFirstGameScene = false;

        private List<AbstractBootInstance> m_currentPhase;

        private AsyncOperation m_introAnimLoadAsyncOp;
        private AsyncOperation m_firstGameSceneLoadAysncOp;

        /// <summary>
        /// Divisor for the loading bar: one unit per boot instance, plus a base unit of 1, plus one
        /// more when the first game scene is preloaded.
        /// </summary>
        private int m_totalNumBootInstances;
        private int m_phaseIndex;
        /// <summary>
        /// Sum of phaseProgress over completed phases, so the bar keeps their share after
        /// m_currentPhase moves on.
        /// </summary>
        private float m_phaseProgressOffset;

        void Start()
        {
            // Keeps this manager alive across the scene loads it triggers, including Single-mode
            // loads that unload other scenes.
            DontDestroyOnLoad(gameObject);
            Init();
        }
        
        void Init()
        {
            // Example: phases of 2 and 3 instances with preloading on give 1 + 2 + 3 + 1 = 7.
            m_totalNumBootInstances = 1;
            for (int i = 0; i < m_bootPhases.Count; i++)
            {
                m_totalNumBootInstances += m_bootPhases[i].m_iBootInstances.Count;
            }

            if (m_preloadFirstGameScene)
                m_totalNumBootInstances++;

            m_phaseIndex = 0;
            InitNextPhase();

            if (m_includeIntroAnimationScene)
            {
                // Build index 1 is loaded additively, so the loading screen scene stays loaded
                // meanwhile.
                m_introAnimLoadAsyncOp = SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
            }

            if (m_preloadFirstGameScene)
            {
                // With an intro scene at index 1 the first game scene is index 2; without it,
                // index 1.
                if (m_includeIntroAnimationScene)
                {
                    m_firstGameSceneLoadAysncOp = SceneManager.LoadSceneAsync(2, LoadSceneMode.Single);            
                }
                else
                {
                    m_firstGameSceneLoadAysncOp = SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);            
                }

                // The load stalls at 0.9 progress until IntroAnimationFinished sets this back to
                // true.
                m_firstGameSceneLoadAysncOp.allowSceneActivation = false;
            }

            state = BootState.INIT;
        }
        
        void InitNextPhase()
        {
            // Requires m_bootPhases to hold an entry at m_phaseIndex; index 0 is read as soon as
            // Init runs.
            m_currentPhase = m_bootPhases[m_phaseIndex].m_iBootInstances;
            for (int i = 0; i < m_currentPhase.Count; i++)
            {
                m_currentPhase[i].Init();
            }
        }
        
        void Update()
        {
            if (state != BootState.INIT)
                return;
                
            // Each finished instance counts 1 and each unfinished one its progress clamped to
            // 0..1. For example, one finished instance and one at 0.5 give 1.5.
            bool phaseComplete = true;
            float phaseProgress = 0.0f;
            
            for (int i = 0; i < m_currentPhase.Count; i++)
            {
                if (m_currentPhase[i].IsBootFinished)
                {
                    phaseProgress++;
                }
                else
                {
                    phaseComplete = false;
                    
                    // Check if progress from last bootinstances, as 1 is added if its complete 
                    phaseProgress += Mathf.Clamp(m_currentPhase[i].Progress, 0.0f, 1f);
                }
            }

            // For the last boot instance, also test the intro animation scene load async is complete
            if (m_phaseIndex == m_bootPhases.Count - 1)
            {
                // A requested scene load that never started (null) also holds the last phase open.
                if ((m_includeIntroAnimationScene && (m_introAnimLoadAsyncOp == null || m_introAnimLoadAsyncOp.progress < 1.0f)) ||
                    (m_preloadFirstGameScene && (m_firstGameSceneLoadAysncOp == null || m_firstGameSceneLoadAysncOp.progress < 0.9f)))      // NOTE: .progress only goes to 0.9 until actual scene activation is performed
                {
                    phaseComplete = false;
                }
            }

            if (phaseComplete)
            {
                Debug.Log("Boot Phase #" + m_phaseIndex + " complete");

                if (m_phaseIndex == m_bootPhases.Count - 1)
                {
                    Debug.Log("All iBoot Phases Finished");
                    
                    state = BootState.COMPLETE;
                    // The bar is set to full only here; while loading it is capped at 0.95.
                    m_loadingScreen.SetLoadingBarProgress(1f);
                    Debug.Log("Finished loading ");
                    if (m_includeIntroAnimationScene)
                        PlayIntroAnimation();
                    else
                        IntroAnimationFinished();
                    return;
                }
                else
                {
                    // Folds this phase's count into the offset and resets phaseProgress. The lines
                    // below then add scene progress and the offset to a fresh phase that starts at
                    // zero.
                    m_phaseProgressOffset += phaseProgress;
                    phaseProgress = 0f;
                    m_phaseIndex++;
                    InitNextPhase();
                }
            }
            
            // Add the intro animation scene load progress
            phaseProgress += m_introAnimLoadAsyncOp != null ? m_introAnimLoadAsyncOp.progress : 0.0f;
            
            // Dividing by 0.9 makes the held ceiling of the background load count as one full
            // unit.
            if (m_preloadFirstGameScene)
            {
                phaseProgress += m_firstGameSceneLoadAysncOp != null ? m_firstGameSceneLoadAysncOp.progress / 0.9f : 0.0f;
            }

            phaseProgress += m_phaseProgressOffset;
            // Example: an offset of 3, a current phase at 1.5 and the intro load at 1, over a
            // total of 7, give 5.5 / 7 * 0.95 ≈ 0.746.
            m_loadingScreen.SetLoadingBarProgress(phaseProgress / m_totalNumBootInstances * 0.95f);     // Just to account for the final intro animation finishing, we set screen progress max to 95%
        }
        
        #region EVENT HANDLERS
        
        void PlayIntroAnimation()
        {
            // Hides the loading screen, then hands control to IntroAnimation, which receives
            // IntroAnimationFinished as its completion callback.
            m_loadingScreen.gameObject.SetActive(false);
            IntroAnimation.Instance.PlayAnimation(IntroAnimationFinished);
        }
        
        void IntroAnimationFinished()
        {
            Debug.Log("Load Game Scene");
            // Update returns early once the state is COMPLETE, so nothing reads the loading screen
            // after this.
            m_loadingScreen = null;

            if (m_preloadFirstGameScene)
            {
                // Releases the held background load; it was started in Single mode, so it replaces
                // the loaded scenes when it activates.
                m_firstGameSceneLoadAysncOp.allowSceneActivation = true;
            }
            else
            {
                if (m_includeIntroAnimationScene)
                    SceneManager.LoadScene(2);
                else
                    SceneManager.LoadScene(1);
            }
        }
        
        #endregion
    }
}
