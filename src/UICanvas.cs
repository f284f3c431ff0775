using System.Collections;
using UnityEngine;
using UnityEngine.Events;

// Base of every panel and popup. GUIManager keeps the stacks; a canvas shows and hides itself,
// registers under its id and tells its subclass when it has opened or closed.
public class UICanvas : MonoBehaviour
{
    // Set per panel or popup by its scene or prefab.
    public UIID m_ID;
    // The top popup with this flag ignores the back key.
    public bool IsAvoidBackKey;
    // A popup covered by another popup is also taken off the stack when this is set.
    public bool IsAutoRemove;
    // Runs once when the popup is next closed.
    public UnityAction CloseCallback;
    // The popup's body, scaled in and out by the popups that animate.
    public Transform m_Content;
    // Set once closing has begun; the popups clear it when they open again.
    protected bool IsClosing;

    // With ignoreHideAction a hidden canvas stays active (GUIManager parks it off screen).
    private bool m_IgnoreHideAction;
    private RectTransform m_RectTransform;
    private const float m_SwitchTime = 0.25f;
    private const float m_SwitchDistance = 14f;

    public RectTransform RectTransform
    {
        get
        {
            if (m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
            return m_RectTransform;
        }
    }

    public UIID ID()
    {
        return m_ID;
    }

    // Called from each subclass's Awake: registration makes the canvas reachable by its id.
    public void Init(bool ignoreHideAction = false)
    {
        m_IgnoreHideAction = ignoreHideAction;
        m_RectTransform = GetComponent<RectTransform>();
        GUIManager.Instance.RegisterUI(this);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        if (!m_IgnoreHideAction)
        {
            gameObject.SetActive(false);
        }
    }

    public void ShowPanel()
    {
        Show();
    }

    public void ShowPopup()
    {
        Show();
        transform.SetAsLastSibling();
        OnOpened();
    }

    public void HidePopup()
    {
        Hide();
        OnClosed();
    }

    // Shown for a slide-in switch; the popup stack is left as it is.
    public void ShowPopupToSwitch()
    {
        Show();
        transform.SetAsLastSibling();
        OnOpened();
    }

    public virtual void OnOpened()
    {
    }

    public virtual void OnClosed()
    {
    }

    // Closes this popup and reopens the one beneath it.
    public virtual void OnClose()
    {
        IsClosing = true;
        GUIManager.Instance.HideUIPopup(this, true);
        if (CloseCallback != null)
        {
            UnityAction callback = CloseCallback;
            CloseCallback = null;
            callback();
        }
    }

    public virtual void OnBack()
    {
        OnClose();
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void SetLocalPosition(Vector3 position)
    {
        transform.localPosition = position;
    }

    public void MoveRightToCenter()
    {
        StartCoroutine(Slide(m_SwitchDistance, 0f, false));
    }

    public void MoveLeftToCenter()
    {
        StartCoroutine(Slide(-m_SwitchDistance, 0f, false));
    }

    public void MoveCenterToLeft()
    {
        StartCoroutine(Slide(0f, -m_SwitchDistance, true));
    }

    public void MoveCenterToRight()
    {
        StartCoroutine(Slide(0f, m_SwitchDistance, true));
    }

    // Slides along x in world units relative to the main canvas, then hides when it slid out.
    IEnumerator Slide(float fromX, float toX, bool hideAtEnd)
    {
        Vector3 center = GUIManager.Instance.GetMainCanvas().transform.position;
        float t = 0f;
        while (t < m_SwitchTime)
        {
            transform.position = center + new Vector3(Mathf.Lerp(fromX, toX, t / m_SwitchTime), 0f, 0f);
            yield return null;
            t += Time.unscaledDeltaTime;
        }
        transform.position = center + new Vector3(toX, 0f, 0f);
        if (hideAtEnd)
        {
            Hide();
        }
    }
}
