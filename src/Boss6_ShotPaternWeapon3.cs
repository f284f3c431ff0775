/*
 * Fires two lasers as raycasts rather than bullets. Shoot and StopShoot only switch a flag. While
 * it is set, Update casts from each start transform toward its end transform every frame and
 * damages whatever the ray hits first. Damage is applied on every frame the ray touches a target,
 * so the damage per second rises with the frame rate.
 */
using UnityEngine;

public class Boss6_ShotPaternWeapon3 : ShootPattern
{
    private bool IsHoldFireDirection;
    public Transform m_Start1;
    public Transform m_Start2;
    public Transform m_End1;
    public Transform m_End2;
    private Vector3 m_End_PosDf1;
    private Vector3 m_End_PosDf2;
    private bool IsLaserFire;
    /// <summary>
    /// -1 sets every bit, so by default the ray tests all layers.
    /// </summary>
    public LayerMask m_LaserMaskLayer = -1;

    private void Awake()
    {
        // The end positions are captured once, on wake.
        m_End_PosDf1 = m_End1.position;
        m_End_PosDf2 = m_End2.position;
    }

    private void Update()
    {
        if (!IsLaserFire) return;
        CheckRaycast(m_Start1.position, m_End1.position, m_End_PosDf1);
        CheckRaycast(m_Start2.position, m_End2.position, m_End_PosDf2);
    }

    private void CheckRaycast(Vector3 BeginPoint, Vector3 EndPoint, Vector3 DefaultEndPoint)
    {
        // The ray runs 90 units along the start-to-end direction, whatever the distance to the end
        // transform. Only the first collider hit is checked, so a hit object with neither
        // component gets no damage.
        RaycastHit2D hitInfo = Physics2D.Raycast(BeginPoint, EndPoint - BeginPoint, 90f, m_LaserMaskLayer);
        if (hitInfo)
        {
            Character players = hitInfo.collider.transform.GetComponent<Character>();
            if (players != null)
            {
                // A Character takes GetDamage, while a MainPart takes the damage from
                // m_BulletInfo.
                var damage = GetDamage();
                players.OnHit(damage, hitInfo.point);
                return;
            }
            MainPart main = hitInfo.collider.GetComponent<MainPart>();
            if (main != null)
            {
                int _damage = m_BulletInfo.GetDamage();
                main.OnHit(_damage, hitInfo.point);
                return;
            }
        }
    }

    public override void Shoot()
    {
        IsLaserFire = true;
    }

    public void StopShoot()
    {
        IsLaserFire =false;
    }
}
