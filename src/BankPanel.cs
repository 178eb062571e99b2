/*
 * Shows a bank panel with a coin count and a back button, using a fade and a move animation.
 * ShowPanel stores a callback, places the back button and plays the fade-in and then the move-in.
 * HidePanel runs both closing animations at once. Only after both finish is the panel hidden and
 * the stored callback run.
 */
using UnityEngine;
using System;

public class BankPanel : SGButton {

    public SGObject buttonsBox;

    public SGButton backButton;

    public SGLabel moneyLabel;


    public SGImage shadowImage;

    private SGFadeAnimation fadeIn;
    private SGFadeAnimation fadeOut;
    private SGMoveAnimation moveIn;
    private SGMoveAnimation moveOut;

    private bool isHiding;
    private int hideMonitor;

    /// <summary>
    /// Starts as an empty action, so animHidden has something to call before ShowPanel supplies
    /// one.
    /// </summary>
    private Action hideAction = () => { };

    void Awake() {
        useGUILayout = false;
    }

    public override void Init() {
        if (!properties.initialized) {
            moveIn = (SGMoveAnimation)SGAnimation.GetAnimation(this.FindChild<SGImage>("0_box_Bank").gameObject, "movein");
            moveOut = (SGMoveAnimation)SGAnimation.GetAnimation(this.FindChild<SGImage>("0_box_Bank").gameObject, "moveout");
            // Both closing animations report to animHidden, which is why hideMonitor starts at 2.
            moveOut.endAnimationAction = () => {
                animHidden();
            };

            fadeIn = (SGFadeAnimation)SGAnimation.GetAnimation(shadowImage.gameObject, "fadein");
            fadeIn.endAnimationAction = () => {
                moveIn.PlayAnimation();
            };

            fadeOut = (SGFadeAnimation)SGAnimation.GetAnimation(shadowImage.gameObject, "fadeout");
            fadeOut.endAnimationAction = () => {
                animHidden();
            };

            base.Init();

            //  BACK BUTTON
            backButton.OnClickAction = (eventDown, eventUp) => {
                SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);


                if (!isHiding) {
                    HidePanel();
                }
            };

            // The panel is marked as not showable until ShowPanel runs.
            properties.canShow = false;
        }
    }

    /// <summary>
    /// endAction runs once, after both hide animations end. backPosition moves the back button, and
    /// UpdateSGObject applies the new position.
    /// </summary>
    public void ShowPanel(Action endAction, Vector2 backPosition) {
        hideAction = endAction;

        properties.canShow = true;

        isHiding = false;

        UpdateMoney();

        backButton.SetPosition(backPosition);
        backButton.UpdateSGObject();

        Show();

        fadeIn.PrepareAnimation();
        moveIn.PrepareAnimation();

        fadeIn.PlayAnimation();



        InitPrizes();

    }

    public void HidePanel() {
        isHiding = true;
        // For example, the first animation to end drops the count from 2 to 1, and the second
        // drops it to 0, which hides the panel and runs hideAction.
        hideMonitor = 2;

        moveOut.PrepareAnimation();
        fadeOut.PrepareAnimation();

        moveOut.PlayAnimation();
        fadeOut.PlayAnimation();
    }

    private void animHidden() {
        --hideMonitor;

        if (hideMonitor == 0) {
            Hide();

            // The null check covers a null endAction passed to ShowPanel.
            if (hideAction != null) {
                hideAction();
            }

            properties.canShow = false;
        }
    }

    private void UpdateMoney() {
        moneyLabel.SetText(GameInfoController.Instance.Coins);
        moneyLabel.UpdateSGObject();
    }

    private void InitPrizes() {
        for (int i = 0; i < 6; ++i) {
            Debug.Log("Creo boton del banco: " + i);
        }
    }
}
