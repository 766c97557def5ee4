/*
 * Keeps a count per item ID. The counts are seeded in Awake from a list in which each repeat of an
 * ID adds one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory : MonoBehaviour {
    public string[] defaultInventoryContents = null;

    Dictionary<string, int> inventoryContents = new Dictionary<string, int>();

    // Use this for initialization
    void Awake() {
        if (defaultInventoryContents != null) {
            // For example, a default list of key, key, map gives key a count of 2 and map a count
            // of 1.
            for (int i = 0; i < defaultInventoryContents.Length; ++i) {
                string itemID = defaultInventoryContents[i];

                int currentNum = 0;
                inventoryContents.TryGetValue(itemID, out currentNum);
                inventoryContents[itemID] = currentNum + 1;
            }
        }
    }

    /// <summary>
    /// Returns the count rather than a bool, and 0 for an unknown ID.
    /// </summary>
    public int HasItem(string itemToCheck) {
        int numOfItem = 0;
        inventoryContents.TryGetValue(itemToCheck, out numOfItem);

        return numOfItem;
    }

    public void AddItem(string itemToAdd, int numToAdd = 1)
    {
        int numOfItem = 0;
        inventoryContents.TryGetValue(itemToAdd, out numOfItem);

        // A negative amount lowers the count, which may reach zero or below while the entry stays
        // present. Only ClearItem removes the entry.
        numOfItem += numToAdd;

        inventoryContents[itemToAdd] = numOfItem;
    }

    public void ClearItem(string itemToClear)
    {
        if (inventoryContents.ContainsKey(itemToClear))
        {
            inventoryContents.Remove(itemToClear);
        }
    }

}
