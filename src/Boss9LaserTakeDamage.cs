/*
 * Drives one beam of a boss laser attack. Setup fixes its damage and draw order. Fire widens the
 * line from zero to _LaserWidth over _TimeAppear seconds and only then enables the hit box.
 * StopFire disables the box, ends any unfinished widening and hides the object. While the box is
 * on, each physics step that a Player-tagged collider stays inside it sends the damage to that
 * Character's OnHit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss9LaserTakeDamage : MonoBehaviour
{
    public Boss9ShotPattern1 _ShootControl;
    public LineRenderer _LineRenderer;
    public float _LaserWidth;
    public BoxCollider2D _BoxCollider2D;
    private int _LaserDamage;
    public float _DamagePercent = 100f;
    private float _TimeAppear = 0.5f;

    public void Setup(int _Damage, float _TimeAppearLaser)
    {
        _TimeAppear = _TimeAppearLaser;
        // Scales the pattern's damage by a percentage and truncates toward zero. For example, 45
        // damage at 50 percent gives 22.
        _LaserDamage = (int)(_Damage * _DamagePercent / 100f);
        _LineRenderer.sortingLayerName = "Boss";
        _LineRenderer.sortingOrder = 5;
    }

    /// <summary>
    /// Repeats Setup's sorting, so the beam draws on the Boss layer at order 5 even if Setup is
    /// never called.
    /// </summary>
    void Start()
    {
        _LineRenderer.sortingLayerName = "Boss";
        _LineRenderer.sortingOrder = 5;
    }
    public void Fire()
    {
        StartCoroutine(OnFire());
    }

    IEnumerator OnFire()
    {
        float _width = 0;
        float _dt = 0;
        while (_dt < _TimeAppear)
        {
            _dt += Time.deltaTime;
            float time = Mathf.SmoothStep(0, 1, _dt / _TimeAppear);
            // Each frame closes a smoothstep-growing share of the gap to _LaserWidth. At _dt >=
            // _TimeAppear the share clamps to 1, so the width ends exactly at _LaserWidth.
            _width += (_LaserWidth - _width) * time;
            _LineRenderer.startWidth = _width;
            _LineRenderer.endWidth = _width;
            yield return null;
        }

        _BoxCollider2D.enabled = true;

        yield return null;
    }

    public void StopFire()
    {
        _BoxCollider2D.enabled = false;
        // Stopping the coroutines here means a beam stopped mid-widening never turns its collider
        // on afterwards.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    IEnumerator OnStopFire()
    {
        float _width = _LineRenderer.endWidth;
        float _dt = 0;
        while (_dt < _TimeAppear)
        {
            _dt += Time.deltaTime;
            float time = Mathf.SmoothStep(0, 1, _dt / _TimeAppear);
            _width -= _width * time;
            _LineRenderer.startWidth = _width;
            _LineRenderer.endWidth = _width;
        }
        yield return null;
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
