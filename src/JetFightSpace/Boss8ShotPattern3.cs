/*
 * Fires a burst of bullets from the gun position. Each starts along the vector from its spawn
 * point to the _DirBegin transform with a small random vertical offset, then switches to
 * follow-rotate movement timed by _TimeStartFollow and _TimeEndFollow. Those two fields stay
 * editable on the component, and the count is cached in Start.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boss8ShotPattern3 : ShootPattern
    {
        public Transform _DirBegin;
        int _bulletNum;
        public Vector3 _BulletScale = new Vector3(1, 1, 1);
        public float _TimeStartFollow = 0.1f;
        public float _TimeEndFollow = 1f;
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
                // Set after ConfigBullet, so this scale replaces whatever scale the object held at
                // this point, including any set there.
                bl.transform.localScale = _BulletScale;
                var _Direct = _DirBegin.position - pos;
                bl.OnMoveRotate(_Direct, new Vector3(0, Random.Range(-0.3f, 0.3f), 0));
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
