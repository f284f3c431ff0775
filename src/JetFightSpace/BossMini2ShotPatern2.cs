/*
 * Fires a burst of exploding bullets straight down from the gun position, one per fire-rate
 * interval. Each object is taken from the "BulletExplode" pool whatever m_BulletInfo names, so
 * that pool's objects need both a Bullet and a BulletExplode component. The explosion colour,
 * config and circle setup are applied after the shot is launched.
 */
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{
    public class BossMini2ShotPatern2 : ShootPattern
    {
        #region PRIVATE_KEY
        public Color _BulletColor;
        int _bulletNum;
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
                Vector3 gunPos = GetGunPos();

                GameObject explodeObject = SpriteManager.Instance.SpawnPool("BulletExplode");
                explodeObject.transform.position = gunPos;
                explodeObject.transform.localScale = _BulletScale;

                var bl = explodeObject.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);

                // Aiming one unit below the spawn point keeps the heading straight down regardless
                // of range.
                bl.FireTowardTarget(gunPos + Vector3.down);
                bl.FollowCamera(m_BulletInfo.isFollowingCamera);

                BulletExplode explode = bl.GetComponent<BulletExplode>();
                explode.SetColor(_BulletColor);
                explode.SetNewConfig(0.5f, 4f, 0f, 4f, 0f);
                // The final argument is drawn afresh for each bullet, from 0.4 to 1.
                explode.SetupBulletExplode(3, BulletExplodeType.CircleExplode, "Bullet_5", "bullet_14", Random.Range(0.4f, 1f), true);

                OnBulletAppear();
                yield return Yielders.Get(m_FireRate);
            }
            OnShotDone();
        }
        #endregion
    }
}
