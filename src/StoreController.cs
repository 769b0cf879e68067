/*
 * Builds the store's three card lists once at startup and switches which list is visible. Awake
 * sorts each serialized StoreItem array in place. It gives any item without a saved entry in
 * PersistenceEngine.StoreItems a default built from the asset, then instantiates one card per item
 * under that list's parent. Each public UpdateStore method refreshes one list's cards and shows
 * only that list's scroll view and underline.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StoreController : MonoSingleton<StoreController>
{
    /// <summary>
    /// The three arrays pair by number with the parents below: the first list is shown by
    /// UpdateStore, the second by UpdateStore2 and the third by UpdateStore3.
    /// </summary>
    [SerializeField] StoreItem[] _items;
    [SerializeField] StoreItem[] _items2;
    [SerializeField] StoreItem[] _items3;

    [SerializeField] GameObject _guiItemPrefab;

    [SerializeField] Transform _itemsParent;
    [SerializeField] Transform _itemsParent2;
    [SerializeField] Transform _itemsParent3;

    [SerializeField] GameObject _bikesScroll;
    [SerializeField] GameObject _ridersScroll;
    [SerializeField] GameObject _levelsScroll;

    [SerializeField] GameObject _bikesUnderline;
    [SerializeField] GameObject _ridersUnderline;
    [SerializeField] GameObject _levelsUnderline;

    public StoreItem[] Items { get { return _items; } }
    public StoreItem[] Items2 { get { return _items2; } }

    protected override void Awake()
    {
        base.Awake();

        ProcessStoreItems(_items, _itemsParent);
        ProcessStoreItems(_items2, _itemsParent2);
        ProcessStoreItems(_items3, _itemsParent3);
    }

    void ProcessStoreItems(StoreItem[] items, Transform parent)
    {
        // Sorts the serialized array in place using StoreItem's own ordering, so the cards are
        // created in that order and Items and Items2 return it too.
        System.Array.Sort(items);

        var storeItems = MonoSingleton<PersistenceEngine>.Instance.StoreItems;

        for (int i = 0; i < items.Length; i++)
        {
            // Only IDs with no saved entry are seeded from the asset's RVCounter and Locked
            // values, so saved progress is kept. A repeated ID reuses the entry added first.
            if (storeItems.ContainsKey(items[i].ID) == false)
            {
                var storeItemData = new StoreItemData();
                storeItemData.RVCounter = items[i].RVCounter;
                storeItemData.Locked = items[i].Locked;

                storeItems.Add(items[i].ID, storeItemData);
            }
            MonoSingleton<PersistenceEngine>.Instance.StoreItems = storeItems;
            StoreItemData _data = MonoSingleton<PersistenceEngine>.Instance.StoreItems[items[i].ID];

            GameObject _item = Instantiate(_guiItemPrefab);
            _item.transform.SetParent(parent, false);
            _item.GetComponent<StoreItemController>().Initialize(items[i]);
        }
    }

    /// <summary>
    /// Child i of the parent is matched to items[i]. This holds only while the parent's children
    /// are exactly the cards ProcessStoreItems created, in the same sorted order.
    /// </summary>
    void UpdateStore(StoreItem[] items, Transform parent)
    {
        for (int i = 0; i < items.Length; i++)
        {
            parent.GetChild(i).GetComponent<StoreItemController>().UpdateVisuals();
        }
    }

    public void UpdateStore()
    {
        UpdateStore(_items, _itemsParent);
        _bikesScroll.SetActive(true);
        _ridersScroll.SetActive(false);
        _bikesUnderline.SetActive(true);
        _ridersUnderline.SetActive(false);
        _levelsScroll.SetActive(false);
        _levelsUnderline.SetActive(false);
    }

    public void UpdateStore2()
    {
        UpdateStore(_items2, _itemsParent2);
        _bikesScroll.SetActive(false);
        _ridersScroll.SetActive(true);
        _bikesUnderline.SetActive(false);
        _ridersUnderline.SetActive(true);
        _levelsScroll.SetActive(false);
        _levelsUnderline.SetActive(false);
    }

    public void UpdateStore3()
    {
        UpdateStore(_items3, _itemsParent3);
        _bikesScroll.SetActive(false);
        _ridersScroll.SetActive(false);
        _bikesUnderline.SetActive(false);
        _ridersUnderline.SetActive(false);
        _levelsScroll.SetActive(true);
        _levelsUnderline.SetActive(true);
    }




}
