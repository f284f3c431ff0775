/*
 * One VIP tier: the VIP points it requires, its reward items and its permanent benefit
 * descriptions, all handed out as copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipPackage
{
    public int id;
    public int requiredVipPoint;
    public List<ItemPackage> items = new List<ItemPackage>();
    public List<string> permanentBenefitDescriptions = new List<string>();

    public void AddVipItem(Item _it, int _amount)
    {
        ItemPackage ip = new ItemPackage();
        ip.item = _it;
        ip.SetAmount(_amount);

        items.Add(ip);
    }

    /// <summary>
    /// Card rewards carry the card id in id2 and get no amount set.
    /// </summary>
    public void AddCard(int cid)
    {
        ItemPackage ip = new ItemPackage();
        ip.item = Item.CARD;
        ip.id2 = cid;

        items.Add(ip);
    }

    public void AddBenefitDescription(string des)
    {
        permanentBenefitDescriptions.Add(des);
    }

    /// <summary>
    /// Both getters return new lists, so callers cannot change the stored ones through them.
    /// </summary>
    public List<ItemPackage> GetPackage()
    {
        return new List<ItemPackage>(items);
    }

    public List<string> GetPermanentBenefitDescriptions()
    {
        return new List<string>(permanentBenefitDescriptions);
    }
}
