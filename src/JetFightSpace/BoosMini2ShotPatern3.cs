/*
 * Fires a burst in which every bullet spawns at a gun picked at random from _GunTransform and
 * heads downward with a random sideways tilt. The bullet count is cached in Start, and _IndexGun
 * only holds the latest pick.
 */
using UnityEngine;
using System.Collections;
using JetFightSpace;

namespace JetFightSpace
{
    public class BoosMini2ShotPatern3 : ShootPattern
    {
        #region PRIVATE_KEY
        int _BulletNum;
        public Transform[] _GunTransform;
        int _IndexGun;
        public Vector3 _BulletScale = new Vector3(1, 1, 1);
        #endregion

        #region PRIVATE_METHODS
        void Start()
        {

            _BulletNum = GetBulletAmount();
        }
        public override void Shoot()
        {

            StartCoroutine(ShootCoroutine());
        }
        IEnumerator ShootCoroutine()
        {
            OnStartShoot();

            for (int i = 0; i < _BulletNum; i++)
            {
                // The integer Random.Range excludes the array length, so every index it returns is
                // valid; the array must still hold at least one gun.
                _IndexGun = Random.Range(0, _GunTransform.Length);
                Vector3 _GunPos = _GunTransform[_IndexGun].position;
                GameObject _Bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                _Bullet.transform.position = _GunPos;
                _Bullet.transform.localScale = _BulletScale;
                var bl = _Bullet.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);
                // The aim point is one unit down plus an x offset of up to 0.6 either way, so
                // shots lean at most about 31 degrees from straight down.
                var trans = _GunPos + (Vector3.down) + new Vector3(Random.Range(-0.6f, 0.6f), 0);
                bl.FireTowardTarget(trans);
                OnBulletAppear();
                yield return new WaitForSeconds(m_FireRate);
            }
            OnShotDone();
        }
        #endregion
    }
}
