/*
 * Fires a burst of bullets, each spawned at a random transform in _Pos and started along the
 * vector (_Side, 1) before follow-rotate movement takes over. The count is cached in Start.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boss4ShotPattern5 : ShootPattern
    {
        public int _Side;
        public Transform[] _Pos;
        int _bulletNum;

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
                GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                go.transform.position = _Pos[Random.Range(0, _Pos.Length)].position;

                var bl = go.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);

                // _Side sets the sideways part. A value of 1 gives a 45-degree up-right start, -1
                // gives up-left, and 0 gives straight up.
                bl.OnMoveRotate(new Vector2(_Side, 1), Vector3.zero);
                bl.SetFollowMoveRotate(0.25f, 2.5f);
                bl.FollowCamera(m_BulletInfo.isFollowingCamera);

                OnBulletAppear();
                yield return Yielders.Get(m_FireRate);
            }
            OnShotDone();
        }
        #endregion
    }
}
