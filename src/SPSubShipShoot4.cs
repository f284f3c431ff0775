using UnityEngine;

// Sub ship 4: a fan of bullets 10 degrees apart around the way the escort faces, all in one frame.
// With the special shot on, the bullets home on the nearest enemy.
public class SPSubShipShoot4 : ShootPattern
{
    public float _BetweenAngle = 10f;

    bool IsSpecialShoot;

    public override void Shoot()
    {
        OnStartShoot();
        int bulletCount = GetBulletAmount();
        Vector3 pos = GetGunPos();
        float centerAngle = Utilss.AngleBetweenVectors(Vector3.up, GetWeapon().Owner.transform.up);
        float startAngle = centerAngle - _BetweenAngle * (bulletCount - 1) / 2f;
        for (int i = 0; i < bulletCount; i++)
        {
            GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
            if (go == null)
            {
                break;
            }
            go.transform.position = pos;
            Bullet bl = go.GetComponent<Bullet>();
            bl.RegisterInScene();
            ConfigBullet(bl);
            bl.SetSortingOrder("PlayerBullet");
            Vector3 direction = Utilss.RotateVector(Vector3.up, startAngle + _BetweenAngle * i);
            bl.FireTowardTarget(pos + direction);
            if (IsSpecialShoot)
            {
                bl.ChaseToTarget(null);
            }
            OnBulletAppear();
        }
        OnShotDone();
    }

    public void SetSpecialShoot(bool isSpecial)
    {
        IsSpecialShoot = isSpecial;
    }
}
