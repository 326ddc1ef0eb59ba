/*
 * Simulates a boot step that finishes after m_timeToInitialise seconds of frame time counted from
 * Init, and reports progress as the elapsed fraction of that time.
 */
using UnityEngine;

namespace PriraRen.Skeleton
{
    public class AbstractBootTestInstance : AbstractBootInstance
    {

        public float m_timeToInitialise = 5f;

        private float m_timeTillInitialised = 0f;

        private bool m_finished;
        
        public override bool IsBootFinished
        {
		    get
            {
			    return m_finished;
            }
	    }
        
        public override float Progress
        {
		    get
            {
                // With 5 seconds set and 2 remaining, progress is 1 - 2/5 = 0.6, and it reaches 1
                // as the countdown hits zero.
                return 1 - m_timeTillInitialised / m_timeToInitialise;
            }
	    }

        public override void Init()
        {
            m_timeTillInitialised = m_timeToInitialise;
        }
        
        void Update()
        {
            if (m_timeTillInitialised > 0)
            {
                m_timeTillInitialised -= Time.deltaTime;
                if (m_timeTillInitialised <= 0)
                {
                    m_finished = true;
                }
            }
        }
    }
}
