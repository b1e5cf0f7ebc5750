/*
 * Checks the store screen through the headless host. Open resets and builds the scene, saves a
 * gold count, runs a frame, clicks Store and returns the shared StoreManager. Facts click tabs,
 * items, Buy, FreeCoins and StoreBack by object name, and write owned ids straight into
 * PlayerPrefs with Own. They assert on tab looks, item panels, the buy button and the items in
 * use. Owned ids are one string with each id wrapped in underscores, such as _2_.
 */
using GameUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    static StoreManager Open(int gold)
    {
        Host.Reset();
        Scene.Build();
        // Gold is saved before the first frame and the store click, so the store opens with it.
        PlayerPrefs.SetInt("GoldCount", gold);
        Host.Frame();
        Click("Store");
        return StoreManager.Instance;
    }

    static void Click(string name) => Host.Click(Host.Find(name));
    static StoreItemScript Item(string name) => Host.Find(name).GetComponent<StoreItemScript>();
    static string Text(string key) => MultiLanguageControl.Instance.GetText(key);
    /// <summary>
    /// Own replaces the whole owned list for a type.
    /// </summary>
    static void Own(StoreItemType type, string ids) => PlayerPrefs.SetString(PlayerPrefKeys.PurchasedStoreItems(type), ids);
    static Material ModelMaterial(int character) =>
        Host.Find("StoreCharacter" + character).GetComponentInChildren<SkinnedMeshRenderer>().material;

    [Fact]
    public void OpeningSelectsFirstTabAndShowsWhatIsInUse()
    {
        var store = Open(300);
        Assert.Equal(store.selectedTabColor, store.typeDatas[0].tab.GetComponent<Image>().color);
        Assert.Equal(store.selectedTabSize, store.typeDatas[0].tab.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(store.unselectedTabColor, store.typeDatas[2].tab.GetComponent<Image>().color);
        // Only the open tab's items exist, so Animation1 is absent.
        Assert.Null(Host.Find("Animation1"));
        Assert.Equal(Text("itemInUse"), Item("Tshirt0").useText.text);
        Assert.False(Item("Tshirt0").pricePanel.activeSelf);
        // With 300 gold, Tshirt1 shows no lock, while Tshirt3 at 800 is locked.
        var cheap = Item("Tshirt1");
        var dear = Item("Tshirt3");
        Assert.Equal("800", dear.priceText.text);
        Assert.True(dear.lockedPanel.activeSelf && dear.lockIcon.activeSelf);
        Assert.False(cheap.lockIcon.activeSelf || cheap.useText.gameObject.activeSelf);
        Assert.Same(Scene.ShirtTextures[0], ModelMaterial(0).mainTexture);
        Assert.Null(Host.Find("StoreCharacter1"));
        Assert.False(store.buyButton.gameObject.activeSelf);
    }

    [Fact]
    public void OwnedItemIsEquippedUnownedIsPreviewedWithPrice()
    {
        var store = Open(500);
        // Only character 2 is owned. Clicking 1 previews it at 1000 with Buy disabled until gold
        // reaches 1000, and clicking 2 equips it and removes Buy.
        Own(StoreItemType.Character, "_2_");
        Click("TabCharacter");
        Assert.Equal(store.selectedTabColor, store.typeDatas[2].tab.GetComponent<Image>().color);
        Click("Character1");
        Assert.NotNull(Host.Find("StoreCharacter1"));
        Assert.Equal("1000", store.buyButtonPriceText.text);
        Assert.False(store.buyButton.interactable);
        Assert.Equal(0, store.CharacterInUse());
        // Setting GoldCount alone enables the button, with no further click.
        GameManager.Instance.GoldCount = 1000;
        Assert.True(store.buyButton.interactable);
        Click("Character2");
        Assert.Equal(2, store.CharacterInUse());
        Assert.Equal(Text("itemInUse"), Item("Character2").useText.text);
        Assert.Equal(Text("use"), Item("Character0").useText.text);
        Assert.Null(Host.Find("Buy"));
        Click("TabAnimation");
        Click("Animation1");
        Assert.Equal("Dance1", Host.Find("StoreCharacter2").GetComponent<Animator>().CurrentState);
    }

    [Fact]
    public void BuyingTakesGoldKeepsAndEquipsTheItem()
    {
        var store = Open(1000);
        Click("Tshirt2");
        // Tshirt2 costs 400 of 1000, is recorded as _2_ and equipped, and the 600 left keeps
        // Tshirt3 at 800 locked.
        Click("Buy");
        Assert.Equal(600, GameManager.Instance.GoldCount);
        Assert.Equal("_2_", PlayerPrefs.GetString(PlayerPrefKeys.PurchasedStoreItems(StoreItemType.Tshirt)));
        Assert.Same(Scene.ShirtTextures[2], store.TshirtInUse());
        Assert.False(Item("Tshirt2").pricePanel.activeSelf);
        Assert.Equal(Text("itemInUse"), Item("Tshirt2").useText.text);
        Assert.True(Item("Tshirt3").lockIcon.activeSelf);
        Assert.Null(Host.Find("Buy"));
    }

    [Fact]
    public void TooLittleGoldOrAnIdInsideAnotherBuysNothing()
    {
        var store = Open(300);
        Click("Tshirt2");
        Assert.False(store.buyButton.interactable);
        // Invoking the click directly shows the purchase itself refuses, not only the disabled
        // button.
        store.buyButton.onClick.Invoke();
        Assert.Equal(300, GameManager.Instance.GoldCount);
        // Ids 11 and 21 contain the digits 1 and 2 but neither _1_ nor _2_, so neither shirt
        // counts as owned.
        Own(StoreItemType.Tshirt, "_11__21_");
        Assert.False(StoreManager.IsItemPurchased(Item("Tshirt1")));
        Assert.False(StoreManager.IsItemPurchased(Item("Tshirt2")));
    }

    [Fact]
    public void FreeCoinsRewardAddsGoldAndUpdatesStore()
    {
        var store = Open(100);
        Click("Tshirt2");
        Click("FreeCoins");
        // The reward adds 500, making 600, enough to unlock Tshirt2 at 400.
        Host.Run(5);
        Assert.Equal(600, GameManager.Instance.GoldCount);
        Assert.True(store.buyButton.interactable);
        Assert.False(Item("Tshirt2").lockIcon.activeSelf);
    }

    [Fact]
    public void BackClosesAndReopeningShowsFirstTabAndGoldWonMeanwhile()
    {
        var store = Open(0);
        Click("TabCharacter");
        Click("StoreBack");
        // Back removes the store screen and model and restores the main menu to full alpha;
        // reopening shows the first tab and uses the gold set meanwhile.
        Assert.Null(Host.Find("StoreScreen"));
        Assert.Null(Host.Find("StoreModel"));
        Assert.Equal(1, UiManagerNew.Instance.mainMenuUi.GetComponent<CanvasGroup>().alpha);
        GameManager.Instance.GoldCount = 300;
        Click("Store");
        Assert.Equal(store.selectedTabColor, store.typeDatas[0].tab.GetComponent<Image>().color);
        Assert.False(Item("Tshirt1").lockIcon.activeSelf);
    }

    [Fact]
    public void ItemsInUseAreReadBackAndWornInTheRace()
    {
        var store = Open(0);
        Own(StoreItemType.Tshirt, "_2_");
        Own(StoreItemType.Animation, "_1_");
        Own(StoreItemType.Character, "_2_");
        Click("Tshirt2");
        Click("TabAnimation");
        Click("Animation1");
        Click("TabCharacter");
        Click("Character2");
        Assert.Equal(1, store.AnimationInUse());
        Click("StoreBack");
        // In the race, the player wears shirt 2 and no AI material uses that texture.
        Click("PlayClassic");
        var body = Host.Find("PlayerCharacter2").GetComponentInChildren<SkinnedMeshRenderer>();
        Assert.Same(Scene.ShirtTextures[2], body.material.mainTexture);
        Assert.DoesNotContain(Scene.AiMaterials, m => m.mainTexture == Scene.ShirtTextures[2]);
    }
}
