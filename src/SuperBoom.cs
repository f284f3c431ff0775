/*
 * Explosion effect that clears bullets and damages enemies it touches. It is triggered through an
 * Animator, and Deactive returns it to the sprite pool.
 */
using MirzaBeig.VFX;
using UnityEngine;

public class SuperBoom : MonoBehaviour {
    public Animator m_Animator;

    public void Trigger()
    {
        m_Animator.SetTrigger("Explode");
    }

    public void Deactive()
    {
        SpriteManager.Instance.DespawnPool(this.gameObject);
    }

    /// <summary>
    /// Both tags are checked separately. Bullets receive the DestroyByClearBullet message, and
    /// enemies take the player fighter's super-boom damage.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Bullet"))
        {
            collision.SendMessage("DestroyByClearBullet");
        }
        if(collision.CompareTag("Enemy"))
        {
            // Any exception is swallowed, so an enemy without an ITakenDamage component is skipped
            // silently.
            try
            {
                int damage = GameManager.Instance.m_Player.m_Fighter.GetSuperBoomDamage();
                ITakenDamage takenDamage = collision.GetComponent<ITakenDamage>();
                takenDamage.OnHit(damage);
            }
            catch(System.Exception)
            {
            }
        }
    }
}
