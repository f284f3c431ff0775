/*
 * Shoot pattern that fires an instant beam. Each Shoot places m_Start on the gun and raycasts up
 * to 30 units. It moves m_End to the hit point, or to the ray's far end when nothing is hit. A hit
 * Character takes GetDamage; otherwise a hit MainPart takes the bullet info's damage. With held
 * direction the ray follows the line from m_Start to the current m_End instead of
 * GetFireDirection.
 */
using UnityEngine;

public class SPLightningLine : ShootPattern
{
    private bool IsHoldFireDirection;
    public Transform m_Start;
    public Transform m_End;

    /// <summary>
    /// -1 sets every bit, so by default the ray can hit every layer.
    /// </summary>
    private LayerMask m_LaserMaskLayer = -1;
    
    public void SetLayerMask(LayerMask lm) { m_LaserMaskLayer = lm; }
    
    public void SetHoldDirection(bool isHold)
    {
        this.IsHoldFireDirection = isHold;
    }
    
    private void LaserFire()
    {
        RaycastHit2D raycastHit2D;
        var fireDirection = GetFireDirection();
        fireDirection.z = 0.0f;
        m_Start.position = GetGunPos();
        if (IsHoldFireDirection)
        {
            // Uses the end point left by the previous shot, so the beam keeps its last aim.
            fireDirection = m_End.position - m_Start.position;
        }
        
        raycastHit2D = Physics2D.Raycast(GetGunPos(), fireDirection, 30f, m_LaserMaskLayer);
        if (raycastHit2D)
        {
            m_End.position = raycastHit2D.point;
            var character = raycastHit2D.collider.transform.GetComponent<Character>();
            if (character != null)
            {
                int _damage = GetDamage();
                character.OnHit(_damage, raycastHit2D.point);
            }
            else
            {
                var mainpart = raycastHit2D.collider.GetComponent<MainPart>();
                if (mainpart != null)
                {
                    int _damage = m_BulletInfo.GetDamage();
                    mainpart.OnHit(_damage, raycastHit2D.point);
                }
                else
                    m_End.position = raycastHit2D.point;
            }
        }
        else
        {
            m_End.position = this.GetGunPos() + fireDirection.normalized * 30;
        }
    }

    public override void Shoot()
    {
        LaserFire();
    }
}
