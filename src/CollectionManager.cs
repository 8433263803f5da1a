using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Counts what the player has collected this night, per collection type ("page", "book", "ink",
/// "study key").
/// </summary>
public class CollectionManager : MonoBehaviour
{
    private static CollectionManager _instance;
    public static CollectionManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<CollectionManager>();
            return _instance;
        }
    }

    /// <summary>
    /// Raised with the collection type and the item's name for every item collected.
    /// </summary>
    public static event Action<string, string> OneCollected;

    Dictionary<string, int> counts = new Dictionary<string, int>();

    public void CollectOne(string collectionType, string itemName)
    {
        counts[collectionType] = GetNumCollected(collectionType) + 1;

        if (OneCollected != null)
        {
            OneCollected(collectionType, itemName);
        }
    }

    public int GetNumCollected(string collectionType)
    {
        int n;
        counts.TryGetValue(collectionType, out n);
        return n;
    }

    /// <summary>
    /// Zeroes every count and puts every collectible back, shown only if it is out tonight.
    /// </summary>
    public void Reset()
    {
        counts.Clear();

        int night = Progression.instance.GetNightIndex();
        Collectible.all.RemoveAll(c => c == null);
        for (int i = 0; i < Collectible.all.Count; i++)
        {
            Collectible c = Collectible.all[i];
            c.Reset(c.activeNights.Contains(night));
        }
    }
}
