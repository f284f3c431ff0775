/*
 * Pairs a required time with one reward item. AddItem replaces any item already set rather than
 * adding another.
 */
using UnityEngine;

public class OnlinePackage {
    public int id;
    public double requiredTime;
    public ItemPackage item;

    public void AddItem(Item _it, int _amount)
    {
        ItemPackage it = new ItemPackage();
        it.item = _it;
        it.SetAmount(_amount);
        item = it;
    }
}
