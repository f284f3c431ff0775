/*
 * Boss part that can turn to face the player and runs its own per-frame update. _IsOpen is cleared
 * in Open and set in OpenDone, so aiming only starts after the open clip; Update also keeps the HP
 * bar at the part's position plus offset and calls OnRunning only while ready and alive. Fire
 * shoots at once, with no prefire delay.
 */
using UnityEngine;

public class Boss10Weapon4 : MainPart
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

	public bool _IsOpen;
	public bool _IsRotateGun;
	public bool _IsGunLeft;

	public void Open() {
		_IsOpen = false;

		_SkeletonAnimation.state.SetAnimation(0, _AnimOpen, false);
		_SkeletonAnimation.state.Complete += OpenDone;
	}

	void OpenDone (Spine.TrackEntry trackEntry)
	{
		_IsOpen = true;

		_SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);

		m_Collider.enabled = true;
		_OpenWeaponDone();

		_SkeletonAnimation.state.Complete -= OpenDone;
	}

	void Update ()
	{
		if(_IsOpen && _IsRotateGun) {
			RotateGun();
		}

		if(m_HpBar != null)
			m_HpBar.transform.position = this.transform.position + this.m_HpBarOffset;

		if (!IsReady || IsDead())
			return; 

		OnRunning();
	}

	void RotateGun()
	{
		Vector3 lookAt = AIController.Instance.GetPlayerPosition() - transform.position;
		lookAt.z = 0;

		// The angle from straight down to the player direction is negated, then turned 90 degrees
		// one way for the left gun and the other way otherwise.
		float angle = Utilss.AngleBetweenVectors (Vector3.down, lookAt.normalized);

		if(_IsGunLeft) {
			transform.localEulerAngles = new Vector3(0f, 0f, -angle + 90);
		} else {
			transform.localEulerAngles = new Vector3(0f, 0f, -angle - 90);
		}
	}

	public override void Fire()
	{
		m_ShootPattern.Shoot();

		_SkeletonAnimation.state.SetAnimation(0, _AnimShoot, true);

		m_ShootPattern.onShotDoneCallback += () => {
			_SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
		};
	}

	public override void Destroy() {
		_SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);

		GameManager.Instance.GetCameraController().Shake(0.075f);
		
		base.Destroy ();
	}
}
