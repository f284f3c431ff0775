/*
 * Drives a Spine-animated boss part through open, idle, shoot and die clips on track 0. OpenDone
 * swaps the finished open clip for the idle loop, enables the collider and raises _OpenWeaponDone
 * so the boss can start its countdown; Fire plays the shoot loop until the pattern reports the
 * shot done.
 */
using UnityEngine;
using System.Collections;

public class Boss10Weapon1 : MainPart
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
		// Complete fires for any entry that finishes on this state, so the handler unsubscribes
		// itself after its first call.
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
			_SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
		};
	}

	/// <summary>
	/// WaitForSeconds(0) still yields, so Shoot runs on a later frame, after Fire has set the shoot
	/// clip.
	/// </summary>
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
