/*
 * Fires a sub ship's stream of bullets from a coroutine. Shoot cancels any running stream and
 * starts OnShoot, which fires one bullet, or a pair with the special shot on, at the gun's current
 * position, then waits m_FireRate, for GetBulletAmount steps. m_ShootCoroutine is the handle that
 * Shoot and StopFire share; a stream stopped early never reaches OnShotDone.
 */
using System.Collections;
using UnityEngine;

// Sub ship 5: a stream of straight bullets m_FireRate apart along the fire direction. With the
// special shot on, each step fires a pair 0.3 apart. StopFire cuts the stream short.
public class SPSubShipShoot5 : ShootPattern
{
    bool IsSpecialShoot;
    Coroutine m_ShootCoroutine;

    public override void Shoot()
    {
        // Keeps two streams from running at once when Shoot is called mid-stream.
        StopFire();
        m_ShootCoroutine = StartCoroutine(OnShoot());
    }

    IEnumerator OnShoot()
    {
        OnStartShoot();
        int bulletCount = GetBulletAmount();
        for (int i = 0; i < bulletCount; i++)
        {
            // Read each step, so later bullets leave from where the gun is now.
            Vector3 pos = GetGunPos();
            if (IsSpecialShoot)
            {
                FireBullet(pos + new Vector3(-0.15f, 0f));
                FireBullet(pos + new Vector3(0.15f, 0f));
            }
            else
            {
                FireBullet(pos);
            }
            // Called once per step, so a pair counts as one appearance.
            OnBulletAppear();
            yield return Yielders.Get(m_FireRate);
        }
        // Cleared before OnShotDone, so a later StopFire finds nothing to stop.
        m_ShootCoroutine = null;
        OnShotDone();
    }

    void FireBullet(Vector3 pos)
    {
        GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
        // When the pool gives no object, this bullet is skipped and the stream goes on.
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
    }

    public void StopFire()
    {
        if (m_ShootCoroutine != null)
        {
            StopCoroutine(m_ShootCoroutine);
            // Cleared so the next Shoot or StopFire does not stop it again.
            m_ShootCoroutine = null;
        }
    }

    public void SetSpecialShoot(bool isSpecial)
    {
        IsSpecialShoot = isSpecial;
    }
}
