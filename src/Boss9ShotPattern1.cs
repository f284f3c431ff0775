/*
 * Runs a two-stage laser attack: a fire effect plays as a warning, then the laser fires for a
 * fixed time, and then both are switched off. Start gives the laser its damage and appear time
 * once. Shoot drives the timed coroutine. StopAll halts the effect and the laser without reporting
 * the shot as done.
 */
using System.Collections;
using UnityEngine;

public class Boss9ShotPattern1 : ShootPattern
{
    public Boss9LaserTakeDamage _Laser;
    public ParticleSystem _FireEffect;

    private int _Damage;
    private float _ShootTime;
    private float _PrefireTime = 1.2f;
    private float _TimeAppear = 1f;

    private void Start()
    {
        _Damage = GetDamage();
        _Laser.Setup(_Damage, _TimeAppear);
        // The laser stays on for 2 seconds after the 1.2-second warning, so one shot lasts 3.2
        // seconds in total.
        _ShootTime = 2f;
    }

    public override void Shoot()
    {
        OnStartShoot();
        StartCoroutine(ShootCoroutine());
    }

    IEnumerator ShootCoroutine()
    {
        _FireEffect.gameObject.SetActive(true);
        _FireEffect.Play(false);

        yield return new WaitForSeconds(_PrefireTime);

        OnPreFireDone();

        _Laser.gameObject.SetActive(true);
        _Laser.Fire();

        yield return new WaitForSeconds(_ShootTime);

        OnShotDone();
        _FireEffect.Stop(false);
        _Laser.StopFire();
        _FireEffect.gameObject.SetActive(false);
    }

    public void StopAll()
    {
        _FireEffect.Stop();
        _FireEffect.gameObject.SetActive(false);
        _Laser.StopFire();
    }
}
