/*
 * Describes a reward as an item and an amount, either fixed or rolled once from a range,
 * optionally scaled by a multiplier that GameManager supplies.
 */
using UnityEngine;

public class ItemPackage
{
	public Item item;
	public int amount;
	/// <summary>
	/// Range bounds set only by initRandomAmount.
	/// </summary>
	int amount1;
	int amount2;

	public int id2;
	public int id3;

    public bool isDice;
	public bool isRandomAmount = false;

    public bool isEffectByK = false;

    public ItemPackage() { }

    public void init(Item _item, int _amount)
	{
		item = _item;
		amount = _amount;
	}

	public void initPartPackage(Item _item, int _partID)
	{
		item = _item;
		id2 = _partID;
		amount = 1;
	}

	public void initPiece(Item _item, int _amount)
	{
		item = _item;
		amount = _amount;
	}
    
	public void initRandomAmount(int _min, int _max)
	{
		amount1 = _min;
		amount2 = _max;
		isRandomAmount = true;
        // Clearing isDice makes the next GetAmount roll a new value.
        isDice = false;
	}

	public void SetAmount(int _amount)
	{
		amount = _amount;
	}

	public int GetAmount()
	{
        // Fixed amounts, or ranges already rolled, are returned without rolling again.
        if(!isRandomAmount || isDice)
        {
            double kChance = 1.0;
            if (isEffectByK)
            {
                kChance = GameManager.Instance.GetKIAPConfig();
            }

            // The cast truncates: amount 7 with a multiplier of 1.5 returns 10.
            return (int)(amount * kChance);
        }
        // Unity's integer Random.Range excludes the max, so a range of 10 to 20 rolls 10 to 19.
        // The roll is stored and isDice set, so later calls return the same value.
        amount = Random.Range(amount1, amount2);
        isDice = true;

        double kChance1 = 1.0;
        if(isEffectByK)
        {
            kChance1 = GameManager.Instance.GetKIAPConfig();
        }

        return (int)(amount * kChance1);
	}
}
