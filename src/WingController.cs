using UnityEngine;

// The wings shown on a fighter in super mode; the skin follows the ship's rank.
public class WingController : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation m_SkeletonAnimation;

    public void SetSkin(string skin)
    {
        m_SkeletonAnimation.skeleton.SetSkin(skin);
    }
}
