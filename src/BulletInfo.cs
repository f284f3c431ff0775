/*
 * Carries the settings of one bullet: motion, damage, visual flags, effect names and targeting.
 * Callers fill it through init, init2 and init3. init must come first, because it resets
 * percentage to 1 and clears isRotate, isShakeCam and isAoeExplosion, which would undo what init2
 * set. GetDamage uses damage and percentage to work out the damage dealt when damage division is
 * on.
 */
using UnityEngine;

public class BulletInfo
{
    public string bulletName;
    public float bulletMaxSpeed;
    public float bulletMinSpeed;
    public float bulletSpeed;
    public float bulletAccel;
    public float bulletAccelTurn;

    public int damage;
    public int percentage;
    public float criticalChance;
    public float aoeDamage;
    public int bulletSide;
    /// <summary>
    /// Seconds. It stays at 2 unless a caller writes the field, since none of the init methods
    /// touch it.
    /// </summary>
    public float explodeTime = 2.0f;

    public bool isRotate;
    public bool isShakeCam;
    public bool isDivideDamage;
    public bool isFollowingCamera;
    public bool isAoeExplosion;

    public string endEffectName;
    public string bulletSpriteName;
    public Color glowColor = Color.white;
    public BulletExplosionColor explosionColor;
    public BulletType bulletType;
    public BulletShape bulletShape;

    public IngameType enemyTarget;

    public BuffInfo buffInfo;

    public void init(string _name,string _bulletSpriteName,float _maxSpeed,float _minSpeed,float _speed,float _accel,float _accelTurn,int _damage,float _criticalChance = 0.0f)
    {
        bulletName = _name;
        bulletSpriteName = _bulletSpriteName;
        bulletMaxSpeed = _maxSpeed;
        bulletMinSpeed = _minSpeed;
        bulletSpeed = _speed;
        bulletAccel = _accel;
        bulletAccelTurn = _accelTurn;
        damage = _damage;
        percentage = 1;
        criticalChance = _criticalChance;

        isRotate = false;
        isShakeCam = false;
        isAoeExplosion = false;
    }

    public void init2(string _endEffectName, bool _isRotate,bool _isShakeCam,bool _isFollowingCam, bool _isDivideDamage,int _percentage = 100)
    {
        endEffectName = _endEffectName;
        isRotate = _isRotate;
        isShakeCam = _isShakeCam;
        isFollowingCamera = _isFollowingCam;
        isDivideDamage = _isDivideDamage;
        percentage = _percentage;
    }

    public void init3(BulletExplosionColor bec,BulletType bt,IngameType _enemyTarget,BuffInfo bif,int _side)
    {
        explosionColor = bec;
        bulletType = bt;
        enemyTarget = _enemyTarget;
        buffInfo = bif;
        bulletSide = _side;
    }

    /// <summary>
    /// Turns division on and sets the share in one call, so GetDamage uses this percentage from
    /// then on.
    /// </summary>
    public void SetDivideDamage(int _percentage)
    {
        isDivideDamage = true;
        percentage = _percentage;
    }

    /// <summary>
    /// Only flips the flag; percentage keeps whatever init, init2 or the other overload last set.
    /// </summary>
    public void SetDivideDamage(bool isTurn)
    {
        isDivideDamage = isTurn;
    }

    public int GetDamage()
    {
        // With division off, the full damage is returned. With it on, damage times percentage is
        // divided by 100 in integer math, so the result rounds toward zero: damage 45 and
        // percentage 30 give 1350 / 100 = 13.
        int realDamage = damage;
        if(isDivideDamage)
        {
            realDamage = ((damage) * percentage) / 100;
        }
        return realDamage;
    }

    public float GetAoeDamage()
    {
        return aoeDamage;
    }
}
