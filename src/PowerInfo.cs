/*
 * Read-only record of one power entry's id, main damage, sub damage and HP. The values are set
 * through Init and exposed only through getters.
 */
using UnityEngine;

public class PowerInfo  {
    private int id;
    private int mainDamage;
    private int subDamage;
    private int hp;

    public int ID
    {
        get
        {
            return id;
        }
    }

    public int MainDamage
    {
        get
        {
            return mainDamage;
        }
    }

    public int SubDamage
    {
        get
        {
            return subDamage;
        }
    }

    public int HP
    {
        get
        {
            return hp;
        }
    }

    /// <summary>
    /// Calling Init again overwrites all four values.
    /// </summary>
    public void Init(int _id,int _mainDamage,int _subDamage,int _hp)
    {
        id = _id;
        mainDamage = _mainDamage;
        subDamage = _subDamage;
        hp = _hp;
    }
}
