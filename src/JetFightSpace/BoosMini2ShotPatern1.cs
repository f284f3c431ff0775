/*
 * Fires each burst from one gun in _GunTransform and aims every bullet at the player's position as
 * read when the bullet spawns. It then moves to the next gun, so successive Shoot calls rotate
 * through the guns in array order. The bullet count is cached in Start.
 */
using UnityEngine;
using System.Collections;
using JetFightSpace;
namespace JetFightSpace
{
    public class BoosMini2ShotPatern1 : ShootPattern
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
                Vector3 _GunPos = _GunTransform[_IndexGun].position;
                GameObject _Bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                _Bullet.transform.position = _GunPos;
                _Bullet.transform.localScale = _BulletScale;
                var bl = _Bullet.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);
                var direction = AIController.Instance.GetPlayerPosition() - _GunPos;
                // gunPos + (player - gunPos) is just the player position. With a gun at (1, 2) and
                // the player at (4, 0), the target is (4, 0).
                var trans = _GunPos + direction;
                bl.FireTowardTarget(trans);
                OnBulletAppear();
                yield return new WaitForSeconds(m_FireRate);
            }
            OnShotDone();
            // Advanced only after the whole burst, and wrapped to 0 past the last gun. With three
            // guns, bursts come from guns 0, 1, 2, 0.
            _IndexGun++;
            if (_IndexGun >= _GunTransform.Length)
            {
                _IndexGun = 0;
            }
        }
        #endregion
    }
}
