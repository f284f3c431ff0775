/*
 * Main part that, on each running frame, eases its shot transform toward the player by slerping 5
 * × deltaTime of the way to the angle measured from straight down.
 */
using UnityEngine;

public class Boss3Weapon1 : MainPart
{
    public Transform _GunShotParent;

    protected override void OnRunning()
    {
        base.OnRunning();
        RotateGun();
    }
    private void RotateGun()
    {
        var playerPos = AIController.Instance.GetPlayerPosition();
        Vector3 direction = playerPos - _GunShotParent.position;
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector2.down);
        _GunShotParent.rotation = Quaternion.Slerp(_GunShotParent.rotation, Quaternion.Euler(0, 0, angle), 5f * Time.deltaTime);
    }
}
