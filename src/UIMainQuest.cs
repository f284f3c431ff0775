/*
 * Displays one main-quest row and pays out its reward. Setup fills the description, reward, skip
 * price and progress. It shows the claim button for a completed quest or the finish button
 * otherwise, and for quest ids 4 and 5 adds an icon for the booster named by the quest's first
 * sub-parameter. Claiming, or paying gems to finish, hides the button, starts coRewardEffect, and
 * replaces m_MainQuest with what the manager's ClaimMainQuest returns. The effect flies icons
 * toward a HUD position, grants the reward on the first arrival, then fires the animator's Reset
 * trigger.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMainQuest: MonoBehaviour {
    public Animator m_Animator;
    public BaseQuest m_MainQuest;
    public Button m_ButtonClaim, m_ButtonFinish;
    public Image m_ImageReward, m_ImageRequiredItem;
    public UIProgressBar m_UIProgressBar;
    public Text m_TextDescription, m_TextRewardAmount, m_TextFinishPrice;

    /// <summary>
    /// Cached by Setup; OnFinishQuest charges m_FinishPrice, and both pay-out handlers act on
    /// m_MainQuest.
    /// </summary>
    public int m_QuestID, m_FinishPrice;

    float m_MaxProgressSize;

    private void Start() {
        // Handlers are bound once in Start rather than in Setup, so re-running Setup adds no
        // listeners.
        GUIManager.Instance.AddClickEvent(m_ButtonClaim, OnClaim, false);
        GUIManager.Instance.AddClickEvent(m_ButtonFinish, OnFinishQuest, false);
    }

    public void Setup(BaseQuest _mainQuest, int _qid, string _des, int _rewardAmount, Item _it, int _finishPrice, bool isSuccess) {
        // The skip cost charged is the same _finishPrice that is displayed.
        m_FinishPrice = _finishPrice;
        m_MainQuest = _mainQuest;
        m_QuestID = _qid;
        m_TextDescription.text = _des;
        m_TextFinishPrice.text = _finishPrice.ToString();
        m_TextRewardAmount.text = _rewardAmount.ToString();
        m_ImageReward.sprite = GameManager.Instance.GetItemSpriteByID(_it);

        // Only one button is both visible and interactable at a time: claim when the quest is
        // complete, finish (pay to skip) otherwise.
        if (isSuccess) {
            m_ButtonClaim.gameObject.SetActive(true);
            m_ButtonFinish.gameObject.SetActive(false);

            m_ButtonClaim.interactable = true;
            m_ButtonFinish.interactable = false;
        } else {
            m_ButtonClaim.gameObject.SetActive(false);
            m_ButtonFinish.gameObject.SetActive(true);

            m_ButtonClaim.interactable = false;
            m_ButtonFinish.interactable = true;
        }

        m_UIProgressBar.SetTextProgress(_mainQuest.GetProgressString());
        float value = _mainQuest.GetProgress();
        UpdateProgressBar(value);

        if (_mainQuest.id == 5) {
            // For id 5, the first sub-parameter is cast to SuperPreBoosterType; a value matching
            // neither case keeps the SUPER_SHIELD icon.
            SuperPreBoosterType type = (SuperPreBoosterType)_mainQuest.subParameters[0];
            Item preboosterItem = Item.SUPER_SHIELD;
            switch (type) {
                case SuperPreBoosterType.SUPER_SHIELD:
                    preboosterItem = Item.SUPER_SHIELD;
                    break;
                case SuperPreBoosterType.SUPER_BOOM:
                    preboosterItem = Item.SUPER_BOOM;
                    break;
            }
            Sprite preboosterSprite = GameManager.Instance.GetItemSpriteByID(preboosterItem);
            m_ImageRequiredItem.sprite = preboosterSprite;
            m_ImageRequiredItem.gameObject.SetActive(true);
        } else if(_mainQuest.id == 4) {
            // For id 4, it is cast to PreBoosterType; an unmatched value falls back to the
            // SUPER_SHIELD icon.
            PreBoosterType type = (PreBoosterType)_mainQuest.subParameters[0];
            Item preboosterItem = Item.SUPER_SHIELD;
            switch (type) {
                case PreBoosterType.B_BOOSTER:
                    preboosterItem = Item.BOOSTER_B;
                    break;
                case PreBoosterType.DOUBLE_COIN:
                    preboosterItem = Item.BOOSTER_DOUBLEGOLD;
                    break;
                case PreBoosterType.MAGNET:
                    preboosterItem = Item.BOOSTER_MAGNET;
                    break;
                case PreBoosterType.MAX_HP:
                    preboosterItem = Item.BOOSTER_HP;
                    break;
            }
            Sprite preboosterSprite = GameManager.Instance.GetItemSpriteByID(preboosterItem);
            m_ImageRequiredItem.sprite = preboosterSprite;
            m_ImageRequiredItem.gameObject.SetActive(true);
        } else {
            m_ImageRequiredItem.gameObject.SetActive(false);
        }
    }

    public void OnFinishQuest() {
        // Without enough gems, nothing is charged and the gem shop prompt appears instead.
        if (ProfileManager.Instance.IsEnoughDiamond(m_FinishPrice)) {
            ProfileManager.Instance.ConsumeGem(m_FinishPrice, CONSUME_CHANNEL.FINISH_QUEST, true);
            m_ButtonFinish.interactable = false;
            m_ButtonFinish.gameObject.SetActive(false);
            // The effect takes the current quest's rewards before the next line replaces
            // m_MainQuest.
            StartCoroutine(coRewardEffect(m_MainQuest.rewards, 0));
            m_MainQuest = ProfileManager.Instance.MainQuestManager.ClaimMainQuest(m_MainQuest);
        } else {
            GUIManager.Instance.ShowAskOpenGemShop();
        }
    }

    private void UpdateProgressBar(float progress) {
        m_UIProgressBar.SetProgress(progress);
    }

    public void OnReset() {
        // Rebuilds the row from the replaced quest as not complete, with a literal skip price of
        // 10 that also becomes m_FinishPrice. It then lifts the panel lock that OnClaim set.
        Setup(m_MainQuest, m_MainQuest.inUserID, m_MainQuest.GetDescription(), m_MainQuest.GetRewardAmount(), m_MainQuest.rewards.item, 10, false);
        EventManager.TriggerEvent("UnlockMainQuest");
    }

    public void OnClaim() {
        // Unlike OnFinishQuest, this path calls Claim on the quest itself before handing it to the
        // manager, and it charges nothing.
        m_MainQuest.Claim();
        m_ButtonClaim.interactable = false;
        m_ButtonClaim.gameObject.SetActive(false);
        StartCoroutine(coRewardEffect(m_MainQuest.rewards, 0));
        m_MainQuest = ProfileManager.Instance.MainQuestManager.ClaimMainQuest(m_MainQuest);
        // Locks the panel against closing; OnReset or any panel Setup unlocks it.
        EventManager.TriggerEvent("LockMainQuest");
    }

    private IEnumerator coRewardEffect(ItemPackage reward, int bonusPer) {
        Item rt = reward.item;
        // Icon count by reward type: gold 15, gems their amount clamped to 0–20, stars their full
        // amount, anything else 1. Example: a 35-gem reward flies 20 icons, while 8 gems fly 8.
        int count = 15;
        Sprite sp = GameManager.Instance.GetItemSpriteByID(rt);
        Vector3 pos;
        // Gold and gems use fixed icons from GameManager; other items keep the sprite looked up by
        // ID.
        if (rt == Item.GOLD) {
            sp = GameManager.Instance.m_GoldIcon;
            pos = GameManager.Instance.m_GoldPos.transform.position;
            count = 15;
        } else if (rt == Item.GEM) {
            sp = GameManager.Instance.m_GemIcon;
            pos = GameManager.Instance.m_GemPos.transform.position;
            count = Mathf.Clamp(reward.GetAmount(), 0, 20);
        } else if (rt == Item.STAR) {
            pos = GameManager.Instance.m_StarPos.transform.position;
            count = reward.GetAmount();
        } else {
            pos = GameManager.Instance.m_GoldPos.transform.position;
            count = 1;
        }

        yield return Yielders.Get(0.1f);
        GameObject goFx = SimplePool.Spawn("FxReward", m_ButtonClaim.transform.position, Quaternion.identity);

        // Shared by every flyer callback, so the reward pack is processed once, by whichever icon
        // lands first; later arrivals only send their ping.
        bool isProcessReward = false;
        for (int i = 0; i < count; i++) {
            GameObject go = SimplePool.Spawn("Reward", m_ButtonClaim.transform.position, Quaternion.identity);
            go.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            // Spawned at the claim button but moved at once to the reward image, where the flight
            // starts.
            go.transform.position = m_ImageReward.transform.position;
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            sr.sprite = sp;

            int indexSide = -1;
            // Rows left of x = 0 pass side 1 to FlyToTargetOneSide; all others pass -1.
            if (transform.position.x < 0) {
                indexSide = 1;
            }

            // The branches differ only in the event sent on each arrival: PingGem, PingStar, or
            // PingGold, which is also used for non-currency items.
            if (rt == Item.GEM) {
                go.GetComponent<Flyer>().FlyToTargetOneSide(pos, () => {
                    EventManager.TriggerEvent("PingGem");
                    if (!isProcessReward) {
                        isProcessReward = true;
                        ProfileManager.Instance.ProcessItemPack(reward, PACK_SOURCE.MAIN_QUEST, true, bonusPer);
                    }
                }, false, indexSide, 0.5f);
            } else if (rt == Item.STAR) {
                go.GetComponent<Flyer>().FlyToTargetOneSide(pos, () => {
                    EventManager.TriggerEvent("PingStar");
                    if (!isProcessReward) {
                        isProcessReward = true;
                        ProfileManager.Instance.ProcessItemPack(reward, PACK_SOURCE.MAIN_QUEST, true, bonusPer);
                    }
                }, false, indexSide, 0.5f);
            } else {
                go.GetComponent<Flyer>().FlyToTargetOneSide(pos, () => {
                    EventManager.TriggerEvent("PingGold");
                    if (!isProcessReward) {
                        isProcessReward = true;
                        ProfileManager.Instance.ProcessItemPack(reward, PACK_SOURCE.MAIN_QUEST, true, bonusPer);
                    }
                }, false, indexSide, 0.5f);
            }
        }

        // After 1 s, the burst effect returns to the pool and the Reset trigger fires; this wait
        // does not track whether the flyers have landed.
        yield return Yielders.Get(1f);
        SimplePool.Despawn(goFx);
        m_Animator.SetTrigger("Reset");
    }
}
