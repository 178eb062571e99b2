/*
 * Animates a mouth by switching which child in mouthsList is active, alternating between the
 * closed shape at index 0 and a random open shape after a random delay. Update schedules one
 * delayed call whenever invokeMouthChange is set, and SetMouth sets it again after each switch, so
 * every switch leads to the next while stopFlag is clear. PlayMouth starts the chain and StopMouth
 * ends it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouthController : MonoBehaviour {
  void Awake () {
    SetMouthEnabled(0, true);
    useGUILayout = false;
  }


  void Update () {
    // Clearing the flag before Invoke keeps one pending call at a time; without it, a call would
    // be scheduled every frame.
    if (invokeMouthChange && !stopFlag) {
      invokeMouthChange = false;
      if (index == 0) {
        Invoke("ShowClosedMouth", Random.Range(minTimeBetweenMouths, maxTimeBetweenMouths));
      }
      else {
        Invoke("ShowRandomMouth", Random.Range(minTimeBetweenMouths, maxTimeBetweenMouths));
      }
      // Toggles between 0 and 1: index 1 becomes 2, then 2 % 2 gives 0, so closed and open mouths
      // alternate.
      index = (index += 1) % 2;
    }
  }


  void ShowClosedMouth () {
    if (!stopFlag) {
      SetMouth(0);
    }
  }


  void ShowRandomMouth () {
    if (!stopFlag) {
      // Integer Random.Range excludes the maximum, so with three entries this picks 1 or 2 and
      // never the closed mouth at 0.
      SetMouth(Random.Range(1, mouthsList.Count));
    }
  }


  void SetMouth (int mouthIndex) {
    SetMouthEnabled(previousMouth, false);
    SetMouthEnabled(mouthIndex, true);
    previousMouth = mouthIndex;
    invokeMouthChange = true;
  }


  void SetMouthEnabled (int mouthIndex, bool enabled) {
    state = (MouthState)mouthIndex;
    mouthsList[mouthIndex].SetActive(enabled);
  }


  public void PlayMouth () {
    Random.seed = (int)Time.timeSinceLevelLoad;
    invokeMouthChange = true;
    stopFlag = false;
    SetMouth(0);
  }


  /// <summary>
  /// Uses indices 0 to 2, so mouthsList needs three entries. Invokes still pending are cancelled,
  /// so a PlayMouth soon after starts one chain only.
  /// </summary>
  public void StopMouth () {
    CancelInvoke();
    invokeMouthChange = false;
    stopFlag = true;
    SetMouthEnabled(0, true);
    SetMouthEnabled(2, false);
    SetMouthEnabled(1, false);
    state = MouthState.CLOSE;
  }

  public List<GameObject> mouthsList;
  public float maxTimeBetweenMouths = 3f;
  public float minTimeBetweenMouths = 1f;
  public MouthState state;
  private int previousMouth = 0;
  private int index;
  private bool invokeMouthChange = false;
  private bool stopFlag = false;

  public enum MouthState
  {
    CLOSE,
    OPEN_01,
    OPEN_02
  }
}
