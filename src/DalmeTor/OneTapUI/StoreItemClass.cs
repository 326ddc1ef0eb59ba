/*
 * One store item as read from JSON: its id, coin cost and unlock state.
 */
using System;

namespace DalmeTor.OneTapUI
{
    [Serializable]
    public class StoreItemClass
    {
        public string id;
        public int cost;
        public bool isUnlocked;
    }
}
