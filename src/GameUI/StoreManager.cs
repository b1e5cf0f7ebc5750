/*
 * Drives the in-game store. InitializeStore sets up each item type and opens the first tab.
 * Clicking an item previews it on the store model and, if the item is owned, makes it the one in
 * use. The buy button spends gold and records the purchase. Ownership and the in-use id per type
 * are kept in PlayerPrefs, and the static lookups read the singleton's typeDatas.
 * _selectedStoreItem is shared by the buy button, the gold-change refresh and UpdateBuyButton, so
 * a tab must be selected before any of them run.
 */
using System;
using System.Collections.Generic;
using AdsScripts;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameUI
{
	public class StoreManager : MonoBehaviour
	{
		public List<ItemTypeData> typeDatas;

		public Color selectedTabColor;
		public Color unselectedTabColor;

		public Vector2 selectedTabSize;
		public Vector2 unselectedTabSize;

		public StoreModelScript storeModel;

		public Button buyButton;
		public TextMeshProUGUI buyButtonPriceText;

		public Button coinRewardButton;
		
		StoreItemScript _selectedStoreItem;

		public static StoreManager Instance { get; private set; }

		public static bool IsGet100Coin;

		void Awake()
		{
			if (Instance)
			{
				Destroy(gameObject);
			}
			else
			{
				Instance = this;
			}
		}

		public void InitializeStore()
		{
			for (var i = 0; i < typeDatas.Count; i++)
			{
				typeDatas[i].Initialize(i);
			}

			SelectTab(0);
			
			buyButton.onClick.AddListener(() =>
			{
				// Gold is checked again at click time because PurchaseItem deducts the price
				// without checking.
				if (GameManager.Instance.GoldCount >= _selectedStoreItem.price)
				{
					PurchaseItem(_selectedStoreItem);
				}
			});

			coinRewardButton.onClick.AddListener(() =>
			{
				SDKManager.Instance.ShowAd(ShowAdType.Reward, 1, "免费500金币");//在Ad里处理
				IsGet100Coin = true;
			});
		}

		public void Get100Coins()
		{
			GameManager.Instance.GoldCount += 500;
		}

		private void OnEnable()
		{
			if (storeModel)
			{
				coinRewardButton.gameObject.SetActive(true);
				storeModel.gameObject.SetActive(true);
			}
			GameManager.GoldCountChanged += OnGoldCountChanged;
		}

		private void OnDisable()
		{
			if (storeModel)
			{
				storeModel.gameObject.SetActive(false);
			}
			GameManager.GoldCountChanged -= OnGoldCountChanged;
		}

		private void OnGoldCountChanged(int goldCount)
		{
			UpdateUi();
		}

		public void SelectTab(int tabIndex)
		{
			// Each tab switch first resets the preview model to the in-use character and shirt and
			// stops any animation, so a preview from another tab does not carry over.
			storeModel.SetActiveCharacter(ItemIdInUse(StoreItemType.Character));
			var texture2D = GetItemWithData(StoreItemType.Tshirt, ItemIdInUse(StoreItemType.Tshirt)).tshirtTexture;
			storeModel.SetCharacterTexture(texture2D);
			storeModel.StopAnimation();

			for (var i = 0; i < typeDatas.Count; i++)
			{
				var tab = typeDatas[i].tab;
				var itemContainer = typeDatas[i].itemContainer;

				var itemIndex = i;

				var isSelectedType = itemIndex == tabIndex;

				if (isSelectedType)
				{
					var storeItems = typeDatas[itemIndex].Items;
					var itemType = ItemIdInUse(typeDatas[itemIndex].type);
					foreach (var storeItem in storeItems)
					{
						// Clicking the in-use item selects it, which sets _selectedStoreItem and
						// the buy button for the newly opened tab.
						if (itemType == storeItem.itemId)
						{
							OnItemClicked(storeItem);
						}
						storeItem.UpdateUi();
					}
				}

				tab.GetComponent<Image>().color = isSelectedType ? selectedTabColor : unselectedTabColor;
				tab.GetComponent<RectTransform>().sizeDelta =
					isSelectedType ? selectedTabSize : unselectedTabSize;

				itemContainer.SetActive(isSelectedType);
				// Moves the container's first child so its top edge sits at the anchor while
				// keeping its height. For example, offsetMax.y 50 and offsetMin.y -100 become 0
				// and -150, and the height stays 150.
				var rectTransform = itemContainer.transform.GetChild(0).GetComponent<RectTransform>();
				var offsetMaxY = rectTransform.offsetMax.y;
				rectTransform.offsetMax = Vector2.zero;
				rectTransform.offsetMin = rectTransform.offsetMin + Vector2.down * offsetMaxY;
			}
		}

		public void OnItemClicked(StoreItemScript storeItem)
		{
			Debug.Log("当前物品的ID是: " + storeItem.itemId+"价格是: " + storeItem.price);
			// An owned item goes into use on click, and the buy button is shown only for unowned
			// items.
			var purchased = IsItemPurchased(storeItem);
			if (purchased)
			{
				UseItem(storeItem);
			}
			buyButton.gameObject.SetActive(!purchased);
			SelectItem(storeItem);
		}

		static void UseItem(StoreItemScript storeItem)
		{
			PlayerPrefs.SetInt(PlayerPrefKeys.StoreItemInUse(storeItem.itemType), storeItem.itemId);
		}

		public Texture TshirtInUse()
		{
			var storeItem = GetItemWithData(StoreItemType.Tshirt, ItemIdInUse(StoreItemType.Tshirt));
			return storeItem.tshirtTexture;
		}

		public int AnimationInUse()
		{
			var storeItem = GetItemWithData(StoreItemType.Animation, ItemIdInUse(StoreItemType.Animation));
			return storeItem.animationClipId;
		}

		public int CharacterInUse()
		{
			var storeItem = GetItemWithData(StoreItemType.Character, ItemIdInUse(StoreItemType.Character));
			return storeItem.characterPrefabId;
		}

		public static int ItemIdInUse(StoreItemType itemType)
		{
			// Falls back to the type's DefaultItemId when nothing has been saved for that type;
			// Instance must already exist.
			var defaultType = Instance.typeDatas.Find(itemTypeData => itemTypeData.type == itemType);
			var idInUse = defaultType.DefaultItemId;

			var itemId = PlayerPrefs.GetInt(PlayerPrefKeys.StoreItemInUse(itemType), idInUse);

			return itemId;
		}

		void SelectItem(StoreItemScript storeItemScript)
		{
			switch (storeItemScript.itemType)
			{
				case StoreItemType.Tshirt:
					storeModel.SetCharacterTexture(storeItemScript.tshirtTexture);
					break;
				case StoreItemType.Animation:
					storeModel.PlayAnimation(storeItemScript.animationClipId);
					break;
				case StoreItemType.Character:
					storeModel.SetActiveCharacter(storeItemScript.characterPrefabId);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			var data = typeDatas.Find(data1 => data1.type == storeItemScript.itemType);
			foreach (var item in data.Items)
			{
				item.ItemSelected(item.itemId == storeItemScript.itemId);
			}

			_selectedStoreItem = storeItemScript;
			UpdateBuyButton();
		}

		public StoreItemScript GetItemWithData(StoreItemType itemType, int itemId)
		{
			var itemTypeData = typeDatas.Find(typeData => typeData.type == itemType);
			var storeItem = itemTypeData.Items.Find(itemScript => itemScript.itemId == itemId);
			return storeItem;
		}

		public static bool IsItemPurchased(StoreItemScript itemScript)
		{
			// Free and default items count as owned without any saved record.
			if (itemScript.price == 0 || itemScript.defaultItem)
				return true;
			var pruchaseKey = PlayerPrefKeys.PurchasedStoreItems(itemScript.itemType);
			var purchasedItems = PlayerPrefs.GetString(pruchaseKey);
			// Purchases are stored as one string per type, with each id wrapped in underscores.
			// After buying 3 and 12 the value is _3__12_, and a check for 1 looks for _1_, which
			// does not match 12.
			return purchasedItems.Contains($"_{itemScript.itemId}_");
		}

		public void PurchaseItem(StoreItemScript storeItem)
		{
			GameManager.Instance.GoldCount -= storeItem.price;

			var pruchaseKey = PlayerPrefKeys.PurchasedStoreItems(storeItem.itemType);
			var purchasedItems = PlayerPrefs.GetString(pruchaseKey);
			purchasedItems = purchasedItems + $"_{storeItem.itemId}_";
			PlayerPrefs.SetString(pruchaseKey, purchasedItems);
			buyButton.gameObject.SetActive(false);
			UseItem(storeItem);
			UpdateUi();
		}

		void UpdateUi()
		{
			var data = typeDatas.Find(data1 =>
			{
				return data1.type == _selectedStoreItem.itemType;
			});
			foreach (var item in data.Items)
			{
				item.UpdateUi();
			}
			UpdateBuyButton();
		}

		void UpdateBuyButton()
		{
			// The button stays visible but is disabled when the selected item costs more than the
			// current gold.
			var priceForSelectedItem = _selectedStoreItem.price;
			buyButtonPriceText.text = priceForSelectedItem.ToString();
			buyButton.interactable = priceForSelectedItem <= GameManager.Instance.GoldCount;
		}

		private void AdManager_OnRewardedReady()
		{
			coinRewardButton.gameObject.SetActive(true);
		}
	}
}
