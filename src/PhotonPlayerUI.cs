using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds references to one player's row in the match lobby; it has no logic of its own.
/// </summary>
public class PhotonPlayerUI : MonoBehaviour
{
	public bool connected = false;
	public Image rankIcon;
	public Image Flag;
	public Text photonUserName;
	public Text winRate;
	public GameObject[] stars;

	// Use this for initialization
    void Start()
	{

	}


	// Update is called once per frame
	void Update ()
	{

    }
}
