using UnityEngine;

namespace DalmeTor.OneTapUI
{
    /// <summary>
    /// Marks a panel's GameObject with the ID it is opened and closed by.
    /// </summary>
    public class Panel : MonoBehaviour
    {
        public PanelID ID;
    }
}
