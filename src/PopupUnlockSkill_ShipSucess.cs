/*
 * Shows a description text and a sprite in a popup whose content scales in from zero on Show and
 * out on close, with base.OnClose running only after the 0.25 second shrink ends. The close button
 * plays a click sound and a press bounce before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class PopupUnlockSkill_ShipSucess : UICanvas
{
    public Text _txtDesUnlock;
    public Image _imgItemUnlock;
    public Button _btClose;
    void Awake()
    {
        Init(false);
    }

    void Start()
    {
        _btClose.onClick.AddListener(() =>
        {
            OnButtonHandler(_btClose, () =>
            {
                OnClose();
            });
        });
    }

    public void Show()
    {
        m_Content.localScale = Vector3.zero;
        m_Content.DOScale(1, 0.25f).SetEase(Ease.Linear);
        IsClosing = false;
    }

    public void SetView(string des, Sprite sprite)
    {
        _txtDesUnlock.text = des;
        _imgItemUnlock.sprite = sprite;
        _imgItemUnlock.SetNativeSize();
    }

    public override void OnClose()
    {
        m_Content.DOScale(Vector3.zero, .25f).SetEase(Ease.Linear).OnComplete(() =>
        {
            base.OnClose();
        } );
    }

    /// <summary>
    /// Runs _callback only after the button shrinks to 0.9 scale and returns to 1, taking 0.05
    /// seconds each way.
    /// </summary>
    public void OnButtonHandler(Button _bt, UnityAction _callback)
    {
        SoundManager.Instance.PlayButtonClick(_bt.transform.position);
        _bt.transform.DOScale(new Vector3(0.9f, 0.9f, 1), 0.05f).OnComplete(() =>
        {
            _bt.transform.DOScale(new Vector3(1f, 1f, 1), 0.05f).OnComplete(() =>
            {
                _callback();
            });
        });

    }
}
