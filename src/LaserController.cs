using UnityEngine;
using MirzaBeig.VFX;

// Draws a weapon's laser: the pre-charge glow, the beam line from the muzzle to the end point, the
// start effect at the muzzle and the impact effect at the hit point.
public class LaserController : MonoBehaviour
{
    public LineRenderer m_LineRenderer;
    public ParticleSystems m_PreCharge;
    public LaserStart m_LaserStart;
    public LaserImpact m_LaserImpact;

    public void ResetLaser()
    {
        StopLaser();
        StopPreCharge();
        SetActiveHitPoint(false);
    }

    public void PlayPreCharge()
    {
        m_PreCharge.play();
    }

    public void StopPreCharge()
    {
        m_PreCharge.stop();
    }

    public void PlayLaser()
    {
        m_LineRenderer.gameObject.SetActive(true);
        m_LaserStart.PlayStartEffect();
    }

    public void StopLaser()
    {
        m_LineRenderer.gameObject.SetActive(false);
        m_LaserStart.StopStartEffect();
        SetActiveHitPoint(false);
    }

    // Colours the start and impact effects after the player's main part.
    public void SetupLaserImage()
    {
        m_LaserStart.Setup();
        m_LaserImpact.Setup();
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void SetActiveHitPoint(bool isActive)
    {
        m_LaserImpact.gameObject.SetActive(isActive);
    }

    // The beam runs from start to end, both relative to the weapon, written at lineIndex and the
    // point after it; the impact effect sits at hitPos in the world.
    public void SetPosition(Vector3 start, Vector3 end, Vector3 hitPos, int lineIndex)
    {
        m_LineRenderer.SetPosition(lineIndex, start);
        m_LineRenderer.SetPosition(lineIndex + 1, end);
        m_LaserImpact.transform.position = hitPos;
    }

    public void SetSize(float size)
    {
        m_LineRenderer.startWidth = size;
        m_LineRenderer.endWidth = size;
    }
}
