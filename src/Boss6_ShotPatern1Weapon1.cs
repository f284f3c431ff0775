/*
 * Fires full rings of bullets from several guns, one wave after another. Each gun fires one ring
 * per wave, evenly spaced around 360 degrees. Each later gun's ring is turned 6 degrees further
 * than the one before, and that offset keeps growing across waves. The coroutine waits m_FireRate
 * after every wave and reports OnShotDone when all waves are done.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class Boss6_ShotPatern1Weapon1 : ShootPattern
{
    public float m_StartAngle;
    public Transform[] GunTransform;
    public int m_TotalWave = 1;

    public override void Shoot()
    {
        StartCoroutine(OnCircleShoot());
    }

    private IEnumerator OnCircleShoot()
    {
        OnStartShoot();
        int _bulletNum = GetBulletAmount();
        // Example: 12 bullets give 30 degrees between neighbours.
        var shiftAngle = 360.0f / _bulletNum;

        var startAngle = m_StartAngle;
        var endAngle = 360.0f - shiftAngle;
        var offsetAngle = 0.0f;
        // With 12 bullets, two guns and a start of 0, wave 1 fires gun 0 at 0, 30 … 330 and gun 1
        // at 6, 36 … 336; wave 2 starts gun 0 at 12.
        for (int i = 0; i < m_TotalWave; ++i)
        {
            //Rotate beween in gun
            for (int j = 0; j < GunTransform.Length; j++)
            {
                for (int k = 0; k < _bulletNum; ++k)
                {
                    var angle = startAngle + offsetAngle + shiftAngle * k;
                    GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                    // An empty pool ends only the current gun's ring; the offset still advances
                    // and the next gun still tries to fire.
                    if (go == null) { break; }
                    go.transform.position = GunTransform[j].position;
                    Bullet bl = go.GetComponent<Bullet>();
                    bl.RegisterInScene();
                    ConfigBullet(bl);
                    var _direction = Utilss.RotateVector(Vector3.up, angle);
                    var pos = GunTransform[j].position + _direction;
                    bl.FireTowardTarget(pos);
                    // Ring bullets always follow the camera, whatever m_BulletInfo says.
                    bl.FollowCamera(true);
                    OnBulletAppear();
                }
                offsetAngle += 6.0f;
            }
            yield return Yielders.Get(m_FireRate);
        }
        OnShotDone();
    }
}
