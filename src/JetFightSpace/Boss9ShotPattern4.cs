/*
 * Fires a burst of scaled bullets from the gun position, each started along the exact vector
 * toward the _GunDir transform with no random offset, then given follow-rotate movement. The count
 * is cached in Start.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boss9ShotPattern4 : ShootPattern
    {
        public Transform _GunDir;
        int _bulletNum;
        public Vector3 _BulletScale = new Vector3(1, 1, 1);
        /// <summary>
        /// Private, so these are not exposed in the Unity inspector and stay at 0.3 and 2 for every
        /// component.
        /// </summary>
        float _TimeStartFollow = .3f;
        float _TimeEndFollow = 2;
        void Start()
        {

            _bulletNum = GetBulletAmount();
        }
        #region PUBLIC_METHODS
        public override void Shoot()
        {

            StartCoroutine(OnShoot());
        }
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
                bl.transform.localScale = _BulletScale;
                var _Direct = _GunDir.position - pos;
                // With a zero offset, every bullet starts on the same line for as long as _GunDir
                // and the gun stay still.
                bl.OnMoveRotate(_Direct, new Vector3(0, 0, 0));
                bl.SetFollowMoveRotate(_TimeStartFollow, _TimeEndFollow);
                bl.FollowCamera(m_BulletInfo.isFollowingCamera);

                OnBulletAppear();
                yield return Yielders.Get(m_FireRate);
            }
            OnShotDone();
        }
        #endregion
    }
}
