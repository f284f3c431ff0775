/*
 * Shows the card collection popup. On its first enable it creates six card rows and keeps their
 * CardElement components. UpdateCardInfo then sorts the game's card list by VIP level and fills
 * each row with its name, description, three levels of stats and prices, and the player's total
 * bonus. It runs on each enable and on the "UpdateCardInfo" event, and does nothing until the rows
 * exist. Closing calls the optional close callback, then removes the main popups.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupCard : UICanvas
{
    public event CloseEvent _CloseCallback;

    public Transform _ContentParent;
    public Transform _PrefabElement;
    public CardIconSetting[] _CardIconSetting;
    public Sprite[] SpriteVip;

    List<CardElement> _cardElementList;

    public Button _BtClose;
    #region IMPLEMENT UICANVAS

    bool IsInit = false;

    void Awake()
    {
        Init();
        // Registered in Awake, before the rows exist; the IsInit check in UpdateCardInfo ignores
        // events that arrive before the first enable.
        EventManager.StartListening ("UpdateCardInfo", UpdateCardInfo);
    }

    void Start()
    {
        if (GameManager.Instance.GetScenename ().Contains ("MainMenu")) {
            GUIManager.Instance.AddClickEvent (_BtClose, OnBack);
        } else {
            // Outside the MainMenu scene, closing also refreshes the in-game main UI.
            GUIManager.Instance.AddClickEvent (_BtClose, delegate {
				OnBack();
				GUIManager.Instance.UpdateUIMainFunctionIngame();
			});
		}
    }

    public override void OnBack()
    {
        if (_CloseCallback != null)
        {
            _CloseCallback.Invoke();
        }

        OnClose();
    }

    void OnEnable()
    {
        if (!IsInit)
        {
            IsInit = true;
            _cardElementList = new List<CardElement>();
            // Six rows are created once. Row i is matched to sorted card i, so this count caps how
            // many cards can be shown.
            for(int i=0; i<6; i++) {
                Transform ele = Instantiate<Transform>(_PrefabElement);
                ele.SetParent(_ContentParent);
                ele.localScale = new Vector3(1, 1, 1);
                ele.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            }

            // The list is rebuilt from every child of the content parent, so any child already
            // present under it is included as well.
            for(int i=0; i<_ContentParent.childCount; ++i){
                CardElement ce = _ContentParent.GetChild(i).GetComponent<CardElement>();
                _cardElementList.Add(ce);
            }
        }
        EventManager.TriggerEvent("HideCrossAds");
        UpdateCardInfo();
        if(!GameManager.Instance.GetScenename().Contains("MainMenu")){
            GUIManager.Instance.ShowPanelMainButtons (true);
        }
    }

    public void UpdateCardInfo(){
        if(!IsInit){
            return;
        }
        List<CardInfo> cardInfoList = GameManager.Instance.GetGameData().GetCardInfoList();
        // Sorts by VIP level, lowest first. List.Sort is not stable, so cards with the same VIP
        // level can change order from one refresh to the next.
        cardInfoList.Sort(cardComparer);
        for (int i = 0; i < cardInfoList.Count; i++) {
            CardElement ce = _cardElementList[i];
            // Each processed row is moved to the top, so the rows end up in reverse order: the
            // highest-VIP card appears first.
            ce.transform.SetAsFirstSibling();
            CardInfo ci = cardInfoList[i];

            ce.SetupName(ci.GetName());
            Sprite[] sprs = GetCardSpritesByID(ci.id);
            string des = string.Empty;
            // Fills the three levels, with lv running from 1 to 3; sprs[j] is the icon for level
            // lv, and each card's sprite array needs three entries.
            for (int j = 0; j < 3; ++j) {
                int lv = j + 1;

                int id = ci.GetID();
                string attScript = string.Empty;
                // Card id 1 shows its value multiplied by 10, so a level value of 0.5 shows as 5
                // followed by the attribute string.
                if(ci.id == 1){
                    float value = ci.GetValueByLevel(lv) * 10;
                    attScript = value + ci.GetAttributeString();
                }else{
                    attScript = ci.GetValueByLevel(lv) + ci.GetAttributeString();
                }
                des = ci.GetDescription();
                int star = ci.GetRequireStar(lv);
                int price = ci.GetPrice(lv);
                int diamondprice = ci.GetDiamondPrice(lv);
                int vip = ci.GetVip();
                // SpriteVip is indexed by vip - 1, so VIP 1 uses the first sprite.
                ce.SetupCard (id, lv, sprs [j], SpriteVip[vip-1], attScript, star, vip, price, diamondprice);
            }

            ce.SetupDescription(des);

            // The total uses the same ×10 scaling for card id 1 as the per-level values.
            float totalAtt = ProfileManager.Instance.GetMyProfile().GetTotalValueByCardID(ci.id);
            string _attScript = string.Empty;
            if(ci.id == 1){
                float value = totalAtt * 10;
                _attScript = value + ci.GetAttributeString();
            }else{
                _attScript = totalAtt + ci.GetAttributeString();
            }
            ce.SetLabelTotal(_attScript);
        }
    }

    /// <summary>
    /// Orders cards by VIP level, lowest first; equal levels compare as 0.
    /// </summary>
    int cardComparer(CardInfo x, CardInfo y){
        if(x.GetVip() > y.GetVip()){
            return 1;
        } else if(x.GetVip() < y.GetVip()){
            return -1;
        }

        return 0;
    }
    #endregion

    [System.Serializable]
    public class CardIconSetting {
        public int id;
        public Sprite[] SpriteCard;
    }

    /// <summary>
    /// Returns the sprites of the first setting whose id matches, or null when no setting matches.
    /// </summary>
    Sprite[] GetCardSpritesByID(int cid){
        foreach(CardIconSetting si in _CardIconSetting){
            if(si.id == cid){
                return si.SpriteCard;
            }
        }
        return null;
    }

    public override void OnClose ()
    {
        base.OnClose ();
        GUIManager.Instance.RemoveMainPopups ();
    }
}
