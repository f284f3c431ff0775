using UnityEngine;

// Anything that can be hit for damage; every IngameObject is one.
public interface ITakenDamage
{
    void OnHit(int damage);
    void OnHit(int damage, Vector3 hitPos);
}
