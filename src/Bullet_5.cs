/*
 * A Bullet subclass whose Reset override only calls the base Reset.
 */
using UnityEngine;

public class Bullet_5 : Bullet
{

    public override void Reset()
    {
        base.Reset();

    }
}
