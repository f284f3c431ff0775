/*
 * Fires a burst of scaled bullets from the gun position straight at the player. The player's
 * position is read again for every bullet, so later shots track movement. The count is cached in
 * Start.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boss9ShotPattern4_2 : ShootPattern
    {
        /// <summary>
        /// Holds only the most recent player position. It is overwritten before each bullet and
        /// read nowhere else in this class.
        /// </summary>
        Vector3 _TargetDirect;
        int _bulletNum;
        public Vector3 _BulletScale = new Vector3(1, 1, 1);

        void Start()
        {

            _bulletNum = GetBulletAmount();
        }
        #region PUBLIC_METHODS

        public override void Shoot()
        {

            StartCoroutine(OnStraightShoot2());
        }
        IEnumerator OnStraightShoot2()
        {
            OnStartShoot();
            for (int i = 0; i < _bulletNum; i++)
            {
                Vector3 pos = GetGunPos();

                GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                go.transform.position = pos;
                go.transform.localScale = _BulletScale;
                var bl = go.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);
                _TargetDirect = AIController.Instance.GetPlayerPosition();
                bl.FireTowardTarget(_TargetDirect);
                bl.FollowCamera(m_BulletInfo.isFollowingCamera);

                OnBulletAppear();
                yield return Yielders.Get(m_FireRate);
            }
            OnShotDone();
        }
        #endregion
    }
}
