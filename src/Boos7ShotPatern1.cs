/*
 * Fires a burst of pooled bullets whose heading sways back and forth around the fire direction,
 * following a sine of the shared UbhTimer frame count. Each bullet is aimed at a point one unit
 * from the gun along the computed angle. The burst stops early if the pool returns no object, and
 * OnShotDone is still called.
 */
using UnityEngine;
using System.Collections;

using JetFightSpace;

public class Boos7ShotPatern1 : ShootPattern
{
    #region PUBLIC_KEY
    public FireDirection _FireDirection;
    public enum FireDirection
    {
        Down,
        Up,
        Follow,
    }
    #endregion
    #region PRIVATE_KEY
    public int m_WayNum = 1;
    public float _NextLineDelay = 0.075f;

    // diffusion angle of waving wave
    public float _WaveRangeSize = 45f;

    public float _BetweenAngle = 20f;

    // wave speed
    public float _WaveSpeed = 5f;
    #endregion

    #region PUBLIC_METHODS
    public override void Shoot()
    {

        StartCoroutine(OnWaving4WayShoot());
    }
    #endregion

    #region PRIVATE_METHODS
    IEnumerator OnWaving4WayShoot()
    {
        OnStartShoot();
        int _WayNum = m_WayNum;
        int _BulletNum = GetBulletAmount(); ;
        int wayIndex = 0;
        // Each burst writes the spacing, wave range and wave speed fields back to fixed values, so
        // anything assigned to them beforehand is replaced once a burst starts.
        _NextLineDelay = 0.075f;

        float _WaveCenterAngle = Utilss.AngleBetweenVectors(Vector3.up, GetFireDirection());
        // diffusion angle of waving wave
        _WaveRangeSize = 45f;
        _BetweenAngle = 20f;
        // wave speed
        _WaveSpeed = 5f;
        for (int i = 0; i < _BulletNum; i++)
        {
            var pos = GetGunPos();

            GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
            if (bullet == null)
            {
                break;
            }
            bullet.transform.position = pos;
            
            // waving
            float centerAngle = _WaveCenterAngle + (_WaveRangeSize / 2) * Mathf.Sin(
                                    UbhSingletonMonoBehavior<UbhTimer>.Instance.FrameCount *
                                    _WaveSpeed / 100);

            // if the number of ways is even, shifting the whole half a way and shoot
            float baseAngle = _WayNum % 2 == 0 ? centerAngle - _BetweenAngle / 2 : centerAngle;
            // The centre angle above sways by (45 / 2) * sin(FrameCount * 5 / 100). That is at
            // most 22.5 degrees either way and 0 at frame 0, with one full cycle about every 126
            // timer frames (2π / 0.05). An even way count first shifts the base by half of the
            // 20-degree spacing.
            float angle = UbhUtil.GetShiftedAngle(wayIndex, baseAngle, _BetweenAngle);

            var bl = bullet.GetComponent<Bullet>();
            bl.RegisterInScene();
            ConfigBullet(bl);
            var direction = Utilss.RotateVector(Vector3.up, angle);
            var trans = pos + direction;
            bl.FireTowardTarget(trans);
            OnBulletAppear();

            yield return Yielders.Get(m_FireRate);
        }
        OnShotDone();
    }
    public override Vector3 GetFireDirection()
    {
        return Vector3.down;
    }
    #endregion
}
