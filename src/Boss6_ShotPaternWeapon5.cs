/*
 * For each spawn point in turn, fires _bulletNum bullets one at a time, pausing m_FireRate after
 * each. Every bullet starts moving down with follow-rotate settings. OnShotDone is called after
 * each spawn point's batch, so it is raised _Pos.Length times per Shoot.
 */
using System.Collections;
using UnityEngine;

public class Boss6_ShotPaternWeapon5 : ShootPattern
{
    private int _bulletNum;
    public Transform[] _Pos;

    private void Start()
    {
        // Read once in Start; later changes to the bullet amount are not picked up.
        _bulletNum = GetBulletAmount();
    }

    public override void Shoot()
    {
        StartCoroutine(OnShoot());
    }

    private IEnumerator OnShoot()
    {
        OnStartShoot();
        for (int i = 0; i < _Pos.Length; i++)
        {
            for (int j = 0; j < _bulletNum; j++)
            {
                GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
                go.transform.position = _Pos[i].position;
                Bullet bl = go.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);
                // The bullet is started downward, and SetFollowMoveRotate is applied with 0.5 and
                // 1.5.
                bl.OnMoveRotate(Vector3.down, Vector3.zero);
                bl.SetFollowMoveRotate(0.5F, 1.5f);
                bl.FollowCamera(m_BulletInfo.isFollowingCamera);
                OnBulletAppear();
                yield return Yielders.Get(m_FireRate);
            }
            OnShotDone();
        }
    }
}
