/*
 * Fires a burst in which bullet i spawns at gun transform i, so _GunPos needs at least as many
 * entries as GetBulletAmount returns. Every bullet starts moving downward with its own random
 * sideways offset of -0.5 to 0.5, then gets SetFollowMoveRotate(0, 0).
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boos7ShotPatern4 : ShootPattern
    {
        public Transform[] _GunPos;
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
                if (bullet == null)
                {
                    // A missing pooled object skips this index without waiting, so that gun fires
                    // nothing this burst and the next bullet comes at once.
                    continue;
                }
                bullet.transform.position = _GunPos[i].position;
                var bl = bullet.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);
                Vector3 _Range = new Vector3(Random.Range(-0.5f, 0.5f), 0, 0);
                bl.OnMoveRotate(GetFireDirection(), _Range);
                bl.SetFollowMoveRotate(0f,0f);
                bl.FollowCamera(m_BulletInfo.isFollowingCamera);

                OnBulletAppear();
                yield return new WaitForSeconds(m_FireRate);
            }
            OnShotDone();
        }
        #endregion

        #region PRIVATE_METHODS
        public override Vector3 GetFireDirection()
        {
            return Vector3.down;
        }
        #endregion
    }
}
