/*
 * Fires a burst of scaled bullets from the gun position straight at the _TargetDirect transform,
 * one per fire-rate interval, with the count cached in Start.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boss8ShotPattern4 : ShootPattern
    {
        public Transform _TargetDirect;
        int _bulletNum;
        public Vector3 _BulletScale = new Vector3(1, 1, 1);
        void Start()
        {

            // If Shoot runs before Start, the count is 0, so only OnStartShoot and OnShotDone are
            // called.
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

                // The transform's position is read for every bullet, so moving _TargetDirect
                // during a burst redirects the later shots.
                bl.FireTowardTarget(_TargetDirect.position);
                bl.FollowCamera(m_BulletInfo.isFollowingCamera);

                OnBulletAppear();
                yield return Yielders.Get(m_FireRate);
            }
            OnShotDone();
        }
        #endregion
    }
}
