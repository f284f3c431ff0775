/*
 * Same open, shoot and die flow as the other Spine boss parts: the collider is only switched on in
 * OpenDone, the boss is told through _OpenWeaponDone, and Destroy plays the die clip with a small
 * camera shake before the base cleanup.
 */
using UnityEngine;
using System.Collections;

public class Boss10Weapon2 : MainPart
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

		// Each shot-done report returns the part to the idle loop, so the shoot loop plays only
		// while the pattern is firing.
		m_ShootPattern.onShotDoneCallback += () => {
			_SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
		};
	}

	IEnumerator ShootCoroutine() {
		yield return new WaitForSeconds(0f);
		m_ShootPattern.Shoot();
	}

	public override void Destroy() {
		_SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);

		GameManager.Instance.GetCameraController().Shake(0.075f);
		
		base.Destroy ();
	}
}
