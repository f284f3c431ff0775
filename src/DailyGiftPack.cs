/*
 * Groups the items and amounts of one daily gift with its id and type, and hands out copies of
 * that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyGiftPack
{
    public int id;
    public DailyGiftType _DailyGiftType;
    public List<ItemPackage> items = new List<ItemPackage>();

    public void init(int _id, DailyGiftType _type, Item[] _items, int[] _amount)
    {
        id = _id;
        _DailyGiftType = _type;
        // Clearing first makes a repeat init replace the gift list. _amount must be at least as
        // long as _items, or indexing it throws.
        items.Clear();
        for (int i = 0; i < _items.Length; i++)
        {
            AddDailyGift(_items[i], _amount[i]);
        }
    }

    public void SetDailyGiftType(DailyGiftType _type)
    {
        _DailyGiftType = _type;
    }

    public void AddDailyGift(Item _it, int _amount)
    {
        ItemPackage ip = new ItemPackage();
        ip.item = _it;
        ip.SetAmount(_amount);
        items.Add(ip);
    }

    public List<ItemPackage> GetDailyPackage()
    {
        // Returns a new list, so callers can add or remove entries without changing this pack.
        return new List<ItemPackage>(items);
    }
}
