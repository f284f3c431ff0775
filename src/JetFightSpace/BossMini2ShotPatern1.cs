/*
 * Fires each burst from one gun in _GunTransform and aims every bullet at the player's position as
 * read when it spawns. It moves to the next gun only after the burst ends, wrapping to the first.
 * The count is cached in Start, and the gun index persists across Shoot calls.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class BossMini2ShotPatern1 : ShootPattern
    {
        #region PRIVATE_KEY
        public Transform[] _GunTransform;
        int _BulletNum;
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
                Vector3 _GunPos = _GunTransform[_IndexGun].position;
                GameObject _Bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                _Bullet.transform.position = _GunPos;
                _Bullet.transform.localScale = _BulletScale;
                var bl = _Bullet.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);
                var toPlayer = AIController.Instance.GetPlayerPosition() - _GunPos;
                // Adding the gun-to-player vector back to the gun position lands exactly on the
                // player: a gun at (0, 3) and a player at (2, -1) give the target (2, -1).
                bl.FireTowardTarget(_GunPos + toPlayer);
                OnBulletAppear();
                yield return new WaitForSeconds(m_FireRate);
            }
            OnShotDone();
            _IndexGun++;
            if (_IndexGun >= _GunTransform.Length)
            {
                _IndexGun = 0;
            }
        }
        #endregion
    }
}
