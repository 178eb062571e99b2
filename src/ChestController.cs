/*
 * Plays the chest model's down, up and open clips. After each clip, a coroutine reports to the
 * assigned GamePrizesPanel. WaitForAnimation polls the Animation once per frame until the named
 * clip stops, then runs the given callback. IsOpen can be set by OpenChest, by its completion
 * callback or by ForceFakeOpen. Jump plays a one-shot vertical tween and blocks overlapping jumps.
 */
using UnityEngine;
using System.Collections;

public class ChestController : MonoBehaviour {

    public bool IsOpen { get; private set; }

    public GamePrizesPanel guiBasic;

    public EjectParts ejectParts;

    public LightAnimation lightAnimation;

    private Animation animationChest;

    private SoundController soundController;

	void Awake () {
        useGUILayout = false;
	}

    /// <summary>
    /// If IsOpen is already true when Start runs, the Animation and SoundController lookups are
    /// skipped.
    /// </summary>
    void Start() {

        if (IsOpen) {
            return;
        }

        // The "Model" child must carry the Animation that holds the down_chest, up_chest and
        // open_chest clips.
        animationChest = transform.FindChild("Model").GetComponent<Animation>();

        soundController = GetComponent<SoundController>();

        IsOpen = false;
    }

    public void DownChest() {

        soundController.Play(0, 0);
        
        animationChest.Play("down_chest");

        if (lightAnimation != null) {
            lightAnimation.Reset();
        }
       
        // The panel is told the chest is down only after the down_chest clip stops.
        StartCoroutine(WaitForAnimation("down_chest",
            () => {
                NotifyChestDown();
            })
        );
    }

    public void UpChest() {
        animationChest.Play("up_chest");

        StartCoroutine(WaitForAnimation("up_chest",
            () => {
                // The model is deactivated once up_chest ends, and then the panel is notified.
                animationChest.gameObject.SetActive(false);
                NotifyChestUp();
            })
        );
    }

    public void OpenChest() {
        // IsOpen becomes true as soon as opening starts, not when the clip ends.
        IsOpen = true;

        soundController.Play(0, 1);

        animationChest.Play("open_chest");

        if (lightAnimation != null) {
            lightAnimation.Play();
        }

        if (ejectParts != null) {
            ejectParts.EjectBroken(true);
        }

        StartCoroutine(WaitForAnimation("open_chest", NotifyChestOpen));
    }

    /// <summary>
    /// Waits one frame before the first check, so the action runs at least a frame later even if
    /// clip s never starts.
    /// </summary>
    private IEnumerator WaitForAnimation(string s, System.Action animationAction) {
        do {
            yield return null;
        } while (animationChest.IsPlaying(s));

        if (animationAction != null) {
            animationAction();
        }
    }

    public void setBasicGui(GamePrizesPanel panel) {
        this.guiBasic = panel;
    }

    private void NotifyChestDown() {
        if (guiBasic != null) {
            guiBasic.NotifyShowChest();
        }
    }

    private void NotifyChestUp() {
        if (guiBasic != null) {
            guiBasic.NotifyHideChest();
        }
    }

    private void NotifyChestOpen() {
        IsOpen = true;

        if (guiBasic != null) {
            guiBasic.NotifyOpenChest();
        }
    }

    internal void ForceFakeOpen() {
        IsOpen = true;
    }

    bool isJumping = false;
    /// <summary>
    /// isJumping drops calls while a tween runs and is cleared in the tween's completion callback.
    /// The target is the world y plus chestShakeAmount, applied as a local Y.
    /// </summary>
    internal void Jump(float chestShakeAmount, float chestShakeTime, LeanTweenType chestShakeType)
    {
        if(!isJumping)
        {
            isJumping = true;

            SoundPool.PlaySound("Cofre_Caer", SoundPool.SoundType.GUI);
            LeanTween.moveLocalY(gameObject, transform.position.y + chestShakeAmount, chestShakeTime).setEase(chestShakeType).setOnComplete(() => { isJumping = false; });
        }
    }
}
