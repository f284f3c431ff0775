/*
 * Holds two shoot patterns. Boss6_ShotPatern2Weapon1 fires a spiral from one gun: bullets go out
 * in groups of _SpiralWayNum evenly spaced directions, and each new group is turned by _ShiftAngle
 * after a short pause. Boss6_ShotPaternWeapon2 fires single bullets one at a time. Each of these
 * bullets starts at a random spawn point and heads for the target with the same index. Both run as
 * coroutines and call OnStartShoot first and OnShotDone last.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class Boss6_ShotPatern2Weapon1 : ShootPattern
{
    [SerializeField] private int _SpiralWayNum = 8;
    [SerializeField] private float _BetweenDelay = 0.05f;
    [SerializeField] private float _StartAngle;
    [SerializeField] private float _ShiftAngle = -5f;
    /// <summary>
    /// Replaced by GetBulletAmount when each shot starts, so the value set in the inspector is not
    /// what gets used.
    /// </summary>
    [SerializeField] private int _bulletNum = 20;
    [SerializeField] private int _totalWay = 1;
    /// <summary>
    /// Kept as a field, so it carries over between ways. A way whose bullet count is not a multiple
    /// of _SpiralWayNum leaves the next way starting part-way through a group.
    /// </summary>
    private int spiralWayIndex;
    public Transform GunTransform;

    public override void Shoot()
    {
        StartCoroutine(OnSpiralMultiShoot());
    }

    private IEnumerator OnSpiralMultiShoot()
    {
        OnStartShoot();
        _bulletNum = GetBulletAmount();
        float spiralWayShiftAngle = 360f / _SpiralWayNum;
        spiralWayIndex = 0;
        for (int loopW = 0; loopW < _totalWay; loopW++)
        {
            for (int loopI = 0; loopI < _bulletNum; loopI++)
            {
                // The pause comes before each new group, not after the last one.
                if (_SpiralWayNum <= spiralWayIndex)
                {
                    spiralWayIndex = 0;
                    if (0 < _BetweenDelay)
                    {
                        yield return StartCoroutine(UbhUtil.WaitForSeconds(_BetweenDelay));
                    }
                }
                GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                // An empty pool ends the rest of this way, but the fire-rate wait and later ways
                // still run.
                if (go == null) { break; }
                go.transform.position = GunTransform.position;
                // loopI / _SpiralWayNum is integer division, so Floor receives a whole number.
                // Example: 8 ways, shift -5, 20 bullets give bullets 0–7 at 0, 45 … 315, bullets
                // 8–15 at -5, 40 … 310, and bullets 16–19 at -10, 35, 80, 125.
                float angle = _StartAngle + spiralWayShiftAngle * spiralWayIndex + _ShiftAngle * Mathf.Floor(loopI / _SpiralWayNum);
                Bullet bl = go.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);
                Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
                Vector3 pos = GunTransform.transform.position + direction;
                bl.FireTowardTarget(pos);
                OnBulletAppear();
                ++spiralWayIndex;
            }
            yield return Yielders.Get(m_FireRate);
        }
        OnShotDone();
    }
}

public class Boss6_ShotPaternWeapon2 : ShootPattern
{
    public Transform[] _PosTransform;
    public Transform[] _TargetTransform;
    private int _bulletNum;
    public Vector3 _BulletScale = new Vector3(1, 1, 1);

    private void Start()
    {
        // Read only once here, so changes to the bullet amount after Start do not affect this
        // pattern.
        _bulletNum = GetBulletAmount();
    }

    public override void Shoot()
    {
        StartCoroutine(OnStraightShoot2());
    }

    private IEnumerator OnStraightShoot2()
    {
        OnStartShoot();
        for (int i = 0; i < _bulletNum; i++)
        {
            GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
            // The same random index picks both the spawn point and the target, so _TargetTransform
            // needs at least as many entries as _PosTransform.
            int indexPos = Random.Range(0, _PosTransform.Length);
            Vector3 pos = _PosTransform[indexPos].position;
            go.transform.position = pos;
            go.transform.localScale = _BulletScale;
            Bullet bl = go.GetComponent<Bullet>();
            bl.RegisterInScene();
            ConfigBullet(bl);
            bl.FireTowardTarget(_TargetTransform[indexPos].position);
            bl.FollowCamera(m_BulletInfo.isFollowingCamera);
            OnBulletAppear();
            // Each bullet waits m_FireRate, so a shot lasts about _bulletNum times the fire rate.
            yield return Yielders.Get(m_FireRate);
        }
        OnShotDone();
    }
}
