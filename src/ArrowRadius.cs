/*
 * Each trigger contact runs the base hit handling, then explodes across effectiveRadius.
 */
using UnityEngine;

public class ArrowRadius : Arrow
{
    public float effectiveRadius = 1;

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        ExplodeArrow(effectiveRadius);
    }
}
