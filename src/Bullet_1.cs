/*
 * A Bullet subclass that adds nothing and behaves exactly like its base.
 */
using UnityEngine;

public class Bullet_1 : Bullet
{
}
