/*
 * A carrier bullet that flies like its base Bullet, counts down, then bursts into a pattern of
 * child bullets taken from the sprite pool. SetupBulletExplode sets the pattern type, child
 * prefab, sprite, count and fuse, and restarts the countdown. SetupSpiralMultiExplode,
 * SetupPaintData and SetNewConfig must be called before the burst when their pattern or option is
 * used. OnRunning ticks the fuse each frame, and Boom starts one pattern coroutine. Each child is
 * configured from the carrier's m_BulletInfo or from the SetNewConfig values, and Execute is
 * called once the pattern has finished spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletExplode : Bullet
{

    BulletExplodeType _BulletExplodeType;

    string _BulletPrefabName;
    string _BulletSpriteName;
    float _TimeExplode;
    int _BulletAmount;

    #region Public Property
    /// <summary>
    /// When true, children take their speeds and a scaled damage from SetNewConfig instead of the
    /// speeds and damage in m_BulletInfo.
    /// </summary>
    bool _ApplyNewConfig;
    #endregion

    #region Exploding Configuration

    #region Configuration
    public ParticleSystem _BaseParticle;
    #endregion

    #region CountDownTime
    /// <summary>
    /// Remaining fuse in seconds. It counts down only while positive, so Boom fires once when it
    /// crosses zero, and a fuse of zero or less never fires on its own.
    /// </summary>
    float _CountdownTime;
    #endregion
    #endregion

    #region Circle Explode

    #endregion

    #region Paint Config
    /// <summary>
    /// Text grid read by LoadPaintData; it must be set through SetupPaintData before a PaintExplode
    /// burst.
    /// </summary>
    TextAsset _PaintDataText;
    #endregion

    #region Spiral Explode
    // For Spiral
    int _SpiralWayNum = 1;
    /// <summary>
    /// Spiral defaults are one arm, 0.05 s between groups, and each group turned -5 degrees from
    /// the last; SetupSpiralMultiExplode replaces them.
    /// </summary>
    float _BetweenDelay = 0.05f;
    float _ShiftAngle = -5f;
    #endregion

    #region Paint Explode
    /// <summary>
    /// Splits on any line ending. RemoveEmptyEntries drops the empty piece left between \r and \n,
    /// and drops blank lines too.
    /// </summary>
    private static readonly string[] SPLIT_VAL = new string[] { "\n", "\r", "\r\n" };
    /// <summary>
    /// Paint rows are laid out around 180 degrees, with 2 degrees between columns and 0.075 s
    /// between rows.
    /// </summary>
    float _PaintCenterAngle = 180;
    float _BetweenAngle = 2;
    float _NextLineDelay = 0.075f;
    #endregion

    #region New Configuration
    /// <summary>
    /// Written by SetNewConfig and read only by NewConfigBullet; they stay zero if SetNewConfig is
    /// never called.
    /// </summary>
    float _NewSpeed, _NewMinspeed, _NewMaxspeed, _NewAccel, _NewDamageRate;
    public void SetupBulletExplode(
        int BulletAmount,
        BulletExplodeType type,
        string BulletPrefabName,
        string BulletSpriteName,
        float TimeExplode,
        bool ApplyNewConfig = false)
    {
        _BulletExplodeType = type;
        _BulletPrefabName = BulletPrefabName;
        _BulletSpriteName = BulletSpriteName;
        _TimeExplode = TimeExplode;
        _BulletAmount = BulletAmount;
        // Re-arms the fuse, so calling setup again restarts the countdown.
        this._CountdownTime = this._TimeExplode;

        _ApplyNewConfig = ApplyNewConfig;
    }

    public void SetColor(Color color)
    {
        _BaseParticle.startColor = color;
    }
    #endregion

    #region override functions
    public override void InitBullet(int damage, float speed, float maxSpeed, float minSpeed, float accel, BulletType bt, IngameType targetType, string spriteName, int side = 0, int criticalChance = 0)
    {
        base.InitBullet(damage, speed, maxSpeed, minSpeed, accel, bt, targetType, spriteName, side, criticalChance);
        // Play(false) starts only the base particle system, not its children; Reset stops it the
        // same way.
        _BaseParticle.Play(false);
    }

    public override void Reset()
    {
        base.Reset();
        _BaseParticle.Stop(false);
    }

    public override void OnRunning()
    {
        base.OnRunning();
        OnCooldown();
    }
    #endregion

    #region Cooldown Handling
    void OnCooldown()
    {
        if (_CountdownTime > 0)
        {
            _CountdownTime -= Time.deltaTime;
            if (_CountdownTime <= 0)
            {
                Boom();
            }
        }
    }
    #endregion

    #region On Explode handling
    public void Boom()
    {
        // Zeroes the carrier's speed fields before the pattern starts. Each pattern reads
        // transform.position once and spawns every child at that point.
        this.m_Speed = this.m_MinSpeed = this.m_MaxSpeed = 0.0f;
        _BaseParticle.Stop(false);
        Shoot();
    }

    public void Shoot()
    {
        // A type not listed here starts no coroutine, so Execute is not reached for it.
        switch (_BulletExplodeType)
        {
            case BulletExplodeType.CircleExplode:
                StartCoroutine(OnCircleShoot());
                break;
            case BulletExplodeType.SpiraExplode:
                StartCoroutine(OnSpiralMultiShoot());
                break;
            case BulletExplodeType.RandomExplode:
                StartCoroutine(OnRandomShoot());
                break;
            case BulletExplodeType.PaintExplode:
                StartCoroutine(OnShootPaint());
                break;
        }
    }
    #endregion
    #region Functions for Spiral Explode
    public void SetupSpiralMultiExplode(int SpiralWayNum, float ShiftAngle, float BetweenDelay)
    {
        _SpiralWayNum = SpiralWayNum;
        _BetweenDelay = BetweenDelay;
        _ShiftAngle = ShiftAngle;
    }

    IEnumerator OnSpiralMultiShoot()
    {
        float _StartAngle = 0.0f;
        // Arms are spread evenly, so 4 arms sit 90 degrees apart. Bullets fire in groups of one
        // per arm, with _BetweenDelay between groups.
        float spiralWayShiftAngle = 360.0f / _SpiralWayNum;
        int spiralWayIndex = 0;

        Vector3 explodePos = transform.position;
        for (int index = 0; index < _BulletAmount; ++index)
        {
            // Once every arm has fired, the arm count restarts at 0 and waits before the next
            // group; the first group fires without waiting.
            if (_SpiralWayNum <= spiralWayIndex)
            {
                spiralWayIndex = 0;
                if (0 < _BetweenDelay)
                {
                    yield return StartCoroutine(UbhUtil.WaitForSeconds(_BetweenDelay));
                }
            }

            GameObject bullet = SpriteManager.Instance.SpawnPool(_BulletPrefabName);
            if (null == bullet)
            {
                // An empty pool ends the pattern early, but Execute still runs.
                break;
            }
            bullet.transform.position = explodePos;

            // Integer division gives the group number, so each group turns by _ShiftAngle. With 4
            // arms and -5, index 5 is arm 1 of group 1, at 0 + 90 - 5 = 85 degrees.
            float angle = _StartAngle + spiralWayShiftAngle * spiralWayIndex + _ShiftAngle * Mathf.Floor(index / _SpiralWayNum);
            Bullet bl = bullet.GetComponent<Bullet>();
            bl.RegisterInScene();
            if (_ApplyNewConfig)
            {
                NewConfigBullet(bl);
            }
            else
            {
                ConfigBullet(bl);
            }

            Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
            Vector3 pos = explodePos + direction;
            // The target is the origin offset along the rotated up vector, and that offset sets
            // the child's direction of flight.
            bl.FireTowardTarget(pos);
            ++spiralWayIndex;
        }

        Execute();
    }
    #endregion

    #region Shoot Circle

    IEnumerator OnCircleShoot()
    {
        int _bulletNum = _BulletAmount;
        // The ring is evenly spaced, so 8 bullets sit 45 degrees apart. The integer Range(0, 360)
        // picks a start from 0 to 359, so each burst's ring is rotated differently.
        float shiftAngle = 360.0f / _bulletNum;
        float startAngle = UnityEngine.Random.Range(0, 360);
        Vector3 explodePos = transform.position;
        for (int i = 0; i < _bulletNum; ++i)
        {
            float angle = startAngle + shiftAngle * i;
            GameObject bullet = SpriteManager.Instance.SpawnPool(_BulletPrefabName);
            if (null == bullet)
            {
                break;
            }
            bullet.transform.position = explodePos;

            Bullet bl = bullet.GetComponent<Bullet>();
            bl.RegisterInScene();
            if (_ApplyNewConfig)
            {
                NewConfigBullet(bl);
            }
            else
            {
                ConfigBullet(bl);
            }

            Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
            Vector3 pos = explodePos + direction;
            bl.FireTowardTarget(pos);
            bl.FollowCamera(true);
        }
        // The whole ring spawns in one frame, and Execute runs one frame later.
        yield return null;
        Execute();
    }
    #endregion
    #region Functions for Paint Explode
    public void SetupPaintData(TextAsset _PaintData)
    {
        _PaintDataText = _PaintData;
    }
    IEnumerator OnShootPaint()
    {
        List<List<int>> paintData = LoadPaintData();

        float paintStartAngle = _PaintCenterAngle;
        if (0 < paintData.Count)
        {
            // Moves the start back from _PaintCenterAngle by about half the first row's width.
            // With 2 degrees, 5 columns start at 176 (176 to 184) and 4 columns start at 175 (175
            // to 181). Only the first row's width is used.
            paintStartAngle -= (paintData[0].Count % 2 == 0)
            ? _BetweenAngle * paintData[0].Count / 2 + _BetweenAngle / 2
            : _BetweenAngle * Mathf.Floor(paintData[0].Count / 2f);
        }
        Vector3 explodePos = transform.position;
        int paintLen = paintData.Count;
        for (int lineCnt = 0; lineCnt < paintLen; ++lineCnt)
        {
            List<int> line = paintData[lineCnt];

            // Rows after the first wait _NextLineDelay. Because LoadPaintData reverses the rows,
            // the bottom line of the text fires first.
            if (0 < lineCnt && 0 < _NextLineDelay)
            {
                yield return StartCoroutine(UbhUtil.WaitForSeconds(_NextLineDelay));
            }

            int lineLen = line.Count;
            for (int i = 0; i < lineLen; ++i)
            {
                if (1 == line[i])
                {
                    float angle = paintStartAngle + _BetweenAngle * i;
                    Vector3 pos = explodePos;
                    GameObject bullet = SpriteManager.Instance.SpawnPool(_BulletPrefabName);
                    if (null == bullet)
                    {
                        // Unlike the other patterns, a missing pool bullet skips only this cell
                        // and the pattern goes on.
                        continue;
                    }
                    bullet.transform.position = pos;

                    Bullet bl = bullet.GetComponent<Bullet>();
                    bl.RegisterInScene();
                    if (_ApplyNewConfig)
                    {
                        NewConfigBullet(bl);
                    }
                    else
                    {
                        ConfigBullet(bl);
                    }
                    // Paint children are launched by OnPaintSetup with their angle, not by
                    // FireTowardTarget.
                    bl.OnPaintSetup(angle);
                }
            }
        }
        Execute();
    }

    List<List<int>> LoadPaintData()
    {
        List<List<int>> ret = new List<List<int>>();
        // Lines starting with # are skipped. In every other line '*' becomes 1 and any other
        // character becomes 0, one entry per character, so spaces keep column positions; only 1
        // cells fire.
        string[] lines = _PaintDataText.text.Split(SPLIT_VAL, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < lines.Length; ++i)
        {
            if (lines[i].StartsWith("#"))
            {
                continue;
            }
            ret.Add(new List<int>());
            for (int j = 0; j < lines[i].Length; ++j)
            {
                ret[ret.Count - 1].Add((lines[i][j] == '*') ? 1 : 0);
            }
        }
        // Reversed so the last line of the text becomes row 0.
        ret.Reverse();
        return ret;
    }
    #endregion

    #region Functions for Random Explode
    IEnumerator OnRandomShoot()
    {
        Vector3 explodePos = transform.position;
        for (int i = 0; i < _BulletAmount; ++i)
        {
            Vector3 pos = explodePos;
            GameObject go = SpriteManager.Instance.SpawnPool(_BulletPrefabName);
            if (null == go)
            {
                break;
            }
            go.transform.position = pos;

            Bullet bl = go.GetComponent<Bullet>();
            bl.RegisterInScene();
            if (_ApplyNewConfig)
            {
                NewConfigBullet(bl);
            }
            else
            {
                ConfigBullet(bl);
            }
            // Each child gets a random angle from -360 to 360 degrees, so any direction is
            // possible.
            Vector3 direction = Utilss.RotateVector(Vector3.up, UnityEngine.Random.Range(-360f, 360f));
            bl.FireTowardTarget(direction + pos);
            // Yields Yielders.Get(0.05f) between spawns, so the children leave one after another
            // rather than all at once.
            yield return Yielders.Get(0.05f);
        }
        Execute();
    }

    #endregion

    #region Internal Functions
    /// <summary>
    /// Copies the carrier's own bullet info onto a child: speeds, damage, type, target, crit chance
    /// and effects. The child uses _BulletSpriteName as its sprite and side 0.
    /// </summary>
    protected void ConfigBullet(Bullet bl)
    {
        float maxSpeed, minSpeed, speed, accel;
        maxSpeed = this.m_BulletInfo.bulletMaxSpeed;
        minSpeed = this.m_BulletInfo.bulletMinSpeed;
        speed = this.m_BulletInfo.bulletSpeed;
        accel = this.m_BulletInfo.bulletAccel;
        string bulletSpriteName = _BulletSpriteName;
        bl.InitBullet(
            m_Damage,
            speed,
            maxSpeed,
            minSpeed,
            accel,
            this.m_BulletInfo.bulletType,
            this.m_BulletInfo.enemyTarget,
            bulletSpriteName,
            0,
            (int)m_BulletInfo.criticalChance);
        bl.ApplyEffect(this.m_BulletInfo.buffInfo);
        bl.SetRotate(this.m_BulletInfo.isRotate);
        bl.SetEndEffect(this.m_BulletInfo.endEffectName);
        bl.SetExplosionColor(this.m_BulletInfo.explosionColor);
        bl.SetShakeCamBullet(this.m_BulletInfo.isShakeCam);
        bl.SetGlowParticleColor(this.m_BulletInfo.glowColor);
        bl.SetBulletShape(this.m_BulletInfo.bulletShape);
        bl.FollowCamera(true);

    }
    /// <summary>
    /// Stores the speeds and a damage multiplier for NewConfigBullet; these are used only when
    /// SetupBulletExplode was given ApplyNewConfig true.
    /// </summary>
    public void SetNewConfig(float _DamageRate, float speed, float minspeed, float maxspeed, float accel)
    {
        this._NewSpeed = speed;
        this._NewMinspeed = minspeed;
        this._NewMaxspeed = maxspeed;
        this._NewAccel = accel;
        _NewDamageRate = _DamageRate;
    }
    protected void NewConfigBullet(Bullet bl)
    {
        string bulletSpriteName = _BulletSpriteName;
        // Damage is truncated, so 10 damage at rate 0.55 gives 5. The speeds come from
        // SetNewConfig, and everything else still comes from m_BulletInfo, as in ConfigBullet.
        bl.InitBullet(
            (int)(m_Damage * _NewDamageRate),
            _NewSpeed,
            _NewMaxspeed,
            _NewMinspeed,
            _NewAccel,
            this.m_BulletInfo.bulletType,
            this.m_BulletInfo.enemyTarget,
            bulletSpriteName,
            0,
            (int)m_BulletInfo.criticalChance);
        bl.ApplyEffect(this.m_BulletInfo.buffInfo);
        bl.SetRotate(this.m_BulletInfo.isRotate);
        bl.SetEndEffect(this.m_BulletInfo.endEffectName);
        bl.SetExplosionColor(this.m_BulletInfo.explosionColor);
        bl.SetShakeCamBullet(this.m_BulletInfo.isShakeCam);
        bl.SetGlowParticleColor(this.m_BulletInfo.glowColor);
        bl.SetBulletShape(this.m_BulletInfo.bulletShape);
        bl.FollowCamera(true);
    }
    #endregion
}
