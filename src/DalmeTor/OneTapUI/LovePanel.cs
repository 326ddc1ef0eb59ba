/*
 * Asks the player whether they love the game. Each answer and the close button raise their own
 * event, then close the LOVE panel through OneTapManager.
 */
using System;
using UnityEngine;

namespace DalmeTor.OneTapUI
{
    /// <summary>
    /// The "do you love the game?" prompt; each of its buttons closes it.
    /// </summary>
    public class LovePanel : MonoBehaviour
    {
        public event Action<bool> ChooseLoveOption;
        public event Action<LovePanel> CloseLovePanel;

        public void ChooseYes()
        {
            Choose(true);
        }

        public void ChooseNo()
        {
            Choose(false);
        }

        public void Close()
        {
            if (CloseLovePanel != null)
            {
                CloseLovePanel(this);
            }
            OneTapManager.Instance.ClosePanel(PanelID.LOVE);
        }

        /// <summary>
        /// The answer is raised before closing, so listeners run while the panel is still open.
        /// </summary>
        private void Choose(bool a_love)
        {
            if (ChooseLoveOption != null)
            {
                ChooseLoveOption(a_love);
            }
            OneTapManager.Instance.ClosePanel(PanelID.LOVE);
        }
    }
}
