using System.Collections;
using UnityEngine;

// Locks on the player's position when the shot starts and fires the whole line of bullets at that
// point, m_FireRate apart, so a moving player can leave the line.
public class SpLinearLockon : ShootPattern
{
    public override void Shoot()
    {
        StartCoroutine(OnShoot());
    }

    IEnumerator OnShoot()
    {
        OnStartShoot();
        int bulletNum = GetBulletAmount();
        Vector3 target = AIController.Instance.GetPlayerPosition();
        for (int i = 0; i < bulletNum; i++)
        {
            GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
            if (go == null)
            {
                break;
            }
            go.transform.position = GetGunPos();
            Bullet bl = go.GetComponent<Bullet>();
            bl.RegisterInScene();
            ConfigBullet(bl);
            bl.FireTowardTarget(target);
            bl.FollowCamera(m_BulletInfo.isFollowingCamera);
            OnBulletAppear();
            yield return Yielders.Get(m_FireRate);
        }
        OnShotDone();
    }
}
