/*
 * Fires bullets that each follow the same sampled path, with the path chosen in turn from the
 * paths array on each shot. Each shot copies the current path object, reads its tween's path as
 * points, and destroys the copy before any bullet spawns. Bullets then spawn one at a time,
 * m_FireRate apart, and all receive that point list. The bullet count is read once in Start, and
 * paths must hold at least one entry.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class SPMovePath : ShootPattern
{
	public Vector3 _BulletScale = new Vector3(1f, 1f, 1f);

	public DOTweenPath[] paths;

	private int _IndexPath;

	private int _BulletNum;

	private void Start()
	{
		// Cached once, so later changes to the bullet amount are not seen by this pattern.
		_BulletNum = GetBulletAmount();
	}

	public override void Shoot()
	{
		StartCoroutine(ShootCoroutine());
	}

	private IEnumerator ShootCoroutine()
	{
		OnStartShoot();
		Transform temp = UnityEngine.Object.Instantiate(paths[_IndexPath].transform, paths[_IndexPath].transform.position, Quaternion.identity);
		// PathGetDrawPoints(10) samples the path with 10 subdivisions per segment, giving the
		// point list every bullet in this shot shares.
		Vector3[] positions = temp.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
		UnityEngine.Object.Destroy(temp.gameObject);
		for (int i = 0; i < _BulletNum; i++)
		{
			Vector3 gunPos = GetGunPos();
			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			if (bullet == null)
			{
				// An empty pool ends the burst early, but OnShotDone still runs and the path index
				// still advances.
				break;
			}
			bullet.transform.position = gunPos;
			bullet.transform.localScale = _BulletScale;
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			int _indexPath = UnityEngine.Random.Range(0, paths.Length);
			bl.OnBulletMovePathSetup(positions);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
		// Round-robin over paths: with 3 paths, the index goes 0, 1, 2, 0 across shots.
		_IndexPath++;
		if (_IndexPath >= paths.Length)
		{
			_IndexPath = 0;
		}
	}
}
