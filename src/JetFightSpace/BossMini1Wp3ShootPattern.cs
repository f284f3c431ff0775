/*
 * Fires bullets in pairs. Each step spawns one bullet at Pos1 aimed along Pos1 to Dir1 and one at
 * Pos2 aimed along Pos2 to Dir2, both scaled and given the same follow-rotate timing. The bullet
 * count is read at the start of each Shoot, and OnBulletAppear is called once per pair rather than
 * per bullet.
 */
using System;
using UnityEngine;
using System.Collections;
namespace JetFightSpace
{

    public class BossMini1Wp3ShootPattern : ShootPattern
    {
        public Transform Pos1;
        public Transform Pos2;
        public Transform Dir1;
        public Transform Dir2;
        public Vector3 _BulletScale = new Vector3(1, 1, 1);

        public override void Shoot()
        {

            StartCoroutine(ShootCoroutine());
        }

        IEnumerator ShootCoroutine()
        {
            OnStartShoot();
            var _BulletNum = GetBulletAmount();


            int wayIndex = 0;

            for (int i = 0; i < _BulletNum; i++)
            {
                GameObject bullet1 = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                bullet1.transform.position = Pos1.position;
                bullet1.transform.localScale = _BulletScale;
                var bl1 = bullet1.GetComponent<Bullet>();
                bl1.RegisterInScene();
                ConfigBullet(bl1);
                // One offset is drawn per step and passed to both bullets, so the pair shares the
                // same random x between -0.3 and 0.3 and the same fixed 0.4 in y.
                var _Range = new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 0.4f, 0);
                bl1.OnMoveRotate(Dir1.position - Pos1.position, _Range);
                bl1.SetFollowMoveRotate(0.3f, 1.2f);


                GameObject bullet2 = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                bullet2.transform.position = Pos2.position;
                bullet2.transform.localScale = _BulletScale;
                var bl2 = bullet2.GetComponent<Bullet>();
                bl2.RegisterInScene();
                ConfigBullet(bl2);
                bl2.OnMoveRotate(Dir2.position - Pos2.position, _Range);
                bl2.SetFollowMoveRotate(0.3f, 1.2f);

                OnBulletAppear();
                wayIndex++;
                yield return Yielders.Get(m_FireRate);
            }
            OnShotDone();
        }
    }
}
