/*
 * Boss part that fires after a 0.2 s prefire: Open enables its collider and reports done at once,
 * and Fire plays the prefire effect, shoots, and stops the effect when the pattern reports its
 * shot done.
 */
using System.Collections;
using UnityEngine;

public class BossMini1Weapon1 : MainPart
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

    private IEnumerator ShootCoroutine()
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
