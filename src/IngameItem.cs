/*
 * Base class for pickups that run their own movement each Update: they hover towards a spot, or
 * home in on a target once absorbed. Reaching a hover spot slows the item and calls m_OnHoverDone,
 * which StartCharge sets to pick the next spot. moveToTarget returns a step that never passes the
 * target, so the equality check for arrival can succeed. Destroy removes the item from the scene
 * and from ItemManager, returns it to the pool and then resets it for reuse.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class IngameItem : IngameObject {
	public int m_Amount = 1;
	protected ItemType m_ItemType;

	protected float m_Speed = 1f;
	protected float m_MaxSpeed = 1f;
	protected float m_Acceleration = 10f;
	protected float m_HoverOffset = 2f;
	private Vector3 m_HoveringPosition;
	private Vector3 m_Direction;
	public SpriteRenderer m_SpriteRenderer;
	public UnityAction m_OnHoverDone;
	public Collider2D m_Collider;
	protected Vector3 m_ChargeDirection;
	protected bool IsClaimed;

	protected Transform m_AbsorbTarget;
	protected bool IsAbsorbing;

	public ItemType GetItemType() {
		return m_ItemType;
	}

	public int GetAmount() {
		return m_Amount;
	}

	private void Awake() {
		m_Collider = GetComponent<Collider2D>();
	}

	public override void Init() {
		base.Init();
		m_IngameType = IngameType.ITEM;
		IsClaimed = false;
		m_Acceleration = 10f;
		m_HoverOffset = 2f;

		IsAbsorbing = false;
		m_AbsorbTarget = null;
	}

	/// <summary>
	/// Unlike Init, Reset takes the speed and top speed from the current magnet power.
	/// </summary>
	public override void Reset() {
		base.Reset();
		IsClaimed = false;
		m_Speed = GameManager.Instance.GetMagnetPowerSpeed();
		m_MaxSpeed = GameManager.Instance.GetMagnetPowerSpeed();
		m_Acceleration = 10f;
		m_HoverOffset = 2f;

		IsAbsorbing = false;
		m_AbsorbTarget = null;
	}

	private void Update() {
		OnRunning();
	}

	protected virtual void UpdateImage() {

	}

	/// <summary>
	/// With a charge direction, the spot lies m_HoverOffset units along it. Without one, it is
	/// random within ±m_HoverOffset on X and Y, with z = 0; OnHovering then replaces z with the
	/// item's own z.
	/// </summary>
	public Vector3 FindNewHoveringPosition() {
		if (m_ChargeDirection != Vector3.zero) {
			m_HoveringPosition = transform.position + m_ChargeDirection.normalized * m_HoverOffset;
		} else {
			m_HoveringPosition = new Vector3(
				transform.position.x + Random.Range(-m_HoverOffset, m_HoverOffset),
				transform.position.y + Random.Range(-m_HoverOffset, m_HoverOffset)
			);
		}
		return m_HoveringPosition;
	}

	/// <summary>
	/// The collider stays off until the end of the frame, so no trigger can fire in the frame the
	/// item is enabled.
	/// </summary>
	private void OnEnable() {
		m_Collider.enabled = false;
		StartCoroutine(OnActive());
	}

	IEnumerator OnActive() {
		yield return Yielders.EndOfFrame;
		m_Collider.enabled = true;
	}

	public virtual void OnRunning() {
		if (GameManager.Instance.IsPauseGame()) {
			return;
		}
		// While pre-booster 2 is in use, every item except fighter parts is pulled towards the
		// player, and this is set again every frame.
		if (GameManager.Instance.IsUsingPreBooster(2) && (m_ItemType != ItemType.FIGHER_PART)) {
			Absorb(AIController.Instance.FindingPlayer().transform);
		}

		if (IsAbsorbing) {
			OnAbsorbing();
		} else {
			OnHovering();
		}		
	}

	#region States
	public virtual void StartCharge(Vector3 chargeDirection) {
		m_ChargeDirection = chargeDirection;
		FindNewHoveringPosition();
		m_OnHoverDone = () => {
			FindNewHoveringPosition();
		};
	}

	protected virtual void OnHovering() {
		m_HoveringPosition.z = transform.position.z;
		transform.position += moveToTarget(m_HoveringPosition);
		// On arrival the hover offset drops to 0 and acceleration stops. From then on a new spot
		// equals the current position, so the item stays put, apart from subclass drift, and
		// m_OnHoverDone runs every frame.
		if (m_HoveringPosition == transform.position) {
			m_Speed = Random.Range(0.4f, 0.8f);
			m_MaxSpeed = 0.8f;
			m_Acceleration = 0;
			m_HoverOffset = 0f;
			if (m_OnHoverDone != null) {
				m_OnHoverDone();
			}
		}

		var angle = transform.localEulerAngles;
		angle.z = Mathf.Sin(Time.time) * 0;
		transform.localEulerAngles = angle;
	}

	protected void OnAbsorbing() {
		if (m_AbsorbTarget != null) {
			transform.position += moveToTarget(m_AbsorbTarget.transform.position);
		}
	}
	#endregion

	/// <summary>
	/// A null target clears the target but leaves IsAbsorbing and the speeds unchanged.
	/// </summary>
	public void Absorb(Transform target) {
		m_AbsorbTarget = target;
		if (m_AbsorbTarget != null) {
			IsAbsorbing = true;
			m_Speed = GameManager.Instance.GetMagnetPowerSpeed();
			m_MaxSpeed = GameManager.Instance.GetMagnetPowerSpeed();
			m_Acceleration = 0f;
		}
	}

	/// <summary>
	/// Absorbing stops, and the item goes back to hovering at a random nearby spot.
	/// </summary>
	public void UnAbsorb() {
		m_AbsorbTarget = null;
		IsAbsorbing = false;
		StartCharge(Vector3.zero);
	}

	/// <summary>
	/// Speed grows by acceleration times dt and is clamped to [0, m_MaxSpeed], and the step is cut
	/// to the remaining distance. For example, speed 0.5, acceleration 10 and dt 0.02 give 0.7,
	/// then 0.014 units when the target is farther away.
	/// </summary>
	protected Vector3 moveToTarget(Vector3 target) {
		var dt = Time.deltaTime;
		var currentPosition = transform.position;
		var distanceTargetVec = target - transform.position;
		m_Direction = distanceTargetVec.normalized;
		m_Speed = m_Speed + m_Acceleration * dt;
		m_Speed = Mathf.Clamp(m_Speed, 0, m_MaxSpeed);
		var traveledDistance = m_Speed * dt;
		if (traveledDistance > distanceTargetVec.magnitude) {
			traveledDistance = distanceTargetVec.magnitude;
		}

		Vector3 translation = distanceTargetVec.normalized * traveledDistance;
		return translation;
	}

	/// <summary>
	/// Uses a fixed speed with no acceleration and leaves m_Speed untouched.
	/// </summary>
	protected Vector3 moveToTarget(Vector3 target, float speed) {
		var currentPosition = transform.position;
		var distanceTargetVec = target - transform.position;
		m_Direction = distanceTargetVec.normalized;
		var traveledDistance = speed * Time.deltaTime;
		if (traveledDistance > distanceTargetVec.magnitude) {
			traveledDistance = distanceTargetVec.magnitude;
		}

		Vector3 translation = distanceTargetVec.normalized * traveledDistance;
		return translation;
	}

	#region I/O
	public virtual void Destroy() {
		UnregisterInScene();
		ItemManager.Instance.RemoveActiveItem(this);
		SpriteManager.Instance.DespawnPool(gameObject);
		Reset();
	}

	void OnTriggerEnter2D(Collider2D collision) {
		if (collision.gameObject.CompareTag("BorderWall")) {
			Destroy();
		}
	}
	#endregion

	public void Execute() {

	}
}
