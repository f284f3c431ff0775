/*
 * Fires a burst of exploding bullets from the "BulletExplode" pool toward the _GunDir transform,
 * alternating between two explosion setups: a circle burst and a spiral multi-explosion. The
 * alternation index is a field, so it carries over between Shoot calls instead of restarting with
 * each burst.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class Boss9ShotPattern3_2 : ShootPattern
    {
        public Transform _GunDir;
        public Color _BulletColor;
        int _bulletNum;
        int _IndexType;
        public Vector3 _BulletScale = new Vector3(1, 1, 1);
        void Start()
        {

            _bulletNum = GetBulletAmount();
        }
        #region PUBLIC_METHODS

        public override void Shoot()
        {

            StartCoroutine(OnStraightShoot());
        }
        IEnumerator OnStraightShoot()
        {
            OnStartShoot();
            for (int i = 0; i < _bulletNum; i++)
            {
                Vector3 pos = GetGunPos();

                GameObject go = SpriteManager.Instance.SpawnPool("BulletExplode");
                go.transform.position = pos;
                go.transform.localScale = _BulletScale;
                var bl = go.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);

                bl.FireTowardTarget(_GunDir.position);
                bl.FollowCamera(m_BulletInfo.isFollowingCamera);

                BulletExplode ble = bl.GetComponent<BulletExplode>();
                ble.SetColor(_BulletColor);
                ble.SetNewConfig(0.5f, 6f, 0f, 7f, 5f);
                // With _IndexType starting at 0, a three-bullet burst uses circle, spiral, circle,
                // and the next burst begins with spiral.
                if (_IndexType == 0)
                {
                    ble.SetupBulletExplode(18, BulletExplodeType.CircleExplode, "Bullet_1", "bullet_56", UnityEngine.Random.Range(0.3f, 1.1f), true);
                }
                else if (_IndexType == 1)
                {
                    ble.SetupSpiralMultiExplode(4, 12, 0.24f);
                    ble.SetupBulletExplode(30, BulletExplodeType.SpiralMultiExplode, "Bullet_5", "bullet_14", UnityEngine.Random.Range(0.3f, 1f), true);
                }
                OnBulletAppear();
                yield return Yielders.Get(m_FireRate);
                // Advanced after the wait and wrapped from 2 back to 0, so the branch above only
                // ever sees 0 or 1.
                _IndexType++;
                _IndexType = _IndexType > 1 ? 0 : _IndexType;
            }
            OnShotDone();
        }
        #endregion
    }
}
