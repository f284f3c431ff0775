/*
 * Runs a three-beam laser attack as one timed coroutine. A prefire effect plays for _PrefireTime
 * seconds. Then the fire effect and all three beams start, and the beams widen over _TimeAppear
 * seconds before the two side beams sweep. After _ShootTime more seconds the attack reports done
 * and every beam is stopped. Start must run before Shoot so each beam already has its damage and
 * widen time. RandomAngleLaser and RotateLaser share _AttackType, so each sweep ends at the angles
 * where the other variant begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Boss8ShotPattern1 : ShootPattern
{
    public Boss8LaserTakeDamage _Laser1;
    public Boss8LaserTakeDamage _Laser2;
    public Boss8LaserTakeDamage _Laser3;

    public ParticleSystem _PrefireEffect;
    public ParticleSystem _FireEffect;

    private int _Damage;

    private float _ShootTime;
    private float _RotateTime;
    private int _AttackType;
    private Coroutine _ShootRoutine;

    /// <summary>
    /// With _ShootTime set to 3 in Start, one cycle lasts 1.5 + 1 + 3 = 5.5 seconds, and the
    /// 1.4-second sweep fits inside the last 3.
    /// </summary>
    private float _PrefireTime = 1.5f;
    private float _TimeAppear = 1f;

    private void Start()
    {
        _Damage = GetDamage();
        _Laser1.Setup(_Damage, _TimeAppear);
        _Laser2.Setup(_Damage, _TimeAppear);
        _Laser3.Setup(_Damage, _TimeAppear);
        _ShootTime = 3.0f;
        _RotateTime = 1.4f;
    }

    public override void Shoot()
    {
        OnStartShoot();
        // The handle is kept so StopAll can stop this exact run.
        _ShootRoutine = StartCoroutine(ShootCoroutine());
    }

    private IEnumerator ShootCoroutine()
    {
        _PrefireEffect.gameObject.SetActive(true);
        _PrefireEffect.Play();

        yield return new WaitForSeconds(_PrefireTime);

        _FireEffect.gameObject.SetActive(true);
        _FireEffect.Play();

        _PrefireEffect.Stop();
        _PrefireEffect.gameObject.SetActive(false);
        // The angles are set while the beams are still inactive, so they appear at the new angle
        // and not the one left from the last attack.
        RandomAngleLaser();

        _Laser1.gameObject.SetActive(true);
        _Laser2.gameObject.SetActive(true);
        _Laser3.gameObject.SetActive(true);

        _Laser1.Fire();
        _Laser2.Fire();
        _Laser3.Fire();

        // Waiting the beams' own widen time means the sweep begins at about the moment their
        // colliders turn on.
        yield return new WaitForSeconds(_TimeAppear);

        RotateLaser();

        yield return new WaitForSeconds(_ShootTime);
        OnShotDone();
        _FireEffect.Stop();
        _Laser1.StopFire();
        _Laser2.StopFire();
        _Laser3.StopFire();
        _FireEffect.gameObject.SetActive(false);
    }

    void RandomAngleLaser()
    {
        // The integer overload excludes the upper bound, so _AttackType is 0 or 1: side beams
        // start at ±30 and sweep to ±60, or the reverse.
        _AttackType = Random.Range(0, 2);

        if (_AttackType == 0)
        {
            _Laser2.transform.localEulerAngles = new Vector3(0, 0, 30);
            _Laser3.transform.localEulerAngles = new Vector3(0, 0, -30);
        }
        else
        {
            _Laser2.transform.localEulerAngles = new Vector3(0, 0, 60);
            _Laser3.transform.localEulerAngles = new Vector3(0, 0, -60);
        }
    }
    /// <summary>
    /// _Laser1 is never angled or rotated by this class, so it keeps its own rotation while the
    /// side beams move.
    /// </summary>
    void RotateLaser()
    {
        if (_AttackType == 0)
        {
            _Laser2.transform.DORotate(new Vector3(0, 0, 60), _RotateTime).SetEase(Ease.Linear);
            _Laser3.transform.DORotate(new Vector3(0, 0, -60), _RotateTime).SetEase(Ease.Linear);
        }
        else
        {
            _Laser2.transform.DORotate(new Vector3(0, 0, 30), _RotateTime).SetEase(Ease.Linear);
            _Laser3.transform.DORotate(new Vector3(0, 0, -30), _RotateTime).SetEase(Ease.Linear);
        }
    }

    public void StopAll()
    {
        // The null check lets StopAll run when no attack has started or one was already stopped.
        if (_ShootRoutine != null)
        {
            StopCoroutine(_ShootRoutine);
            _ShootRoutine = null;
        }
        _PrefireEffect.Stop();
        _PrefireEffect.gameObject.SetActive(false);
        _FireEffect.gameObject.SetActive(false);
        _FireEffect.Stop();
        // StopFire deactivates each beam's object, and Shoot activates them again on the next
        // attack.
        _Laser1.StopFire();
        _Laser2.StopFire();
        _Laser3.StopFire();
    }
}
