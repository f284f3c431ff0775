/*
 * Fires a burst of scaled bullets from the gun position. Each starts along the vector toward the
 * _DirBegin transform with a random horizontal offset of up to 0.3 either way, then gets
 * follow-rotate movement with the editable start and end times. The count is cached in Start.
 */
using System;
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boss9ShotPattern2 : ShootPattern
    {
        public Transform _DirBegin;
        int _bulletNum;
        public Vector3 _BulletScale = new Vector3(1, 1, 1);
        public float _TimeStartFollow = .5f;
        public float _TimeEndFollow = .8f;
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
                var _Direct = _DirBegin.position - pos;
                // Random is qualified because the System import also brings System.Random into
                // scope, which would make the bare name ambiguous.
                bl.OnMoveRotate(_Direct, new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 0, 0));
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
