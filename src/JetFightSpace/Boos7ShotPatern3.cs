/*
 * Fires a burst of pooled bullets from the gun position straight toward the Dir transform, one per
 * fire-rate interval. GetFireDirection reports the same aim as a vector from this object to Dir.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boos7ShotPatern3 : ShootPattern
    {
        public Transform Dir;
        #region PUBLIC_METHODS
        public override void Shoot()
        {

            StartCoroutine(OnShoot());
        }
        IEnumerator OnShoot()
        {
            OnStartShoot();
            var _BulletNum = GetBulletAmount();
            for (int i = 0; i < _BulletNum; i++)
            {
                var bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                bullet.transform.position = GetGunPos();
                var bl = bullet.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);
                // Dir is read for every bullet, so moving that transform during a burst bends the
                // later shots.
                bl.FireTowardTarget(Dir.position);
                OnBulletAppear();
                yield return new WaitForSeconds(m_FireRate);
            }
            OnShotDone();
        }
        #endregion

        #region PRIVATE_METHODS
        public override Vector3 GetFireDirection()
        {
            return Dir.position - this.transform.position;
        }
        #endregion
    }
}
