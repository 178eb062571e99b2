using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    //The fix introduces a 1 frame delay (it restarts the systmes a frame after creation)

    private ParticleSystem[] systems;
    private ParticleSystem.EmissionModule emission;

    void Awake()
    {
        //Disable emission for all sub-system during the first frame
        systems = GetComponentsInChildren<ParticleSystem>();
        // Emission stays off for the first frame so nothing spawns before the restart.
        foreach(ParticleSystem ps in systems)
        {
            emission = ps.emission;
            emission.enabled = false;
        }
        StartCoroutine("WaitFrame");
    }

    //Disable/Enable system to restart it cleanly
    IEnumerator WaitFrame()
    {
        // Waits exactly one frame. Play(true) then restarts each system along with its children.
        yield return null;
        foreach (ParticleSystem ps in systems)
        {
            emission = ps.emission;
            emission.enabled = true;
            ps.Play(true);
        }
    }
}
