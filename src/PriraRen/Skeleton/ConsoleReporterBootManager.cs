/*
 * Boot step that calls SRDebug.Init and reports finished immediately, so the boot sequence never
 * waits on it.
 */
using UnityEngine;

namespace PriraRen.Skeleton
{
    public class ConsoleReporterBootManager : AbstractBootInstance
    {
        bool m_finished;
        public ConsoleReporterBootManager() { }

        public override bool IsBootFinished { get { return m_finished; } }

        public override void Init()
        {
            SRDebug.Init();

            m_finished = true;
        }
    }
}
