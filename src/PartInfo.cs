/*
 * Stores the configuration of one part: identity, text ids, fire-power numbers, bullet and asset
 * names, drop rates and per-level increments. It is filled in stages by the Init overloads,
 * InitFirePower, InitName, InitDrop, InitText and SetSkill, and none of these depends on another
 * having run. The getters turn base values and increments into a level-scaled attack speed and
 * bullet count, and they look up the name and description in the game text table.
 */
using UnityEngine;
using SimpleJSON;
public class PartInfo
{
    public int id;
    public string name;
    /// <summary>
    /// Stays -1 until SetSkill is called, so GetSkillID returns -1 for a part with no skill.
    /// </summary>
    public int skillID = -1;

    public int subFighterID;

    public int damage;
    public float increaseDamage;

    public int bulletAmount;
    public float bulletIncreaseAmount;

    public int deadDropRate;
    public int damagedDropRate;

    public int goldEarn;

    public int shootType;

    public int descriptionID;
    public int nameID;

    public float powerRate;

    public float value1;
    public float increaseValue1;

    public float value2;
    public float increaseValue2;

    public float value3;
    public float increaseValue3;

    //Bullet
    //Info
    public float bulletSpeed;
    public float bulletIncreaseSpeed;
    public float bulletMaxSpeed;
    public float bulletMinSpeed;
    public float bulletAccelSpeed;

    public float attackSpeed;
    public float increaseAttackSpeed;

    public float bulletAccelTurn;
    public bool isRotateBullet;
    public bool isShakeCamBullet;


    //AssetName
    public string assetName;
    public string bulletName;
    public string bulletAssetName;

    public string endEffectName;

    public void Init(int _id,string _name,float _value1,float _increaseValue1,float _value2,float _increaseValue2)
    {
        id = _id;
        name = _name;
        value1 = _value1;
        increaseValue1 = _increaseValue1;

        value2 = _value2;
        increaseValue2 = _increaseValue2;
    }

    public void Init(int _id, string _name)
    {
        id = _id;
        name = _name;
    }

    public void InitFirePower(int _shootType,int _damage, float _increaseDamage, float _bulletSpeed, float _bulletIncreaseSpeed, float _bulletMaxSpeed,float _bulletMinSpeed, float _bulletAccelSpeed, int _bulletAmount, float _bulletIncreaseAmount, float _attackSpeed, float _increaseAS)
    {
        shootType = _shootType;
        damage = _damage;
        increaseDamage = _increaseDamage;
        bulletSpeed = _bulletSpeed;
        bulletIncreaseSpeed = _bulletIncreaseSpeed;
        bulletMaxSpeed = _bulletMaxSpeed;
        bulletMinSpeed = _bulletMinSpeed;
        bulletAccelSpeed = _bulletAccelSpeed;
        bulletAmount = _bulletAmount;
        bulletIncreaseAmount = _bulletIncreaseAmount;
        attackSpeed = _attackSpeed;
        increaseAttackSpeed = _increaseAS;
    }

    public void InitName(string _bulletName, string _bulletAssetName, string _assetName)
    {
        bulletName = _bulletName;
        bulletAssetName = _bulletAssetName;
        assetName = _assetName;
    }

    public void InitDrop(int _deadDropRate, int _damagedDropRate, int _goldEarn)
    {
        deadDropRate = _deadDropRate;
        damagedDropRate = _damagedDropRate;
        goldEarn = _goldEarn;
    }

    public void InitText(int _nameID, int _descriptionID)
    {
        nameID = _nameID;
        descriptionID = _descriptionID;
    }

    public void SetSkill(int _skillID)
    {
        skillID = _skillID;
    }

    public int GetSkillID()
    {
        return skillID;
    }

    public float GetAttackSpeedByLevel(int level, IngameType it, float maxAtk = 0.2f)
    {
        // The value drops by increaseAttackSpeed per level and is clamped from below. With
        // attackSpeed 0.5, increase 0.05 and level 4, the result is 0.3. At level 12 it would be
        // -0.1, so it is raised to 0.01, or to maxAtk for enemies.
        float realAttackSpeed = attackSpeed - increaseAttackSpeed * level;
        float atkMax = 0.01f;

        // Enemies get a higher floor: 0.2, unless the caller passes another maxAtk.
        if (it == IngameType.ENEMY)
        {
            atkMax = maxAtk;
        }

        if (realAttackSpeed <= atkMax)
            realAttackSpeed = atkMax;

        return realAttackSpeed;
    }

    public string GetName()
    {
        return GameManager.Instance.GetGameTextByID(nameID);
    }

    public string GetDescription()
    {
        return GameManager.Instance.GetGameTextByID(descriptionID);
    }

    public int GetIncreaseBulletAmount()
    {
        // The cast truncates toward zero, so 1.9 becomes 1.
        return (int)bulletIncreaseAmount;
    }

    public int GetBulletAmountByLevel(int level, IngameType it)
    {
        // Only enemies get a computed count; any other IngameType returns 0.
        int realAmount = 0;
        if (it == IngameType.ENEMY)
        {
            // Level 1 gives the base count. Each further level adds bulletIncreaseAmount,
            // truncated after multiplying: base 2, increase 0.5 and level 4 give 2 + (int)1.5 = 3.
            realAmount = bulletAmount + ((int)(bulletIncreaseAmount * (level - 1)));
        }

        return realAmount;
    }
}
