/*
 * A stationary target that initializes and registers itself in the scene on Awake and never
 * reports itself as dead.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DummyTarget : IngameObject
{
    private void Awake()
    {
        base.Init ();
        RegisterInScene ();
    }

    public override bool IsDead ()
    {
        return false;
    }
}
