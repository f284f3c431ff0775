/*
 * Tints both slash particle systems of the bullet with the main color that the game data gives for
 * the bullet's level.
 */
using UnityEngine;

public class Bullet12ColorController : MonoBehaviour {

    public ParticleSystem m_MainSlash;
    public ParticleSystem m_OuterSlash;

    public void SetBulletLevel(int level)
    {
        Color tempColor = GameManager.Instance.GetGameData().GetBullet12MainColor(level);
        tempColor.a = 1.0f;
        ParticleSystem.MainModule main = m_MainSlash.main;
        main.startColor = new ParticleSystem.MinMaxGradient(tempColor);

        // The outer slash uses the same color at 0.7 alpha, so it shows partly transparent around
        // the fully opaque main slash.
        Color tempColor2 = GameManager.Instance.GetGameData().GetBullet12MainColor(level);
        tempColor2.a = 0.7f;
        ParticleSystem.MainModule mainOuter = m_OuterSlash.main;
        mainOuter.startColor = new ParticleSystem.MinMaxGradient(tempColor2);
    }

}
