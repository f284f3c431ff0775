using UnityEngine;

// What a shot pattern asks of the weapon that owns it (MainPart implements it).
public interface IWeaponInterface
{
    Vector3 GetGunPos();
    Vector3 GetFireDirection();
    int GetBulletAmount();
    int GetDamage();
}
