/*
 * Setup copies a quest's description, progress text and done state into the labels. Show then
 * plays the notice: the panel widens from zero to full over 0.2 seconds, stays for m_ShowTime
 * seconds and is deactivated. IsShowing is true from the start of that sequence to its end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// An in-game notice for one main quest: it slides in, stays a moment and hides again.
public class UINotifiQuestIngame : MonoBehaviour
{
    public GameObject m_Panel;
    public Text m_LabelDescription;
    public Text m_LabelProgress;
    public GameObject m_CompletedMark;
    public float m_ShowTime = 2f;

    public bool IsShowing { get; private set; }

    void Awake()
    {
        m_Panel.SetActive(false);
    }

    public void Setup(BaseQuest quest)
    {
        m_LabelDescription.text = quest.GetDescription();
        m_LabelProgress.text = quest.GetProgressString();
        m_CompletedMark.SetActive(quest.IsCompleted());
    }

    public void Show()
    {
        // A Show during a running notice restarts it from zero width rather than running two
        // animations at once.
        StopAllCoroutines();
        StartCoroutine(OnShowing());
    }

    IEnumerator OnShowing()
    {
        IsShowing = true;
        m_Panel.SetActive(true);
        m_Panel.transform.localScale = new Vector3(0f, 1f, 1f);
        float t = 0f;
        while (t < 0.2f)
        {
            t += Time.deltaTime;
            // The last frame can carry t past 0.2, so the clamp holds the width at 1: t = 0.21
            // gives 1.05, which is shown as 1.
            m_Panel.transform.localScale = new Vector3(Mathf.Clamp01(t / 0.2f), 1f, 1f);
            yield return null;
        }
        yield return Yielders.Get(m_ShowTime);
        m_Panel.SetActive(false);
        IsShowing = false;
    }
}
