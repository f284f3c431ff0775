/*
 * Lists the player's Facebook friends as toggle rows so that chosen ones can be invited. Enabling
 * the popup requests friends through GameManager when logged in; otherwise it shows a login
 * prompt, and LoginFacebook retries after a successful login. Each success callback adds one row
 * per friend, in order, so chooseInviteFriend[i] and friends[i] refer to the same person.
 * InviteFriend relies on that index match. Disabling the popup destroys the rows and resets it to
 * the loading state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Facebook.Unity;

public class PopupInviteFriends : UICanvas
{
    private List<FbUserInfo> friends;

    public List<Toggle> chooseInviteFriend;
    public GameObject ItemFriend, ListFriendInvite, Indicator, WarningLoggin;
    public Toggle selectAll;
    public GameObject FacebookButton;

    void Awake()
    {
        Init();
    }

    void OnEnable()
    {
        GetFriends();
    }

    void GetFriends()
    {
        if (FB.IsLoggedIn)
        {
            // Success and failure both hide the indicator and show the list.
            GameManager.Instance.GetFriends(20, false, OnGetFriendSuccess, OnGetFriendFail);
        }
        else
        {
            WarningLoggin.SetActive(true);
            Indicator.SetActive(false);
        }
    }

    public void LoginFacebook()
    {
        ProfileManager.Instance.LoginFacebook(delegate ()
        {
            Indicator.SetActive(true);
            FacebookButton.SetActive(false);
            GetFriends();
        });
    }

    void OnDisable()
    {
        WarningLoggin.SetActive(false);
        RefreshList(false);
    }

    public void RefreshList(bool isRefresh)
    {
        selectAll.isOn = false;
        chooseInviteFriend.Clear();
        int childCount = ListFriendInvite.transform.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            Destroy(ListFriendInvite.transform.GetChild(i).gameObject);
        }

        ListFriendInvite.SetActive(false);
        Indicator.SetActive(true);
        if (isRefresh == true)
        {
            GetFriends();
        }
    }

    void OnGetFriendSuccess(List<FbUserInfo> listFriends)
    {
        chooseInviteFriend.Clear();
        friends = new List<FbUserInfo>();
        // friends is the received list itself, and its order matches the rows built below.
        friends = listFriends;

        Debug.Log("listFriends.Count " + listFriends.Count);
        if (listFriends.Count > 0)
        {
            for (int i = 0; i < listFriends.Count; i++)
            {
                var newItem = Instantiate(ItemFriend);
                // Setting parent this way keeps world transforms, so scale is reset to 1
                // afterwards.
                newItem.transform.parent = ListFriendInvite.transform;
                newItem.transform.localScale = new Vector3(1, 1, 1);
                FacebookPlayerItem itemScript = newItem.GetComponent<FacebookPlayerItem>();
                itemScript.SetPlayerInfo(listFriends[i].Id, listFriends[i].Name);
                GameManager.Instance.GetProfilePicture(listFriends[i].ProfileImageURL, itemScript.Avatar);
                chooseInviteFriend.Add(itemScript.toogle);
            }
        }
        ListFriendInvite.SetActive(true);
        Indicator.SetActive(false);
    }

    void OnGetFriendFail(string msg)
    {
        Debug.Log("Get friend failed");
        ListFriendInvite.SetActive(true);
        Indicator.SetActive(false);
    }


    public void InviteFriend()
    {
        List<string> friendToInvite = new List<string>();

        for (int i = 0; i < chooseInviteFriend.Count; i++)
        {
            if (chooseInviteFriend[i].isOn == true)
            {
                // The toggle's index selects the friend, which holds only while both lists come
                // from the same success callback.
                friendToInvite.Add(friends[i].Id);
            }
        }

        if (friendToInvite.Count == 0 || friendToInvite == null) return;

        GameManager.Instance.InviteFriends(friendToInvite);
    }

    public void OnSelectEvenChange()
    {
        for (int i = 0; i < chooseInviteFriend.Count; i++)
        {
            // Copies the select-all state onto every row, so switching it off also clears any
            // manual ticks.
            chooseInviteFriend[i].isOn = selectAll.isOn;
        }
    }
}
