/*
 * A single store tile that shows its own state. UpdateUi and ItemSelected ask StoreManager whether
 * the item is owned and which id is in use for its type, then set the use label, price, lock and
 * background. A click is passed on to StoreManager.OnItemClicked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameUI
{
    public class StoreItemScript : MonoBehaviour, IPointerClickHandler
    {
        public int itemId;
        public StoreItemType itemType;
        public int price;

        public Image background;
        public Image itemTexture;
        public Sprite selectedItemSprite, unselectedItemSprite;
        public TextMeshProUGUI useText;
        public GameObject pricePanel;
        public TextMeshProUGUI priceText;
        public GameObject lockedPanel;
        public GameObject lockIcon;
    
        public bool defaultItem;
        /// <summary>
        /// StoreManager reads only the field that matches itemType: the texture for shirts, the
        /// clip id for animations and the prefab id for characters.
        /// </summary>
        [HideInInspector] 
        public Texture tshirtTexture;
        [HideInInspector]
        public int animationClipId;
        [HideInInspector]
        public int characterPrefabId;

        public void UpdateUi()
        {
            var purchased = StoreManager.IsItemPurchased(this);
            // An owned item always counts as purchasable, so the lock icon shows only for unowned
            // items the player cannot afford. For example, price 300 with 200 gold and not owned
            // shows the lock, the price and the locked panel.
            var canPurchase = GameManager.Instance.GoldCount >= price || purchased;
            var itemIdInUse = StoreManager.ItemIdInUse(itemType);
            var useStr = MultiLanguageControl.Instance.GetText("use");
            var inUseStr = MultiLanguageControl.Instance.GetText("itemInUse");
            useText.text = itemIdInUse == itemId ? inUseStr : useStr;
            priceText.text = price.ToString();
            useText.gameObject.SetActive(purchased);
            lockIcon.SetActive(!canPurchase);
            pricePanel.SetActive(!purchased);
            lockedPanel.SetActive(!purchased);
        }

        public void ItemSelected(bool value)
        {
            var useStr = MultiLanguageControl.Instance.GetText("use");
            var inUseStr = MultiLanguageControl.Instance.GetText("itemInUse");
            var itemIdInUse = StoreManager.ItemIdInUse(itemType);
            useText.text = itemIdInUse == itemId ? inUseStr : useStr;
            useText.gameObject.SetActive(StoreManager.IsItemPurchased(this));
            
            background.sprite = value ? selectedItemSprite : unselectedItemSprite;
        }

        public void ItemPurchased()
        {
            pricePanel.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            StoreManager.Instance.OnItemClicked(this);
        }
    }
}
