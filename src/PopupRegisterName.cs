/*
 * Saves the PvP display name typed in the popup, using "Unnamed" when the field is empty. The name
 * is written to the profile and to playerData, and the "CreatePvPName" counter is incremented. The
 * scene's PhotonGUIManager then refreshes its info before the popup shrinks and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Firebase.Database;
using Firebase.Unity.Editor;
using MiniJSON;
using Newtonsoft.Json;

public class PopupRegisterName : UICanvas {

    public InputField pvpPlayerName;

    private void Awake()
    {
        Init();
    }

    public void SaveName()
    {
        string playername = string.Empty;

        if (string.IsNullOrEmpty(pvpPlayerName.text))
        {
            playername = "Unnamed";
        }
        else
        {
            playername = pvpPlayerName.text;
        }

        ProfileManager.Instance.GetMyProfile().SavePvpName(playername);
        ProfileManager.Instance.playerData.pvp_name = playername;
        // GetInt returns 0 for a missing key, so the first save stores 1.
        int lastTimeChange = PlayerPrefs.GetInt("CreatePvPName");
        PlayerPrefs.SetInt("CreatePvPName", ++lastTimeChange);

        // A PhotonGUIManager must exist in the loaded scene, because the result is used without a
        // null check.
        PhotonGUIManager game = FindObjectOfType<PhotonGUIManager>();
        game.LoadPvpInfo();
        OnClose();
    }

    public override void OnClose()
    {
        m_Content.DOScale(new Vector3(0, 0, 1), 0.25f).OnComplete(() =>
        {
            base.OnClose();
        });
    }
}
