using UnityEngine;

// Sub ship 2: a row of straight bullets 0.4 apart along the fire direction, all in one frame. With
// the special shot on, one more bullet down the middle deals m_SpecialShootDamagePercentage percent
// of the damage.
public class SPSubShipShoot2 : ShootPattern
{
    public int m_SpecialShootDamagePercentage = 100;

    bool IsSpecialShoot;

    public override void Shoot()
    {
        OnStartShoot();
        float spacing = 0.4f;
        int bulletCount = GetBulletAmount();
        float startX = -(bulletCount - 1) * spacing / 2f;
        m_BulletInfo.SetDivideDamage(false);
        for (int i = 0; i < bulletCount; i++)
        {
            FireBullet(GetGunPos() + new Vector3(startX + spacing * i, 0f));
        }
        if (IsSpecialShoot)
        {
            m_BulletInfo.SetDivideDamage(m_SpecialShootDamagePercentage);
            FireBullet(GetGunPos());
            m_BulletInfo.SetDivideDamage(false);
        }
        OnShotDone();
    }

    void FireBullet(Vector3 pos)
    {
        GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
        if (go == null)
        {
            return;
        }
        go.transform.position = pos;
        Bullet bl = go.GetComponent<Bullet>();
        bl.RegisterInScene();
        ConfigBullet(bl);
        bl.SetSortingOrder("PlayerBullet");
        bl.FireTowardTarget(pos + GetFireDirection());
        OnBulletAppear();
    }

    public void SetSpecialShoot(bool isSpecial)
    {
        IsSpecialShoot = isSpecial;
    }
}
