/*
 * A weapon part that plays its prefire effect, if it has one, for 0.3 seconds, then switches its
 * Spine skeleton to the looping shoot animation and starts the shoot pattern. When the pattern
 * reports the shot done, the effect stops and the idle loop returns. Destroy does the same
 * cleanup, shakes the camera and defers to the base part.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BossMini9Weapon : MainPart
{
    public SkeletonAnimation _SkeletonAnimation;
    public string _IdleName;
    public string _ShootName;

    public override void Fire()
    {
        StartCoroutine(ShootCoroutine());
        m_ShootPattern.onShotDoneCallback += () =>
        {
            if (m_PrefireEffect != null)
            {
                m_PrefireEffect.stop();
            }

            _SkeletonAnimation.state.SetAnimation(0, _IdleName, true);
        };
    }

    IEnumerator ShootCoroutine()
    {
        if (m_PrefireEffect != null)
        {
            m_PrefireEffect.play();
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            // Without a prefire effect the shot starts after a zero-length wait instead of 0.3
            // seconds.
            yield return new WaitForSeconds(0f);
        }

        _SkeletonAnimation.state.SetAnimation(0, _ShootName, true);
        m_ShootPattern.Shoot();
    }

    public override void Destroy()
    {
        if (m_PrefireEffect != null)
        {
            m_PrefireEffect.stop();
        }

        _SkeletonAnimation.state.SetAnimation(0, _IdleName, true);

        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
