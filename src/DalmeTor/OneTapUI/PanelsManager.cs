/*
 * Keeps open panels as a stack in opening order. Opening moves a panel to the top and activates
 * it; closing removes it wherever it sits and deactivates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalmeTor.OneTapUI
{
    /// <summary>
    /// Keeps the open panels in the order they were opened; the last one still open is current.
    /// </summary>
    [Serializable]
    public class PanelsManager
    {
        [SerializeField]
        private Panel[] m_panels = new Panel[0];

        private List<Panel> m_openPanels = new List<Panel>();

        public Panel CurrentPanel
        {
            get { return m_openPanels.Count > 0 ? m_openPanels[m_openPanels.Count - 1] : null; }
        }

        public void OpenPanel(PanelID a_id)
        {
            Panel t_panel = GetPanel(a_id);
            // Removing first keeps each panel in the list once, and reopening an open panel brings
            // it back to the top.
            m_openPanels.Remove(t_panel);
            m_openPanels.Add(t_panel);
            t_panel.gameObject.SetActive(true);
        }

        public void ClosePanel(PanelID a_id)
        {
            Panel t_panel = GetPanel(a_id);
            m_openPanels.Remove(t_panel);
            t_panel.gameObject.SetActive(false);
        }

        private Panel GetPanel(PanelID a_id)
        {
            return Array.Find(m_panels, a_panel => a_panel.ID == a_id);
        }
    }
}
