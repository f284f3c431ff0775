/*
 * Plays an optional prefire effect, waits _PreTimeShot seconds and then fires the shoot pattern.
 * The effect is stopped from the pattern's shot-done callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BossMini11Weapon : MainPart
{
    public float _PreTimeShot;

    public override void Fire()
    {
        StartCoroutine(ShootCoroutine());
        m_ShootPattern.onShotDoneCallback += () =>
        {
            if (m_PrefireEffect != null)
            {
                m_PrefireEffect.stop();
            }
        };
    }

    IEnumerator ShootCoroutine()
    {
        if (m_PrefireEffect != null)
        {
            m_PrefireEffect.play();
        }

        yield return new WaitForSeconds(_PreTimeShot);
        m_ShootPattern.Shoot();
    }
}
