/*
 * Mini boss weapon that shows a pre-fire effect for 0.3 s, then plays the shoot animation and
 * fires its pattern. When the pattern reports done, it returns to idle.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BossMini6Weapon : MainPart
{
    public SkeletonAnimation _SkeletonAnimation;
    public string _IdleName;
    public string _ShootName;

    public override void Fire()
    {
        // The base Fire is not called; the coroutine starts the pattern itself after the warning
        // effect.
        StartCoroutine(ShootCoroutine());
        // The idle handler is added on every Fire.
        m_ShootPattern.onShotDoneCallback += () =>
        {
            _SkeletonAnimation.state.SetAnimation(0, _IdleName, true);
        };
    }

    private IEnumerator ShootCoroutine()
    {
        m_PrefireEffect.play();
        yield return new WaitForSeconds(0.3f);
        m_PrefireEffect.stop();
        _SkeletonAnimation.state.SetAnimation(0, _ShootName, true);
        m_ShootPattern.Shoot();
    }

    public override void Destroy()
    {
        // Stops the warning effect in case the part dies during the 0.3 s wait.
        m_PrefireEffect.stop();
        _SkeletonAnimation.state.SetAnimation(0, _IdleName, true);
        GameManager.Instance.GetCameraController().Shake(0.075F);
        base.Destroy();
    }
}
