/*
 * Fires a timed laser. A shot splits the prefire time into two halves: first the fire effect
 * plays, then the laser prefires. The laser then fires for _ShootTime before reporting the shot
 * done and switching off. StopAll ends a running shot and its effects, and it runs when the owning
 * part is destroyed.
 */
using UnityEngine;
using System.Collections;

public class SPLaser : ShootPattern
{
    public LaserTakeDamage _Laser;
    public ParticleSystem _FireEffect;
    int _Damage;
    public float _ShootTime;
    public float _PrefireTime = 1.2f;
    public float _TimeAppear = 1f;
    Coroutine _ShootCoroutine;

    #region UNITY 
    void Start()
    {
        GetComponent<MainPart>().onDestroyEvent += delegate ()
        {
            StopAll();
        };
        _Damage = GetDamage();

        _Laser.Setup(_Damage, _TimeAppear);
    }
    #endregion

    public override void Shoot()
    {
        OnStartShoot();
        _ShootCoroutine = StartCoroutine(ShootCoroutine());
    }

    IEnumerator ShootCoroutine()
    {
        _FireEffect.gameObject.SetActive(true);
        _FireEffect.Play(false);

        // With the default of 1.2, each half lasts 0.6 seconds, so the laser fires 1.2 seconds
        // after Shoot.
        yield return new WaitForSeconds(_PrefireTime / 2f);

        _Laser.gameObject.SetActive(true);
        _Laser.PreFire();

        yield return new WaitForSeconds(_PrefireTime / 2f);

        _Laser.Fire();

        yield return new WaitForSeconds(_ShootTime);

        OnShotDone();

        _FireEffect.Stop(false);
        _Laser.StopFire();
        _FireEffect.gameObject.SetActive(false);

    }

    public void StopAll()
    {
        // The coroutine handle is null until the first Shoot, so nothing is stopped before then,
        // but the effects are still switched off.
        if (_ShootCoroutine != null)
            StopCoroutine(_ShootCoroutine);
        _FireEffect.Stop();
        _FireEffect.gameObject.SetActive(false);
        _Laser.StopFire();
    }

}
