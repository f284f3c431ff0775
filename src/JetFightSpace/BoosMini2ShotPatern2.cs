/*
 * Fires a burst of exploding bullets straight down from the gun position. Each object comes from
 * the "BulletExplode" pool regardless of m_BulletInfo.bulletName, so it must carry both a Bullet
 * and a BulletExplode component. After launch, its colour, config and circle explosion setup are
 * applied through BulletExplode.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class BoosMini2ShotPatern2 : ShootPattern
    {
        #region PRIVATE_KEY
        int _bulletNum;
        public Color _BulletColor;
        public Vector3 _BulletScale = new Vector3(1, 1, 1);
        #endregion

        #region PRIVATE_METHODS
        void Start()
        {

            _bulletNum = GetBulletAmount();
        }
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

                // Aiming one unit below the spawn point gives a straight downward shot whatever
                // the distance.
                bl.FireTowardTarget(pos + Vector3.down);
                bl.FollowCamera(m_BulletInfo.isFollowingCamera);

                BulletExplode ble = bl.GetComponent<BulletExplode>();
                ble.SetColor(_BulletColor);
                ble.SetNewConfig(0.5f, 4f, 0f, 4f, 0f);
                // The last numeric argument is drawn afresh for each bullet, between 0.4 and 1.
                ble.SetupBulletExplode(3, BulletExplodeType.CircleExplode, "Bullet_5", "bullet_14", Random.Range(0.4f, 1f), true);

                OnBulletAppear();
                yield return Yielders.Get(m_FireRate);
            }
            OnShotDone();
        }
        #endregion
    }
}
