using System.Collections.Generic;
using GameUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    public static List<Texture> ShirtTextures;
    static Button StoreBack;

    // The store screen: three tabs of items (id 0 default and free), buy, free-coin and back buttons,
    // and the preview model.
    static void BuildStore()
    {
        var store = StoreUi<StoreManager>("StoreScreen", null);
        store.selectedTabColor = Color.yellow;
        store.unselectedTabColor = Color.gray;
        store.selectedTabSize = new Vector2(240, 120);
        store.unselectedTabSize = new Vector2(200, 100);
        store.typeDatas = new List<ItemTypeData>();
        ShirtTextures = new List<Texture>();
        Sprite selected = new Sprite("ItemSelected"), unselected = new Sprite("ItemUnselected");
        var prices = new[] { new[] { 0, 200, 400, 800 }, new[] { 0, 300, 600 }, new[] { 0, 1000, 2000 } };
        for (var t = 0; t < 3; t++)
        {
            var type = (StoreItemType)t;
            var tab = StoreUi<Button>("Tab" + type, store.transform);
            tab.gameObject.AddComponent<Image>();
            var container = StoreUi<RectTransform>(type + "Items", store.transform);
            var content = StoreUi<RectTransform>("Content", container);
            for (var id = 0; id < prices[t].Length; id++)
            {
                var item = StoreUi<StoreItemScript>(type.ToString() + id, content);
                item.itemId = item.animationClipId = item.characterPrefabId = id;
                item.itemType = type;
                item.price = prices[t][id];
                item.defaultItem = id == 0;
                item.background = item.gameObject.AddComponent<Image>();
                item.itemTexture = StoreUi<Image>("Icon", item.transform);
                item.selectedItemSprite = selected;
                item.unselectedItemSprite = unselected;
                item.useText = StoreUi<TextMeshProUGUI>("Use", item.transform);
                item.pricePanel = StoreUi<Image>("PricePanel", item.transform).gameObject;
                item.priceText = StoreUi<TextMeshProUGUI>("Price", item.pricePanel.transform);
                item.lockedPanel = StoreUi<Image>("Locked", item.transform).gameObject;
                var lockIcon = StoreUi<TextMeshProUGUI>("Lock", item.lockedPanel.transform);
                lockIcon.text = "locked";
                item.lockIcon = lockIcon.gameObject;
                if (type == StoreItemType.Tshirt)
                {
                    ShirtTextures.Add(item.tshirtTexture = new Texture("Shirt" + id));
                }
            }
            store.typeDatas.Add(new ItemTypeData { type = type, tab = tab, itemContainer = container.gameObject });
        }
        store.buyButton = StoreUi<Button>("Buy", store.transform);
        store.buyButtonPriceText = StoreUi<TextMeshProUGUI>("BuyPrice", store.buyButton.transform);
        store.coinRewardButton = StoreUi<Button>("FreeCoins", store.transform);
        StoreBack = StoreUi<Button>("StoreBack", store.transform);

        var model = new GameObject("StoreModel").AddComponent<StoreModelScript>();
        var characters = new List<Animator>();
        for (var id = 0; id < 3; id++)
        {
            var character = new GameObject("StoreCharacter" + id).AddComponent<Animator>();
            character.transform.SetParent(model.transform, false);
            var body = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
            body.transform.SetParent(character.transform, false);
            characters.Add(character);
        }
        Host.SetField(model, "characters", characters);
        Host.SetField(model, "material", new Material("StoreModel"));
        store.storeModel = model;
    }

    static T StoreUi<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        var component = go.GetComponent<T>();
        return component ? component : go.AddComponent<T>();
    }
}
