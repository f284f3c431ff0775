/*
 * Fires a burst of pooled bullets from the gun position toward the _Dir transform, one per
 * fire-rate interval, shifting each aim point sideways at random. Each Shoot call starts its own
 * coroutine, so a call made during a burst runs a second burst alongside it.
 */
using UnityEngine;
using System.Collections;

public class Boos4ShotPatern1 : ShootPattern
{
    public Transform _Dir;
    int _bulletNum;
    #region PRIVATE_KEY
    public float m_RangeRotate = 12f;
    #endregion

    void Start()
    {

        // Read only once. If Shoot runs before Start, the count is still 0, so only OnStartShoot
        // and OnShotDone are called.
        _bulletNum = GetBulletAmount();
    }
    #region PUBLIC_METHODS
    public override void Shoot()
    {

        StartCoroutine(OnShoot());
    }
    #endregion

    #region PRIVATE_METHODS
    IEnumerator OnShoot()
    {
        OnStartShoot();
        for (int i = 0; i < _bulletNum; i++)
        {
            Vector3 pos = GetGunPos();

            GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
            go.transform.position = pos;

            var bl = go.GetComponent<Bullet>();
            bl.RegisterInScene();
            ConfigBullet(bl);

            // The offset is on x only: with the default 12, the aim point lands anywhere from 12
            // units left to 12 units right of _Dir.
            bl.FireTowardTarget(_Dir.position + new Vector3(Random.Range(-m_RangeRotate, m_RangeRotate), 0, 0));
            bl.FollowCamera(m_BulletInfo.isFollowingCamera);

            OnBulletAppear();
            yield return Yielders.Get(m_FireRate);
        }
        OnShotDone();
    }
    #endregion
}
