/*
 * Fires a mini boss weapon without calling base.Fire. The prefire effect plays for 0.3 seconds,
 * then the shoot clip loops and the pattern shoots. When the shot is done, the effect stops and
 * idle returns. Destroy stops the effect, sets the idle clip and shakes the camera before the base
 * teardown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

public class BossMini8Weapon : MainPart
{
    public SkeletonAnimation _SkeletonAnimation;

    public string _IdleName;
    public string _ShootName;

    public override void Fire()
    {
        StartCoroutine(ShootCoroutine());
        m_ShootPattern.onShotDoneCallback += () =>
         {
             m_PrefireEffect.stop();
             _SkeletonAnimation.state.SetAnimation(0, _IdleName, true);
         };
    }

    IEnumerator ShootCoroutine()
    {
        m_PrefireEffect.play();

        yield return new WaitForSeconds(0.3f);

        _SkeletonAnimation.state.SetAnimation(0, _ShootName, true);

        m_ShootPattern.Shoot();
    }
    public override void Destroy()
    {
        m_PrefireEffect.stop();
        _SkeletonAnimation.state.SetAnimation(0, _IdleName, true);
        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
