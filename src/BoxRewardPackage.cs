/*
 * Holds one box reward entry: an id, an integer chance and an ItemPackage built from an item and
 * either an amount or an amount range.
 */
using UnityEngine;

public class BoxRewardPackage {
    public int id;
    public ItemPackage item;
    public int chance;

    public void Setup(int _id, Item _item, int _amount,int _chance)
    {
        id = _id;
        ItemPackage i = new ItemPackage();
        i.init(_item, _amount);
        item = i;
        chance = _chance ;
    }

    public void Setup(int _id,Item _item,int _amount1,int _amount2,int _chance)
    {
        // The four-argument Setup builds the entry first, so the two bounds can then be handed to
        // initRandomAmount on the new package.
        Setup(_id, _item, 4, _chance);
        item.initRandomAmount(_amount1, _amount2);
    }
}
