/*
 * Boss part whose shot is preceded by a prefire effect: the coroutine plays the effect, waits 0.3
 * seconds, then fires the pattern, and the shot-done handler stops the effect and returns to the
 * idle loop. Opening follows the same open-then-idle sequence as the other parts.
 */
using UnityEngine;
using System.Collections;

public class Boss10Weapon3 : MainPart
{
	public Spine.Unity.SkeletonAnimation _SkeletonAnimation;

	[Spine.Unity.SpineAnimation("", "", true)]
	public string _AnimOpen;
	[Spine.Unity.SpineAnimation("", "", true)]
	public string _AnimIdle;
	[Spine.Unity.SpineAnimation("", "", true)]
	public string _AnimShoot;
	[Spine.Unity.SpineAnimation("", "", true)]
	public string _AnimDie;

	public void Open() {
		_SkeletonAnimation.state.SetAnimation(0, _AnimOpen, false);
		_SkeletonAnimation.state.Complete += OpenDone;
	}

	void OpenDone (Spine.TrackEntry trackEntry)
	{
		_SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
		m_Collider.enabled = true;
		_OpenWeaponDone();

		_SkeletonAnimation.state.Complete -= OpenDone;
	}

	public override void Fire()
	{
		StartCoroutine(ShootCoroutine());

		_SkeletonAnimation.state.SetAnimation(0, _AnimShoot, true);

		m_ShootPattern.onShotDoneCallback += () => {
			m_PrefireEffect.stop();
			_SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
		};
	}

	IEnumerator ShootCoroutine() {
		m_PrefireEffect.play();

		yield return new WaitForSeconds(0.3f);
		m_ShootPattern.Shoot();
	}

	public override void Destroy() {
		// Stopped first so a prefire effect still playing is not left running on the dying part.
		m_PrefireEffect.stop();

		_SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);

		GameManager.Instance.GetCameraController().Shake(0.075f);
		
		base.Destroy ();
	}
}
