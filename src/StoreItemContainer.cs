using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store's themes with their backgrounds; whether one is unlocked is read from the
/// GameDataLoader that OneTapManager holds, so both see the same state.
/// </summary>
public class StoreItemContainer : MonoBehaviour
{
    [Serializable]
    public class StoreItem
    {
        public string id;
        public Sprite background;

        public bool isUnlocked
        {
            get { return DalmeTor.OneTapUI.OneTapManager.Instance.gameDataLoader.GetItem(id).isUnlocked; }
        }
    }

    public List<StoreItem> m_storeItemContainer = new List<StoreItem>();
}
