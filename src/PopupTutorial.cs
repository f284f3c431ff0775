/*
 * Tutorial speech popup. Show grows the content in two tweens, then types the message one
 * character at a time while the NPC plays its talk animation. The blocker button calls OnClose,
 * which works in two steps: the first call reveals the whole text and schedules a close after two
 * seconds. The next call, from a tap or from that timer, closes the popup and raises the
 * IsCloseTut event.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class PopupTutorial : UICanvas
{
	public Button _btBlocker;
	public Text _txtView;
	public RectTransform _rectTransform;

	public SkeletonGraphic _animNPC;

	private string _Infomation;
	private int _IndexString;
	private string _strCurrent;

	private bool _enableClose;

	void Awake()
	{
		Init(false);
	}

	void Start() {
		_btBlocker.onClick.AddListener (() => {
			OnClose();
		});
	}

    /// <summary>
    /// 1 places the box high, 2 centers it and 3 places it low; any other value leaves it where it
    /// is.
    /// </summary>
    public void SetPos(int pos)
    {
        if (pos == 1)
        {
            _rectTransform.anchoredPosition = new Vector2(0f, 420f);
        }
        else if (pos == 2)
        {
            _rectTransform.anchoredPosition = new Vector2(0f, 0f);
        }
        else if (pos == 3)
        {
            _rectTransform.anchoredPosition = new Vector2(0f, -620f);
        }
    }

	public void Show (string infomation)
	{
		IsClosing = false;
		// Reset so the first tap only finishes the text.
		_enableClose = false;
		_Infomation = infomation;
		_IndexString = 0;
		m_Content.transform.localScale = Vector3.zero;
		m_Content.transform.DOScale (new Vector3 (0.9f, 0.9f, 1f), 0.3f).OnComplete (delegate {
			m_Content.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.1f).OnComplete (delegate {
				StartCoroutine (ShowText ());
			});
		});
	}

	IEnumerator ShowText ()
	{
		_animNPC.AnimationState.SetAnimation (1, "talk", true);
		int _strLeng = _Infomation.Length;
		_strCurrent = string.Empty;
		while (_IndexString < _strLeng) {
			// Each step shows one more character, so "Hi" appears as "H" and then "Hi".
			_strCurrent = _Infomation.Substring (0, _IndexString + 1);
			_txtView.text = _strCurrent;
			yield return Yielders.Get (0.01f);
			_IndexString++;
		}
		_animNPC.AnimationState.SetAnimation (1, "idle", true);
	}

	public override void OnClose ()
	{
		if (_enableClose) {
			// Cancels a pending timed close so a tap does not close the popup twice.
			CancelInvoke ("OnClose");
			_Infomation = null;
			_txtView.text = string.Empty;
			base.OnClose ();
			EventManager.TriggerEvent ("IsCloseTut");
		} else {
			StopCoroutine (ShowText ());
			// Moving the index to the end makes the reveal loop exit at its next check.
			_IndexString = _Infomation.Length;
			_animNPC.AnimationState.SetAnimation (1, "idle", true);
			_txtView.text = _Infomation;
			_enableClose = true;
			Invoke ("OnClose", 2f);
		}
	}
}
