using UnityEngine;

// A sub ship in the ship preview of the map details; it fires the sub ship's bullet sprite.
public class UISubShip : UIShip
{
    protected override Sprite GetBulletSprite()
    {
        return m_PopupMapDetails.m_SelectedSubBulletSprite;
    }
}
