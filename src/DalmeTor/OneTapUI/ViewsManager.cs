/*
 * Holds the panel stack that OneTapManager opens and closes panels through.
 */
using System;

namespace DalmeTor.OneTapUI
{
    [Serializable]
    public class ViewsManager
    {
        public PanelsManager panelsManager = new PanelsManager();
    }
}
