/*
 * Component whose particle trigger callback performs no action.
 */
using MirzaBeig.VFX;
using UnityEngine;

public class LaserGlow : MonoBehaviour {

    private void OnParticleTrigger()
    {
    }
}
