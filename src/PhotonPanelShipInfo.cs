/*
 * Shows a ship's icon, copies its small icon into every tiny-icon slot, and lights one damage
 * marker per booster level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PhotonPanelShipInfo : MonoBehaviour
{
    public Image shipIcon;
    public List<GameObject> listDamgeLevel;
    public List<Image> tinyShipIcons;

    private void Start()
    {
        for (int i = 0; i < listDamgeLevel.Count; i++)
        {
            listDamgeLevel[i].SetActive(false);
        }        
    }

    public void UpdateWeapon(int currentBooster, Sprite currentShip, Sprite currentTinyShip)
    {
        for (int i = 0; i < listDamgeLevel.Count; i++)
        {
            // Turns on the first currentBooster markers: 3 of 5 lights indices 0 to 2, zero or
            // less turns all off, and a count above the list size turns all on.
            if (i < currentBooster)
            {
                listDamgeLevel[i].SetActive(true);
            }
            else
            {
                listDamgeLevel[i].SetActive(false);
            }
        }
        for (int i = 0; i < tinyShipIcons.Count; i++)
        {
            tinyShipIcons[i].sprite = currentTinyShip;
        }
        shipIcon.sprite = currentShip;
    }
}
