/*
 * Fires a burst of pooled bullets, each from a randomly chosen gun slot, and flashes that slot's
 * prefire effect while the bullet leaves. One coroutine runs the whole burst: OnStartShoot, then
 * one bullet per fire-rate interval, then OnShotDone. The three gun arrays are read with the same
 * index, which is drawn from the length of _GunPos, so the other two arrays must line up with it
 * and be at least as long.
 */
using System.Collections;
using UnityEngine;
using MirzaBeig.VFX;

public class Boss9ShotPattern3 : ShootPattern
{
    public Transform[] _GunPos;
    public Transform[] _GunDir;
    public ParticleSystems[] _PrefireEffect;
    public Vector3 _BulletScale = new Vector3(1, 1, 1);

    private int _bulletNum;

    private void Start()
    {
        _bulletNum = GetBulletAmount();
    }

    public override void Shoot()
    {
        StartCoroutine(OnShoot());
    }

    IEnumerator OnShoot()
    {
        OnStartShoot();

        int _IndexGun = 0;

        for (int i = 0; i < _bulletNum; i++)
        {
            // The same slot can be drawn twice in a row. Its effect is stopped only after the
            // fire-rate wait.
            _IndexGun = Random.Range(0, _GunPos.Length);
            _PrefireEffect[_IndexGun].play();

            Vector3 pos = _GunPos[_IndexGun].position;
            GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
            go.transform.position = pos;

            var bl = go.GetComponent<Bullet>();
            bl.RegisterInScene();
            ConfigBullet(bl);
            bl.transform.localScale = _BulletScale;
            bl.FireTowardTarget(_GunDir[_IndexGun].position);

            bl.FollowCamera(m_BulletInfo.isFollowingCamera);

            yield return Yielders.Get(m_FireRate);

            _PrefireEffect[_IndexGun].stop();
        }

        OnShotDone();
    }

    public void StopEffect()
    {
        for (int a = 0; a < _PrefireEffect.Length; a++)
        {
            _PrefireEffect[a].stop();
        }
    }
}
