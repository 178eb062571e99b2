/*
 * An FX whose Play ejects parts through ejectParts, passing false.
 */
using UnityEngine;

public class SkullExplosion : FX {

    public EjectParts ejectParts;

    void Awake() {
        useGUILayout = false;
    }

    public override void Play() {
        ejectParts.EjectBroken(false);
    }
}
