using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
	/// <summary>
	/// One store tab: its type, tab button and the container holding its items.
	/// </summary>
	[Serializable]
	public class ItemTypeData
	{
		public StoreItemType type;
		public Button tab;
		public GameObject itemContainer;

		public List<StoreItemScript> Items { get; private set; }

		public int DefaultItemId
		{
			get { return Items.Find(item => item.defaultItem).itemId; }
		}

		public void Initialize(int index)
		{
			Items = new List<StoreItemScript>(itemContainer.GetComponentsInChildren<StoreItemScript>(true));
			tab.onClick.AddListener(() => StoreManager.Instance.SelectTab(index));
		}
	}
}
