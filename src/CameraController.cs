/*
 * BackgroundController tints a background material by map index and scrolls its texture.
 * CameraController moves its transform along a direction on each unpaused frame and shakes on
 * request. A main camera registers with GameManager in Awake and refreshes the in-game panel
 * borders, so both managers must exist before it wakes. Movement halts when the game is paused,
 * lost or about to be lost.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour {
	public Color[] m_BlendColors;

	public Color[] m_BlendCloudColors;

	public MeshRenderer m_BackgroundPlane;

	public void InitColor(int mapColorIndex)
	{
		// An index past the array leaves the current colour, while GetColorIndex and GetCloudColor
		// return white instead.
		if (mapColorIndex < m_BlendColors.Length)
		{
			m_BackgroundPlane.material.SetColor("_EmisColor",m_BlendColors[mapColorIndex]);
		}
	}

	public Color GetColorIndex(int mapColorIndex)
	{
		if (mapColorIndex < m_BlendColors.Length)
		{
			return m_BlendColors[mapColorIndex];
		}

		return Color.white;
	}

	public Color GetCloudColor(int mapColorIndex)
	{
		if (m_BlendCloudColors != null && mapColorIndex < m_BlendCloudColors.Length)
		{
			return m_BlendCloudColors[mapColorIndex];
		}

		return Color.white;
	}

	public void OnBackgroundMoving(float speed)
	{
		Vector2 pos = m_BackgroundPlane.material.mainTextureOffset;
		// This subtracts, so the texture scrolls downward, opposite to BackgroundPlane.
		pos.y = pos.y - (Time.deltaTime * speed);
		m_BackgroundPlane.material.mainTextureOffset = pos;
	}
	
}

public class CameraController : MonoBehaviour {
	public bool IsMainCamera;

	private bool IsMoving = true;

	public Vector3 m_Direction = Vector3.up;


	public Transform m_TopBorder;
	
	public Transform m_LeftBorder;
	
	public Transform m_RightBorder;
	
	public Transform m_BottomBorder;

	public Shaker m_Shaker;

	public Shaker.Parameters m_ShakerParameters;

	public MeshRenderer m_Background;

	public float m_Speed;

	void Awake()
	{
		if (IsMainCamera)
		{
			GameManager.Instance.SetCameraController(this);
			GUIManager.Instance.GetPanelIngame().UpdateBorder();
		}

		if (m_Background != null)
		{
			m_Background.sortingLayerName = "Background";
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (GameManager.Instance.IsPauseGame())
		{
			return;
		}
		if (IsMoving)
		{
			OnMovingToward();
		}
	}


	public void Go()
	{
		IsMoving = true;
	}

	public void Stop()
	{
		IsMoving = false;
	}

	private void OnMovingToward()
	{
		transform.position = transform.position+ GetMovement();

	}

	public Vector3 GetMovement()
	{
		if ( GameManager.Instance.IsPauseGame())
		{
			return Vector3.zero;
		}
		if (GameManager.Instance.IsLoss)
		{
			return Vector3.zero;
		}
		
		if (GameManager.Instance.IsPreLoseGame())
		{
			return Vector3.zero;
		}

		// Unit direction times speed per second, e.g. speed 2 at 0.02 s per frame moves 0.04
		// units.
		return m_Direction.normalized * m_Speed * Time.deltaTime;
	}

	public void Shake(float force = 0.05f)
	{
		// The force stays stored in m_ShakerParameters for later shakes.
		m_ShakerParameters.force = force;
		m_Shaker.shake(m_ShakerParameters);
	}
}
