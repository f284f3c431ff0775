/*
 * Fires a burst of pooled bullets from the gun position. Each bullet starts along the current
 * vector from this object to the player, then is handed to the Bullet's follow-rotate movement.
 * The player position is read again for every bullet, so later shots in a burst use the player's
 * newer position.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boos7ShotPatern2 : ShootPattern
    {
        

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
                bl.OnMoveRotate(GetFireDirection(), Vector3.zero);
                bl.SetFollowMoveRotate(0f, 0.5f);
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
            // Measured from this object's transform, not from the spawn point GetGunPos returns.
            return AIController.Instance.GetPlayerPosition() - this.transform.position;
        }
        #endregion
    }
}
