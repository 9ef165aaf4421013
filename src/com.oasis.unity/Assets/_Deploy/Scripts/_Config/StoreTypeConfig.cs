/*
 * A serializable store type row. It holds an Id key, RefreshItem (which
 * StoreTypeConfigs.GetShopTypeByRefreshItem matches against), RefreshSoul, and a Note integer
 * array filled by ParseNote.
 */
using UnityEngine;

[System.Serializable]
public class StoreTypeConfig
{
    [SerializeField]
    private int _id;

    /// <summary>
    /// Compared to an item id when finding the store type for that item.
    /// </summary>
    [SerializeField]
    private int _refreshItem;

    [SerializeField]
    private int _refreshSoul;

    [SerializeField]
    private int[] _note;

    public int Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public int RefreshItem
    {
        get
        {
            return _refreshItem;
        }
        set
        {
            _refreshItem = value;
        }
    }

    public int RefreshSoul
    {
        get
        {
            return _refreshSoul;
        }
        set
        {
            _refreshSoul = value;
        }
    }

    public int[] Note
    {
        get
        {
            return _note;
        }
        set
        {
            _note = value;
        }
    }

    public void ParseNote(string text)
    {
        // Swaps in the array ConfigLoader.Split builds from ';'-separated text, dropping the
        // earlier contents.
        _note = ConfigLoader.Split(text, ';');
    }
}
