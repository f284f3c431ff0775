/*
 * Fires a timed series of exploding bullets from the pool entry "BulletExplode", each launched
 * from the gun position toward _GunDir and tinted _BulletColor. The count is cached in Start. Each
 * bullet gets a fixed explode config and a circle-explode setup whose random argument lies between
 * 0.3 and 1.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BossMini9ShotPatern1 : ShootPattern
{
    public Transform _GunDir;
    public Color _BulletColor;
    public Vector3 _BulletScale = new Vector3(1, 1, 1);

    private int _bulletNum;

    private void Start()
    {
        _bulletNum = GetBulletAmount();
    }

    public override void Shoot()
    {
        StartCoroutine(OnShoot());
    }

    IEnumerator OnShoot()
    {
        OnStartShoot();
        for (int i = 0; i < _bulletNum; i++)
        {
            var pos = GetGunPos();
            GameObject go = SpriteManager.Instance.SpawnPool("BulletExplode");
            go.transform.position = pos;
            go.transform.localScale = _BulletScale;
            Bullet bl = go.GetComponent<Bullet>();
            bl.RegisterInScene();
            ConfigBullet(bl);
            bl.FireTowardTarget(_GunDir.position);
            bl.FollowCamera(m_BulletInfo.isFollowingCamera);
            // The pooled object must carry both a Bullet and a BulletExplode component. Its
            // explode settings are applied after the bullet has been fired.
            BulletExplode ble = bl.GetComponent<BulletExplode>();
            ble.SetColor(_BulletColor);
            ble.SetNewConfig(0.5f, 6f, 0f, 7f, 5f);
            ble.SetupBulletExplode(5, BulletExplodeType.CircleExplode, "Bullet_1", "bullet_20", Random.Range(0.3f, 1f), true);
            OnBulletAppear();
            yield return Yielders.Get(m_FireRate);
        }
        OnShotDone();
    }
}
