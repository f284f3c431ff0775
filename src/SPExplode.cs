/*
 * Fires a timed stream of exploding bullets. Each step spawns a pooled "BulletExplode" at the gun,
 * aims it at the _TargetDirect transform with a small random sideways tilt, and passes on its
 * colour, speeds, damage rate and explosion settings. The bullet count is read only once, in
 * Start, so later changes to the bullet amount do not reach this pattern.
 */
using UnityEngine;
using System.Collections;

public class SPExplode : ShootPattern
{
	public float _minSpeed;				// bullet speed
	public float _accelSpeed;
	public Transform _TargetDirect;			// create direction of bullet
	
	private int _bulletNum;

	public BulletExplodeType _ExplodeType = BulletExplodeType.CircleExplode;
	
	public int _ExplodeAmountClone = 4;
	
	public float _damageRate = 0.5f;

	public float _speed = 6f;

	public float _maxSpeed = 6f;

	public Vector3 _BulletScale = new Vector3(1, 1, 1);

	public Color _BulletColor = Color.white;
	void Start ()
	{
		_bulletNum = GetBulletAmount ();
	}
	
	public override void Shoot ()
	{
		StartCoroutine (OnStraightShoot ());
	}
	
	private IEnumerator OnStraightShoot ()
	{
		OnStartShoot ();
		for (var i = 0; i < _bulletNum; ++i) {
			var pos = GetGunPos ();
			// spawn
			GameObject bullet = SpriteManager.Instance.SpawnPool ("BulletExplode");
			bullet.transform.position = pos;
			bullet.transform.localScale = _BulletScale;
			// config
			var bl = bullet.GetComponent<Bullet> ();
			bl.RegisterInScene ();
			ConfigBullet (bl);
			bl.SetFollowMoveRotate (0.2f, 0.8f);
			// The random x offset of ±0.3 gives each bullet a slightly different heading, even
			// though every bullet aims at the same target.
			bl.OnMoveRotate (_TargetDirect.position - pos, new Vector3(Random.Range(-0.3f, 0.3f),0f,0f));
			bl.FollowCamera (m_BulletInfo.isFollowingCamera);
			
			BulletExplode ble = bl.GetComponent<BulletExplode>();
			ble.SetColor(_BulletColor);
			ble.SetNewConfig (_damageRate, _speed,_minSpeed, _maxSpeed, _accelSpeed);
			ble.SetupBulletExplode (_ExplodeAmountClone, _ExplodeType,
				"Bullet_5",
				"bullet_14",
				Random.Range (0.4f, 0.8f),
				true);
			OnBulletAppear ();
			// Bullets are spaced m_FireRate seconds apart, so a volley of N bullets takes about N
			// fire-rate waits before OnShotDone.
			yield return Yielders.Get (m_FireRate);
		}
		OnShotDone ();
	}
}
