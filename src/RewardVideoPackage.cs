/*
 * Collects the item packages given as one video reward, in insertion order.
 */
using System.Collections.Generic;

public class RewardVideoPackage
{
    public List<ItemPackage> rewards = new List<ItemPackage>();

    public void AddReward(ItemPackage ip)
    {
        rewards.Add(ip);
    }
}
