/*
 * UI row for one Facebook player. It shows the display name, keeps the player id, and lets a click
 * anywhere on the row flip its toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookPlayerItem : MonoBehaviour
{

    public string fbid;
    public Image Avatar;
    public Text DisplayName;
    public Toggle toogle;
    public Button ButtonWrap;

    public void SetPlayerInfo(string id, string displayName)
    {
        fbid = id;
        DisplayName.text = displayName;
    }

    private void Start()
    {
        ButtonWrap.onClick.AddListener(OnButtonWrapClicked);
    }

    private void OnButtonWrapClicked()
    {
        // Setting isOn raises the toggle's onValueChanged event, just as a direct click on the
        // toggle would.
        if (toogle.isOn)
        {
            toogle.isOn = false;
        }
        else
        {
            toogle.isOn = true;
        }
    }
}
