/*
 * Shows a newly unlocked store item in a prize pop-up. Whether it shows depends on
 * CanvasController.newPrize: Awake hides the pop-up when no prize is pending, and CanvasController
 * opens it and then calls NewUnlock. NewUnlock copies the shared Item, spawns a rotating model or
 * sets a sprite, and writes the text for the unlock condition. Claim only fires an animator
 * trigger. changeToNew and closePopUp both clear the flag, return to the title panel and remove
 * the spawned model, but only changeToNew equips the item and raises the static change event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnlockedPopUp : MenuController
{
    public StoreItem Item;
    public StoreItem NewItem;
    public TextMeshProUGUI UnlockText;
    public GameObject PopUP;
    public Transform spawnPos;
    public GameObject currentSpawn;
    public Sprite currentSpawnIMG;
    public GameObject spawned;
    public int itemType;

    public GameObject claim;
    public GameObject select;
    public GameObject continueB;

    public Animator anim;

    public Image _previewImage;
    public delegate void UnlockedPopUPEvent();
    /// <summary>
    /// Raised by changeToNew without a null check, so at least one handler must be subscribed by
    /// then.
    /// </summary>
    public static event UnlockedPopUPEvent change;

    protected override void Awake()
    {
        // Checked before base.Awake so the pop-up starts hidden unless a prize is already pending.
        if (!ShouldEnable())
        {
            gameObject.SetActive(false);
        }

        anim = GetComponent<Animator>();

        base.Awake();
    }

    public bool ShouldEnable()
    {
        var newPrize = MonoSingleton<CanvasController>.Instance.newPrize;
        if (newPrize == true)
        {
            return true;
        }
        return false;
    }

    public void NewUnlock() 
    {
        MonoSingleton<Conffetti>.Instance.spawnConffetti();
        Item = MonoSingleton<CanvasController>.Instance.Item;
        // Bikes and riders get a spinning 3D model; every other type only shows its sprite.
        if (Item.ItemType == StoreItem.Type.Bike || Item.ItemType == StoreItem.Type.Rider)
        {
            currentSpawn = Item.Prefab;
            spawned = Instantiate(currentSpawn, spawnPos);
            // Layer 5 is Unity's built-in UI layer; only the root and its direct children are
            // moved to it, not deeper descendants.
            spawned.layer = 5;
            foreach (Transform eachChild in spawned.transform)
            {
                eachChild.gameObject.layer = 5;
            }
            if (Item.ItemType == StoreItem.Type.Bike)
            {
                // Both types get the same 42x scale and the same offset under spawnPos; for
                // example, a prefab at scale 1 ends at 42.
                spawned.transform.localScale = spawned.transform.localScale * 42;
                spawned.transform.localPosition = new Vector3(-2, 10, -100);
            }
            if (Item.ItemType == StoreItem.Type.Rider)
            {
                spawned.transform.localScale = spawned.transform.localScale * 42;
                spawned.transform.localPosition = new Vector3(-2, 10, -100);
            }
            Rotator rotReference = spawned.AddComponent<Rotator>();
            rotReference.SelectedAxis = Rotator.Axis.y;
            rotReference.Rotate = true;
        }
        else
        {
            _previewImage.sprite = Item.Sprite;
        }
        // Each unlock rule writes its own threshold into the text; for example, Score with 500
        // gives "earn $500 in one race". Wins stores the sprite in currentSpawnIMG instead of the
        // prefab. An UnlockBy value not listed keeps the previous text, which is empty after a
        // close.
        if (Item.UnlockBy == StoreItem.Unlock.Crashes)
        {
            UnlockText.text = Item.Crashes.ToString() + " crashes total";
            currentSpawn = Item.Prefab;
        }
        else if (Item.UnlockBy == StoreItem.Unlock.Flips)
        {
            UnlockText.text = Item.Flips.ToString() + " flips in one race";
            currentSpawn = Item.Prefab;
        }
        else if (Item.UnlockBy == StoreItem.Unlock.OverallFlips)
        {
            UnlockText.text = Item.OverallFlips.ToString() + " lifetime flips";
            currentSpawn = Item.Prefab;
        }
        else if (Item.UnlockBy == StoreItem.Unlock.Score)
        {
            UnlockText.text = "earn $" + Item.Score.ToString() + " in one race";
            currentSpawn = Item.Prefab;
        }
        else if (Item.UnlockBy == StoreItem.Unlock.OverallScore)
        {
            UnlockText.text = "$" + Item.OverallScore.ToString() + " lifetime earnings";
            currentSpawn = Item.Prefab;
        }
        else if (Item.UnlockBy == StoreItem.Unlock.Unlocks)
        {
            UnlockText.text = Item.Unlocks.ToString() + " total unlocks";
            currentSpawn = Item.Prefab;
        }
        else if (Item.UnlockBy == StoreItem.Unlock.Level)
        {
            UnlockText.text = Item.Level.ToString() + " races finished";
            currentSpawn = Item.Prefab;
        }
        else if (Item.UnlockBy == StoreItem.Unlock.Wins)
        {
            UnlockText.text = Item.Wins.ToString() + " races won";
            currentSpawnIMG = Item.Sprite;
        }
    }
    public void Claim()
    {
        anim.SetTrigger("claim");
    }

    public void changeToNew()
    {
        MonoSingleton<CanvasController>.Instance.newPrize = false;
        // The title transition resets the game before the chosen item is saved below.
        MonoSingleton<CanvasController>.Instance.TransitionToTitleScreen();
        if (Item.ItemType == StoreItem.Type.Bike)
        {
            // Only bikes and riders can be equipped; other types are recorded nowhere here.
            MonoSingleton<PersistenceEngine>.Instance.ChosenItem = Item.Name;
        }
        if (Item.ItemType == StoreItem.Type.Rider)
        {
            MonoSingleton<PersistenceEngine>.Instance.ChosenRider = Item.Name;
        }
        // Raised after the choice is saved, so handlers see the new ChosenItem or ChosenRider.
        change();
        Destroy(spawned);
        // Clears the per-unlock state so the next NewUnlock starts from empty text and no sprite.
        UnlockText.text = string.Empty;
        currentSpawnIMG = null;
    }

    /// <summary>
    /// Dismisses the pop-up without equipping the item or raising change.
    /// </summary>
    public void closePopUp()
    {
        currentSpawnIMG = null;
        Destroy(spawned);
        UnlockText.text = string.Empty;
        MonoSingleton<CanvasController>.Instance.newPrize = false;
        MonoSingleton<CanvasController>.Instance.TransitionToTitleScreen();
    }
}
