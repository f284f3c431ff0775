/*
 * Fires a burst from the gun position in which each bullet randomly takes one of two behaviours.
 * It either flies straight at the Dir transform, or starts along the vector from this object
 * toward Dir and then switches to follow-rotate movement.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boos7ShotPatern5 : ShootPattern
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
                // The integer overload of Random.Range excludes its upper bound, so type is 0 or 1
                // with equal odds.
                int type = Random.Range(0, 2);
                if (type == 0)
                {
                    bl.FireTowardTarget(Dir.position);
                }
                else
                {
                    bl.OnMoveRotate(GetFireDirection(), Vector3.zero);
                    bl.SetFollowMoveRotate(0.5f,1.75f);
                    // Only this branch calls FollowCamera; the straight shots do not.
                    bl.FollowCamera(m_BulletInfo.isFollowingCamera);
                }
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
