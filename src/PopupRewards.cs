/*
 * Reward popup that scales its content in, then closes itself after two seconds or when the close
 * button is pressed. SetupRewardGold and SetupRewardGem fill the title and the amount text and
 * pick which icon shows.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupRewards : UICanvas
{
    public Button   _btClose;
    public Text     _txtTitle;
    public Text     _txtInfo;
    public GameObject       _ImageGold;
    public GameObject       _ImageGem;

    bool _IsEnableClose;

    void Awake()
    {
        Init();
    }

    void Start()
    {
        _btClose.onClick.AddListener(() => OnClose());

    }

    void OnEnable()
    {
        // Closing stays blocked until the 0.3 s open tween ends; only then is the 2 s auto-close
        // scheduled.
        _IsEnableClose = false;

        m_Content.transform.localScale = Vector3.zero;
        m_Content.transform.DOScale(new Vector3(.9f, .9f, 1f), 0.3f).OnComplete(()=> {
            _IsEnableClose = true;
            Invoke("OnClose", 2f);
        });
    }

    public void SetupRewardGold(int gold)
    {
        _txtTitle.text = GameManager.Instance.GetGameTextByID(141);
        _txtInfo.text = GameManager.Instance.GetGameTextByID(142) + " " + gold;
        _ImageGold.SetActive(true);
        _ImageGem.SetActive(false);
    }

    public void SetupRewardGem(int gem)
    {
        _txtTitle.text = GameManager.Instance.GetGameTextByID(141);
        _txtInfo.text = GameManager.Instance.GetGameTextByID(142) + " " + gem;
        _ImageGold.SetActive(false);
        _ImageGem.SetActive(true);
    }

    public override void OnClose()
    {
        if (!_IsEnableClose)
            return;

        // Cancelling the pending auto-close keeps a manual close from running the close animation
        // a second time.
        CancelInvoke("OnClose");
        m_Content.DOScale(Vector3.zero, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            base.OnClose();
        });
    }
}
