/*
 * A phase-one weapon part with no prefire. Open enables its collider and reports done at once, and
 * Fire starts the shoot pattern after a zero-length wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BossNew1Weapon2 : MainPart
{
    public void Open()
    {
        m_Collider.enabled = true;
        _OpenWeaponDone();
    }

    public override void Fire()
    {
        StartCoroutine(ShootCoroutine());
    }

    IEnumerator ShootCoroutine()
    {
        yield return new WaitForSeconds(0f);
        m_ShootPattern.Shoot();
    }

    public override void Destroy()
    {
        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
