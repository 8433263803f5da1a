using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Something the player picks up (a page, the book, ink, a key). Handed to the book it waits for
/// the book to open; collected, it is counted by the CollectionManager and goes into the book
/// (isCollecting) for collectTime before it is hidden.
/// </summary>
public class Collectible : MonoBehaviour
{
    /// <summary>
    /// Every collectible that woke up, shown or hidden, for CollectionManager.Reset (which drops
    /// the destroyed ones).
    /// </summary>
    internal static List<Collectible> all = new List<Collectible>();

    public string collectionType = "page";

    /// <summary>
    /// The nights this collectible is out on.
    /// </summary>
    public List<int> activeNights = new List<int>();

    public Room room;

    const float collectTime = 0.5f;

    [HideInInspector]
    public bool collected;
    [HideInInspector]
    public bool isWaitingForBook;
    [HideInInspector]
    public bool isCollecting;

    float collectTimer;

    void Awake()
    {
        all.Add(this);
    }

    /// <summary>
    /// Hands this to the book, which opens and then collects it. Without the book out it is
    /// collected at once.
    /// </summary>
    public void GiveToBook()
    {
        MagicBook book = MagicBook.instance;
        if (book != null && book.gameObject.activeInHierarchy)
        {
            isWaitingForBook = true;
            book.CollectMe(this);
        }
        else
        {
            Collect();
        }
    }

    public void Collect()
    {
        if (collected)
        {
            return;
        }

        collected = true;
        isWaitingForBook = false;
        CollectionManager.instance.CollectOne(collectionType, name);

        if (gameObject.activeInHierarchy)
        {
            isCollecting = true;
            collectTimer = 0;
        }
        else
        {
            Hide();
        }
    }

    void Update()
    {
        if (!isCollecting)
        {
            return;
        }

        collectTimer += Time.deltaTime;
        if (collectTimer >= collectTime)
        {
            isCollecting = false;
            Hide();
        }
    }

    void Hide()
    {
        gameObject.SetActive(false);
        Progression.instance.RemoveLooseCollectible(this);
    }

    /// <summary>
    /// Uncollected again; shown when b.
    /// </summary>
    public void Reset(bool b)
    {
        collected = false;
        isWaitingForBook = false;
        isCollecting = false;
        gameObject.SetActive(b);
    }
}
