/*
 * Lets enemy code reach the player's fighter, read its position and get a predicted aim point from
 * an enemy Character's offset and the player's direction and speed. Awake stores the single
 * instance and sets IsOn true.
 */
using UnityEngine;

public class AIController : MonoBehaviour {

	private static AIController m_Instance;
	public static AIController Instance{ get{ return m_Instance; } }

	public bool IsOn{ get; set; }

	void Awake()
	{
		m_Instance = this;
		IsOn = true;
	}
	
	public GameObject FindingPlayer()
	{
		return GameManager.Instance.GetPlayer().m_Fighter.gameObject;
	}

	public Vector3 GetPlayerPosition()
	{
		return GameManager.Instance.GetPlayer().m_Fighter.transform.position;
	}

	public Vector3 PredictPlayerPosition(Character go)
	{
		Fighter _player = GameManager.Instance.m_Player.m_Fighter;
		if(_player != null)
		{
			if(_player.IsDead())
			{
				// A dead player gives Vector3.zero, the same result as a missing one.
				return Vector3.zero;
			}
			// Measured from the player's transform.
			Vector3 distance = go.transform.position - _player.transform.position;
			// Below -0.95 the enemy sits behind the player's heading.
			float isFace = Vector3.Dot(distance, _player.GetDirection());
			if(isFace < -0.95f)
			{
				Vector3 enemyPlayerPos = _player.transform.position;
				return _player.moveToTarget(enemyPlayerPos);
			}
			else
			{
				Vector3 playerVelocity = _player.GetDirection() * _player.GetSpeed();
				// Get time to predict positon
				float timeRequire = distance.magnitude/ (go.GetSpeed() + playerVelocity.magnitude);
				// calculate enemy bullet velocity
				Vector3 velocity = playerVelocity.normalized * timeRequire ;

				// calculate predicted position
				velocity.z = go.transform.position.z;
				Vector3 predict = go.transform.position + velocity;

				return predict;
			}
		
		}
			return Vector3.zero;
	}
}
