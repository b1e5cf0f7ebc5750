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

		// Gathered from the container on each read, so what is in use can be read before Initialize.
		public List<StoreItemScript> Items
		{
			get { return new List<StoreItemScript>(itemContainer.GetComponentsInChildren<StoreItemScript>(true)); }
		}

		public int DefaultItemId
		{
			get { return Items.Find(item => item.defaultItem).itemId; }
		}

		public void Initialize(int index)
		{
			tab.onClick.AddListener(() => StoreManager.Instance.SelectTab(index));
		}
	}
}
