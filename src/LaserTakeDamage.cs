using System.Collections;
using UnityEngine;

// The beam of SPLaser. PreFire shows a thin harmless beam; Fire widens it over the appear time and
// only then turns on the collider, which hurts the player on every physics step of contact.
public class LaserTakeDamage : MonoBehaviour
{
    public LineRenderer _LineRenderer;
    public float _LaserWidth = 1f;
    public float _PrefireWidth = 0.1f;
    public BoxCollider2D _BoxCollider2D;
    public float _DamagePercent = 100f;
    private int _LaserDamage;
    private float _TimeAppear = 0.5f;

    // Damage is scaled by a percentage and truncated.
    public void Setup(int _Damage, float _TimeAppearLaser)
    {
        _TimeAppear = _TimeAppearLaser;
        _LaserDamage = (int)(_Damage * _DamagePercent / 100f);
        _LineRenderer.sortingLayerName = "Boss";
        _LineRenderer.sortingOrder = 5;
    }

    public void PreFire()
    {
        StopAllCoroutines();
        _BoxCollider2D.enabled = false;
        _LineRenderer.startWidth = _PrefireWidth;
        _LineRenderer.endWidth = _PrefireWidth;
    }

    public void Fire()
    {
        StartCoroutine(OnFire());
    }

    IEnumerator OnFire()
    {
        float _width = _LineRenderer.startWidth;
        float _dt = 0;
        while (_dt < _TimeAppear)
        {
            _dt += Time.deltaTime;
            float time = Mathf.SmoothStep(0, 1, _dt / _TimeAppear);
            _width += (_LaserWidth - _width) * time;
            _LineRenderer.startWidth = _width;
            _LineRenderer.endWidth = _width;
            yield return null;
        }
        _BoxCollider2D.enabled = true;
    }

    public void StopFire()
    {
        _BoxCollider2D.enabled = false;
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            Character player = other.GetComponent<Character>();
            if (player != null)
            {
                player.OnHit(_LaserDamage, other.transform.position);
            }
        }
    }
}
