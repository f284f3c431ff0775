/*
 * Main part whose bullets are set to a square shape after the base setup.
 */
using UnityEngine;

public class WeaponEnemy125 : MainPart
{
    
    public override void ConfigBulletInfo()
    {
        base.ConfigBulletInfo();
        m_BulletInfo.bulletShape = BulletShape.SQUARE;
    }
}
