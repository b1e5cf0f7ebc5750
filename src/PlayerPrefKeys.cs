/// <summary>
/// PlayerPrefs key strings of the store: the item in use and the purchased items of each type.
/// </summary>
public static class PlayerPrefKeys
{
    public static string StoreItemInUse(StoreItemType itemType)
    {
        return "StoreItemInUse_" + itemType;
    }

    public static string PurchasedStoreItems(StoreItemType itemType)
    {
        return "PurchasedStoreItems_" + itemType;
    }
}
