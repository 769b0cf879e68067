/*
 * Shows the item-unlock popup. Before updateText runs, callers set currentItem, and for bikes or
 * riders also currentSpawn. closeText hides the popup, destroys the spawned copy and clears the
 * preview sprite and the unlock text.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChallengesText : MonoSingleton<ChallengesText>
{
    public TextMeshProUGUI UnlockText;
    public TextMeshProUGUI taskText;
    public GameObject PopUP;
    public int overallBikes;
    public Transform spawnPos;
    public StoreItem item;
    public GameObject currentSpawn;
    public GameObject spawned;
    public StoreItem currentItem;
    public Image _previewImage;

    /// <summary>
    /// Opens the unlock popup. Riders and bikes get a spinning 3D copy, and other item types
    /// show their sprite instead.
    /// </summary>
    public void updateText() 
    {
        PopUP.SetActive(true);
        if (currentItem.ItemType == StoreItem.Type.Bike || currentItem.ItemType == StoreItem.Type.Rider)
        {
            spawned = Instantiate(currentSpawn, spawnPos);

            // Layer 5 is Unity's built-in UI layer. Only the root and its direct children are
            // moved, not deeper descendants.
            spawned.layer = 5;
            foreach (Transform child in spawned.transform)
            {
                child.gameObject.layer = 5;
            }

            if (currentItem.ItemType == StoreItem.Type.Rider)
            {
                // Riders and bikes get identical treatment: 42 times their scale, placed at the
                // same local spot under spawnPos.
                spawned.transform.localScale = spawned.transform.localScale * 42;
                spawned.transform.localPosition = new Vector3(-2, 10, -100);
            }
            else if (currentItem.ItemType == StoreItem.Type.Bike)
            {
                spawned.transform.localScale = spawned.transform.localScale * 42;
                spawned.transform.localPosition = new Vector3(-2, 10, -100);
            }

            // The copy spins about y until closeText destroys it.
            Rotator rotator = spawned.AddComponent<Rotator>();
            rotator.SelectedAxis = Rotator.Axis.y;
            rotator.Rotate = true;
        }
        else
        {
            _previewImage.sprite = currentItem.Sprite;
        }
    }

    public void closeText()
    {
        PopUP.SetActive(false);
        Destroy(spawned);
        // Clearing the sprite keeps the next bike or rider popup from showing an old image.
        _previewImage.sprite = null;
        UnlockText.text = string.Empty;
    }
}
