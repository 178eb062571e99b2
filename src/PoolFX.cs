/*
 * Pools particle effect objects per FX_TYPE under the first child of this object and plays them at
 * a position. The pool state is static and is filled in Start. The enum value indexes effectList,
 * and each prefab may get up to maxFXPerType new copies. After that, inactive clones are reused,
 * or nothing is returned. Play gets an instance, may play a sound, moves the instance, calls its
 * FX component and later resets and deactivates it back in the cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolFX : MonoBehaviour {
    
    /// <summary>
    /// The order must match FX_TYPE, because SearchFX indexes this array by the enum's integer
    /// value.
    /// </summary>
    public GameObject[] effectList;
    private static GameObject[] staticEffectList;
    /// <summary>
    /// The first child of this object; every pooled instance ends up parented here.
    /// </summary>
    private static Transform cache;
    /// <summary>
    /// Counts the copies SearchFX has instantiated for each prefab name; the copies made in Start
    /// are not counted.
    /// </summary>
    private static Dictionary<string, int> fxCounters;

    [HideInInspector]
    public int maxFXPerType = 10;

    // List to save all played particle systems
    private static Dictionary<FX_TYPE, List<ParticleSystem>> particlesTable;

    void Awake() {
        useGUILayout = false;
    }

    /// <summary>
    /// All static state is set here, so nothing should request an effect before Start has run.
    /// </summary>
    void Start() {
        fxCounters = new Dictionary<string, int>();
        cache = transform.GetChild(0);

        staticEffectList = new GameObject[effectList.Length];

        for (int i = 0; i < effectList.Length; ++i) {
            staticEffectList[i] = effectList[i];
        }

        particlesTable = new Dictionary<FX_TYPE, List<ParticleSystem>>();

        // Makes one inactive copy of each prefab under the cache. Its "(Clone)" name lets it be
        // reused once that type's cap is reached.
        for (int i = 0; i < staticEffectList.Length; i++) {
            GameObject particle = (GameObject)Instantiate(staticEffectList[i]);
            particle.transform.parent = cache;
            particle.SetActive(false);
        }
    }

    void OnDestroy() {
        effectList = null;
        cache = null;
        fxCounters = null;
        particlesTable = null;
    }

    public GameObject GetFX(FX_TYPE type, Vector3 pos) {
        return SearchFX(type, pos);
    }

    /// <summary>
    /// The cache counts as full once this prefab's instantiation count reaches maxFXPerType.
    /// </summary>
    private bool IsFXCacheFull(string name) {
        return maxFXPerType <= GetFXCounter(name);
    }

    private GameObject SearchFX(FX_TYPE type, Vector3 pos) {
        GameObject fx = null;
        int index = (int)type;
        GameObject prefab = staticEffectList[index];
        ParticleSystem particleSyst = null;

        // With maxFXPerType at 10, the first ten requests instantiate new copies. The eleventh
        // scans the cache for an inactive clone of that prefab that has a particle system. If none
        // is inactive, it returns null and nothing plays.
        if (IsFXCacheFull(prefab.name)) {
            foreach (Transform objFX in cache) {
                if (!objFX.gameObject.activeSelf && objFX.name == prefab.name + "(Clone)") {
                    particleSyst = FindParticleSystem(objFX.gameObject);

                    if (particleSyst != null) {
                        fx = objFX.gameObject;

                        // A reused copy is rewound, stopped and activated here; MoveFX sets its
                        // position afterwards.
                        particleSyst.time = 0;
                        particleSyst.Stop();
                        fx.SetActive(true);

                        return fx;
                    }
                }
            }

            return null;
        } else {
            // wasn't already instantiated >> Instantiate it!
            fx = Instantiate(prefab, pos, prefab.transform.rotation) as GameObject;

            if (fx == null) { 
                return null;
            }

            particleSyst = FindParticleSystem(fx);
            AddParticleSyst(type, particleSyst);
            AddFXToCounter(prefab.name);
            fx.SetActive(true);
            fx.transform.parent = cache;
            return fx;
        }
    }

    /// <summary>
    /// Creates the type's list on first use and appends to it afterwards.
    /// </summary>
    private void AddParticleSyst(FX_TYPE type, ParticleSystem particleSyst) {
        if (particlesTable.ContainsKey(type)) {
            List<ParticleSystem> list = particlesTable[type];
            list.Add(particleSyst);
        } else {
            particlesTable.Add(type, new List<ParticleSystem> { particleSyst });
        }
    }

    /// <summary>
    /// Only the listed types have a sound; every other type plays silently.
    /// </summary>
    private void PlayFXSound(FX_TYPE type) {
        switch (type) {
            case FX_TYPE.FATALITY_DEAD:
                SoundPool.PlaySound("FX_Ectoplasma_Recolectar", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.FATALITY_ELECTRIC:
                SoundPool.PlaySound("FX_Impacto_Flecha_Electrico", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.FATALITY_FIRE:
                SoundPool.PlaySound("FX_Impacto_Flecha_Fuego", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.FATALITY_ICE:
                SoundPool.PlaySound("FX_Impacto_Flecha_Hielo", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.SKULL_EXPLODE_SMALL:
                SoundPool.PlaySound("FX_Caida_Huesos_2", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.POISON_HIT:
                SoundPool.PlaySound("FX_Impacto_Torre_Veneno", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.GROUND_ELECTRIC:
                SoundPool.PlaySound("FX_Impacto_Flecha_Electrico", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.MUSHROOM_SMOKE:
                SoundPool.PlaySound("FX_Disparo_Seta", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.ELECTRIC_EXPLODE:
                SoundPool.PlaySound("FX_Impacto_Torre_Electrico", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.FIRE_EXPLODE:
                SoundPool.PlaySound("FX_Impacto_Torre_Fuego", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.ICE_EXPLODE:
                SoundPool.PlaySound("FX_Impacto_Torre_Hielo", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.POISON_EXPLODE:
                SoundPool.PlaySound("FX_Impacto_Torre_Veneno", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.EXPLODE_EXPLOSION:
                SoundPool.PlaySound("FX_Impacto_Torre_Explosivo", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.STUN_EXPLODE:
                SoundPool.PlaySound("FX_Impacto_Torre_Stun", SoundPool.SoundType.EXPLOTION);
                break;
            case FX_TYPE.INVOKE_ONE:
                SoundPool.PlaySound("Invoke_One", SoundPool.SoundType.EXPLOTION);
                break;

            default:
                break;
        }
    }

    private int GetFXCounter(string fxName) {
        if (!fxCounters.ContainsKey(fxName)) {
            return 0;
        }

        return fxCounters[fxName];
    }

    private void AddFXToCounter(string fxName) {
        if (!fxCounters.ContainsKey(fxName)) {
            fxCounters.Add(fxName, 0);
        }

        ++fxCounters[fxName];
    }

    /// <summary>
    /// The sound plays even when no instance is available and fx is null.
    /// </summary>
    public GameObject Play(FX_TYPE type, Vector3 pos, bool deactivateAtEnd = true) {
        GameObject fx = GetFX(type, pos);

        PlayFXSound(type);

        if (fx != null) { 
            StartCoroutine(MoveFX(fx, pos, deactivateAtEnd));
        }

        return fx;
    }

    //Function to play the particle by Seconds
    public GameObject Play(FX_TYPE type, Vector3 pos, float time) {
        GameObject fx = GetFX(type, pos);

        if (fx != null) {
            StartCoroutine(MoveFX(fx, pos, time));
        }

        return fx;
    }

    /// <summary>
    /// Stops all particle systems
    /// </summary>
    public void StopAll(FX_TYPE type) {
        // Only particle systems registered at instantiation are affected; destroyed entries
        // compare equal to null and are skipped.
        if (particlesTable.ContainsKey(type)) {
            List<ParticleSystem> list = particlesTable[type];

            foreach (var particleSyst in list) {
                if (particleSyst == null) {
                    continue;
                }

                particleSyst.Clear();
                particleSyst.Stop();
                particleSyst.time = 0;
            }
        }
    }

    /// <summary>
    /// Positions the object at once, then waits 0.01 seconds before calling its FX component and
    /// scheduling deactivation.
    /// </summary>
    IEnumerator MoveFX(GameObject fx, Vector3 pos, bool deactivateAtEnd = true) {
        
        fx.transform.position = pos;

        yield return new WaitForSeconds(0.01f);

        FX instantFX = fx.GetComponent<FX>();

        if (instantFX != null) {
            instantFX.Play();
        }

        if (deactivateAtEnd) {
            StartCoroutine(DeactiveFXAtEndOfPlay(fx));
        }
    }

    IEnumerator MoveFX(GameObject fx, Vector3 pos, float time) {

        fx.transform.position = pos;

        yield return new WaitForSeconds(0.01f);

        FX instantFX = fx.GetComponent<FX>();

        if (instantFX != null) {
            instantFX.Play();
        }

        StartCoroutine(DesactiveFX(fx, time));
    }

    /// <summary>
    /// Deactivates an effect immediately; a null argument is ignored.
    /// </summary>
    public void DesactiveFX(GameObject fx) {
        if (fx != null)
            fx.SetActive(false);
    }

    /// <summary>
    /// Without a particle system, the effect stays active. Looping systems are given one duration;
    /// others are polled each frame, stopping early if destroyed. Afterwards the effect is reset,
    /// parented to the cache and deactivated, so the cache-full path can reuse it.
    /// </summary>
    IEnumerator DeactiveFXAtEndOfPlay(GameObject fx) {
        ParticleSystem particleSyst = FindParticleSystem(fx);

        if (particleSyst != null) {
            particleSyst.time = 0;
            particleSyst.Play();

            if (particleSyst.loop) {
                yield return new WaitForSeconds(particleSyst.duration);
            } else {
                while (particleSyst.isPlaying) {
                    yield return null;

                    if (particleSyst == null) {
                        yield break;
                    }
                }
            }

            particleSyst.Clear();
            particleSyst.Stop();
            particleSyst.time = 0;
            fx.transform.parent = cache;
            fx.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the ParticleSystem on the root object only, unlike FindParticleSystem, so the root must
    /// carry one.
    /// </summary>
    IEnumerator DesactiveFX(GameObject fx, float time) {
        fx.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(time);
        fx.GetComponent<ParticleSystem>().Clear();
        fx.GetComponent<ParticleSystem>().Stop();
        fx.GetComponent<ParticleSystem>().time = 0;
        fx.transform.parent = cache;
        fx.SetActive(false);
    }

    // Warning!! Not every fx is in the format (prefab name) + (Clone)
    ParticleSystem FindParticleSystem(GameObject fx) {
        ParticleSystem particleSyst = fx.GetComponent<ParticleSystem>();

        if (particleSyst == null) {
            for (int i = 0; i < fx.transform.childCount && particleSyst == null; ++i) {
                particleSyst = fx.transform.GetChild(i).GetComponent<ParticleSystem>();
            }
        }

        return particleSyst;
    }

    /// <summary>
    /// Casts straight down from this pool's position, not from obj's, against the mask 1 &lt;&lt;
    /// 12. With no hit, obj goes to the origin and its normal stays the zero vector.
    /// </summary>
    public void SetParticleDirection(Transform obj) {
        LayerMask head = new LayerMask();
        head.value = 12;
        RaycastHit hit;
        Vector3 point = Vector3.zero;
        Vector3 normal = Vector3.zero;
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, Mathf.Infinity, (1 << head.value))) {
            normal = hit.normal;
            point = hit.point;
        }
        obj.position = point;
        obj.forward = normal;
    }

    /// <summary>
    /// Each value indexes effectList, so reordering or inserting values changes which prefab a type
    /// gets.
    /// </summary>
    public enum FX_TYPE {
        FATALITY_DEAD,
        FATALITY_ELECTRIC,
        SMOKE_ELECTRIC,
        FATALITY_FIRE,
        SMOKE_FIRE,
        FATALITY_ICE,
        SKULL_EXPLODE_SMALL,
        STUN_EFFECT,
        EXPLODE_EXPLOSION,
        FIRE_EXPLODE,
        ICE_EXPLODE,
        ELECTRIC_EXPLODE,
        HEALTH_EXPLODE,
        MUSHROOM_SMOKE,
        STUN_EXPLODE,
        POISON_HIT,
        POISON_EXPLODE,
        GROUND_ELECTRIC,
        INVOKE_ONE,
        LIFE_STEAL_HIT,
        STUN_EFFECT_THROWABLE,
        EXPLOSION_SIMPLE,
        EXPLOSION_TOWER_FIRE,
    }
}
