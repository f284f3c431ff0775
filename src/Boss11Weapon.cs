/*
 * Animates and fires one boss weapon part. Open plays the open animation, and when it completes
 * the part switches to idle, enables its collider and raises _OpenWeaponDone. Fire plays the
 * prefire effect and waits _PreTimeShot before shooting, while the skeleton loops the shoot
 * animation until the pattern reports the shot done. Update keeps the HP bar attached and, when
 * enabled, turns the part toward the player.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class Boss11Weapon : MainPart {
    public float _PreTimeShot;
    public SkeletonAnimation _SkeletonAnimation;
    [SpineAnimation]
    public string _AnimOpen;
    [SpineAnimation]
    public string _AnimIdle;
    [SpineAnimation]
    public string _AnimShoot;
    [SpineAnimation]
    public string _AnimDie;

    public bool _IsRotateGun;

    public void Open() {
        _SkeletonAnimation.state.SetAnimation(0, _AnimOpen, false);
        _SkeletonAnimation.state.Complete += OpenDone;
    }

    private void OpenDone(Spine.TrackEntry trackEntry) {
        _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        m_Collider.enabled = true;
        _OpenWeaponDone();
        // Unsubscribing stops later animation completions, such as the shoot loop, from running
        // this open step again.
        _SkeletonAnimation.state.Complete -= OpenDone;
    }

    void Update() {
        // The HP bar follows the part even before it is ready and after it dies.
        if (m_HpBar != null) {
            m_HpBar.transform.position = transform.position + m_HpBarOffset;
        }

        if (!IsReady)
            return;

        if (IsDead())
            return;
      
        OnRunning();

        if (_IsRotateGun && m_Collider.enabled) {
            RotateGun();
        }
    }

    private void RotateGun() {
        Vector3 fakeDirection = AIController.Instance.GetPlayerPosition() - transform.position;
        fakeDirection.z = 0f;
        float angle = Utilss.AngleBetweenVectors(Vector3.down, fakeDirection.normalized);
        // A lerp factor of 1.9 times deltaTime turns the part about 3% of the remaining angle per
        // frame at 60 fps.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, -angle), 1.9f * Time.deltaTime);
    }

    public override void Fire() {
        StartCoroutine(ShootCoroutine());

        _SkeletonAnimation.state.SetAnimation(0, _AnimShoot, true);
        m_ShootPattern.onShotDoneCallback += () => {
            if (m_PrefireEffect != null)
                m_PrefireEffect.stop();
            // Once the pattern finishes shooting, the part stops the prefire effect and returns to
            // its idle loop.
            _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        };
    }

    private IEnumerator ShootCoroutine() {
        if (m_PrefireEffect != null)
            m_PrefireEffect.play();
        yield return new WaitForSeconds(_PreTimeShot);
        m_ShootPattern.Shoot();
    }

    public override void Destroy() {
        if (m_PrefireEffect != null)
            m_PrefireEffect.stop();
        _SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);
        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
