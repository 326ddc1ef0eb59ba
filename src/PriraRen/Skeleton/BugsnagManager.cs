using UnityEngine;
using System.Collections;

namespace PriraRen.Skeleton
{
    public class BugsnagManager : AbstractBootInstance
    {
        bool m_finished;
        public BugsnagManager() { }

        public override bool IsBootFinished { get { return m_finished; } }

        /// <summary>
        /// The API key is set on the attached component before the GameObject is activated.
        /// </summary>
        public override void Init()
        {
            Bugsnag instance = GetComponent<Bugsnag>();
            if (instance != null)
            {
                instance.BugsnagApiKey = "YOUR_BUGSNAG_API_KEY";
            }

            // enable Bugsnag component on boot
            gameObject.SetActive(true);

            StartCoroutine(WaitForInitCall());
        }

        // always wait for bugsnag to be initialised so lingering exceptions from splash/preloader can be captured
        IEnumerator WaitForInitCall()
        {
            // Waiting two frames lets Bugsnag initialise before release stage and version are set
            // and boot is reported finished.
            yield return false;
            yield return false;

            Bugsnag.ReleaseStage = "development";
            Bugsnag.AppVersion = Application.version;

            m_finished = true;
        }
    }
}
