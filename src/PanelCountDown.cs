/*
 * Whenever the panel is enabled or disabled, the countdown display is reset to its first step:
 * text1 is shown and the other texts are hidden.
 */
using UnityEngine;

public class PanelCountDown : MonoBehaviour {

	public GameObject text1;
	public GameObject text2;
	public GameObject text3;
	public GameObject textFinal;

	void OnEnable () {
		text1.SetActive(true);
		textFinal.SetActive(false);
		text3.SetActive(false);
		text2.SetActive(false);
	}

	void OnDisable(){
		text1.SetActive(true);
		textFinal.SetActive(false);
		text3.SetActive(false);
		text2.SetActive(false);
	}
}
