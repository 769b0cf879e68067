using System;

/// <summary>
/// Saved progress of one store item, keyed by the item's ID in PersistenceEngine.StoreItems.
/// </summary>
[Serializable]
public class StoreItemData
{
    public int RVCounter;
    public bool Locked = true;
}
