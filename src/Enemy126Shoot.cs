/*
 * Fires a timed burst from one gun position along the vector from this object to that gun, giving
 * each bullet its own X offset. OnShoot builds evenly spaced offsets starting at -0.7.
 * GetRangeMove then draws and removes them at random, so no offset repeats within a burst.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class Enemy126Shoot : ShootPattern {

	private List<float> _offsets = new List<float>();
	private int _bulletNum;

	public override void Shoot ()
	{
		StartCoroutine(OnShoot());
	}

	IEnumerator OnShoot()
	{
		_bulletNum = GetBulletAmount();
		OnStartShoot();

		float max = 0.7f;
		float min = -0.7f;
		// The step divides the span of 1.4 evenly: 4 bullets give a step of 0.35 and offsets -0.7,
		// -0.35, 0 and 0.35.
		float step = (max - min) / _bulletNum;
		_offsets.Clear();
		while(_offsets.Count < _bulletNum)
		{
			float offset = (min + _offsets.Count * step);
			_offsets.Add(offset);
		}

		Vector3 pos = GetGunPos();
		Vector3 dir = pos - transform.position;

		for (int i = 0; i < _bulletNum; i++)
		{
			GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			go.transform.position = pos;
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			bl.OnMoveRotate(dir, GetRangeMove());
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}

	Vector3 GetRangeMove()
	{
		var index = Random.Range(0, _offsets.Count);
		var offset = _offsets[index];
		_offsets.Remove(offset);
		return new Vector3(offset, 0, 0);
	}
}
