using System;

namespace DalmeTor.OneTapUI
{
    /// <summary>
    /// The store as read from Resources/StoreItems; item 0 is RANDOM.
    /// </summary>
    [Serializable]
    public class StoreLoaderData
    {
        public StoreItemClass[] Items;
    }
}
