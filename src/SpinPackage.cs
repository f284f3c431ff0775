/*
 * One spin reward entry: an id, an ItemPackage built from an item and amount, and a float chance.
 */
using UnityEngine;

public class SpinPackage {
    public int id;
    public ItemPackage item;
    public float chance;

    public void Setup(int _id,Item _item,int _amount,float _chance)
    {
        id = _id;
        ItemPackage i = new ItemPackage();
        i.init(_item, _amount);
        item = i;
        chance = _chance;
    }
}
