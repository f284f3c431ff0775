/*
 * A phase-one weapon part that is ready to attack the moment it opens, because Open enables the
 * collider and raises the open-done callback directly. When firing, it shows the prefire effect
 * for 0.2 seconds before the pattern shoots.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BossNew1Weapon1 : MainPart
{
    public void Open()
    {
        m_Collider.enabled = true;
        _OpenWeaponDone();
    }

    public override void Fire()
    {
        StartCoroutine(ShootCoroutine());
        m_ShootPattern.onShotDoneCallback += () =>
        {
            m_PrefireEffect.stop();
        };
    }

    IEnumerator ShootCoroutine()
    {
        m_PrefireEffect.play();
        yield return new WaitForSeconds(0.2f);
        m_ShootPattern.Shoot();
    }

    public override void Destroy()
    {
        m_PrefireEffect.stop();

        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
