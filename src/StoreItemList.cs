/*
 * Builds a lookup from each StoreItem's ID when the asset is enabled, and exposes it through
 * ItemList, which is null before that.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Store Item List", menuName = "Store Item List", order = 1)]
public class StoreItemList : ScriptableObject
{
	[SerializeField]
	private List<StoreItem> StoreItems;

	private Dictionary<string, StoreItem> _itemList;

	public Dictionary<string, StoreItem> ItemList { get { return _itemList; } }

	//------------------------------------------
	void OnEnable()
	{
		_itemList = new Dictionary<string, StoreItem>();
		foreach (var s in StoreItems)
		{
			// Dictionary.Add throws on a repeated or null ID, so every ID in the list must be set
			// and distinct.
			_itemList.Add(s.ID, s);
		}
	}
}
