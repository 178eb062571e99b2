/*
 * Tracks the skulls the player collects toward a daily chest and drives its button, progress bar
 * and countdown, keeping GameManager's copies of the count and flags in step. The chest moves
 * between locked (countdown shown), unlocked (bar fills as AddSkulls is called) and activated
 * (full, pulsing and clickable). OnEnable calls CheckIfUnlocked to choose the state, and the
 * CheckTime coroutine unlocks the chest when GameManager.nextSkullChestUnlock passes. Clicking an
 * activated chest runs SkullChestOpened, which sets the next unlock to the coming 15:00, locks the
 * chest, schedules an Android notification and restarts the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using DG.Tweening;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Enums;

public class SkullsChestManager : MonoBehaviour 
{
    #region Members
    public Button skullChestButton;
    public Text skullInfo;
    public Image skullFill;
    public Sprite notFullSprite;
    public Sprite fullSprite;
    public GameObject progressBar;
    public GameObject unlockLabel;
    public Text timeUnlock;
    public AudioClip skullChestSound;

    [Header("")]
    public int skullsGained;
    public bool isActive;
    public bool isCompleted;
    /// <summary>
    /// Cap for skullsGained; AddSkulls clamps to it, and reaching it activates the chest.
    /// </summary>
    public int maxSkulls = 50;
    public System.DateTime lastOpened;
    /// <summary>
    /// Awake sets this to 15:00 today, and SkullChestOpened recomputes it when the chest is opened.
    /// </summary>
    System.DateTime unlockTime;

    public Image skullChestImage;
    public Sprite skullChestOn;
    public Sprite skullChestOff;
    public Sprite skullChestUnlocked;

    /// <summary>
    /// Kept so ActivateSkullChest and LockSkullChest can kill the running pulse before starting
    /// another or resetting the scale.
    /// </summary>
    Sequence scaleTween;

    public static SkullsChestManager instance;
    #endregion

    #region MonoBehaviour
    void Awake () 
    {
        //Check if instance already exists
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;

            //Sets this to not be destroyed when reloading scene
            DontDestroyOnLoad(gameObject);

            // Only the surviving instance sets this, at 15:00 on the current day.
            unlockTime = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 15, 0, 0);
        }
        //If instance already exists and it's not this:
        else if (instance != this)
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a SkullsChestManager.
            Destroy(gameObject);    
    }
	
    /// <summary>
    /// Runs on every enable, so state and countdown are rebuilt here; OnDisable stops all
    /// coroutines, so the countdown resumes only through this check.
    /// </summary>
    void OnEnable()
    {
        Utils.Log("Time: " + System.DateTime.Now.ToString());
        CheckIfUnlocked();
    }
    
    void OnDisable()
    {
        StopAllCoroutines();
    }
    #endregion

    #region PublicMeths
    /// <summary>
    /// Example with maxSkulls 50: 45 held plus 10 gives 55, clamped to 50, isCompleted becomes true
    /// and the chest activates. A negative amount lowers the count and is not clamped at zero.
    /// </summary>
    public void AddSkulls(int skulls)
    {
        skullsGained += skulls;

        if(skullsGained >= maxSkulls)
        {
            skullsGained = maxSkulls;
            isCompleted = true;
            // Activation comes before UpdateSkullAmount; isCompleted is already true, so that call
            // keeps the full sprite set here.
            ActivateSkullChest();
        }

        GameManager.instance.skullsGained = skullsGained;
        GameManager.instance.UpdateSkullsGainedInfo();

        UpdateSkullAmount(skullsGained);

        GameManager.instance.UpdateSkullChestInfo();
    }

    public void UpdateSkullAmount(int amount)
    {
        skullInfo.text = amount.ToString() + "/" + maxSkulls.ToString();
        skullFill.fillAmount = GetSkullsFill();

        if(isCompleted == false)
        {
            skullFill.sprite = notFullSprite;
        }
    }

    /// <summary>
    /// The float cast avoids integer division: 20 of 50 gives 0.4 rather than 0.
    /// </summary>
    public float GetSkullsFill()
    {
        return ((float)skullsGained/maxSkulls);
    }
    #endregion

    #region LogicMeths
    /// <summary>
    /// The chest shows unlocked when skulls are held, no chest has been opened yet, or the unlock
    /// time has passed; otherwise it is locked and the countdown starts.
    /// </summary>
    private void CheckIfUnlocked()
    {
        Utils.Log("CheckIfUnlocked");
        Utils.Log(System.DateTime.Now.ToString());
        Utils.Log(GameManager.instance.nextSkullChestUnlock.ToString());

        if(skullsGained > 0 || !GameManager.instance.firstSkullChestOpened || System.DateTime.Compare(System.DateTime.Now, GameManager.instance.nextSkullChestUnlock) >= 0)
        {
            Utils.Log("SkullChestUnlocked");
            // Brings the local count to GameManager's stored count: 0 here and 30 stored adds 30,
            // while a lower stored value subtracts.
            AddSkulls(GameManager.instance.skullsGained - skullsGained);
            UnlockSkullChest();

            // UnlockSkullChest clears isCompleted and sets the not-full sprite, so a full chest
            // has to be activated again here.
            if(skullsGained >= maxSkulls)
            {
                ActivateSkullChest();
            }
        }
        else
        {
            // Both branches lock the chest and start the countdown; only the log text differs.
            if(System.DateTime.Compare(System.DateTime.Now, GameManager.instance.nextSkullChestUnlock) < 0)
            {
                Utils.Log("SkullChestLocked");
                LockSkullChest();

                StartCoroutine(CheckTime());
            }
            else
            {
                Utils.Log("SkullChestLocked2");
                LockSkullChest();

                StartCoroutine(CheckTime());
            }
        }
    }

    /// <summary>
    /// Once a second, 3 h 5 min 9 s left shows as 03:05:09, and the Days part of the span is not
    /// shown. When the time has passed, it unlocks the chest and stops every coroutine on this
    /// component, which ends this loop at its next yield.
    /// </summary>
    IEnumerator CheckTime()
    {
        var wait = new WaitForSeconds(1f);

        while(true)
        {
            if(System.DateTime.Compare(System.DateTime.Now, GameManager.instance.nextSkullChestUnlock) < 0)
            {
                System.TimeSpan time = GameManager.instance.nextSkullChestUnlock - System.DateTime.Now;
                string hours;
                if(time.Hours < 10)
                    hours = '0' + time.Hours.ToString();
                else
                    hours = time.Hours.ToString();

                string minutes;
                if(time.Minutes < 10)
                    minutes = '0' + time.Minutes.ToString();
                else
                    minutes = time.Minutes.ToString();


                string seconds;
                if(time.Seconds < 10)
                    seconds = '0' + time.Seconds.ToString();
                else
                    seconds = time.Seconds.ToString();

                timeUnlock.text = hours + ":" + minutes + ":" + seconds;
            }
            else
            {
                Utils.Log(GameManager.instance.nextSkullChestUnlock.ToString());
                Utils.Log("00:00:00");
                timeUnlock.text = "00:00:00";
                UnlockSkullChest();
                StopAllCoroutines();
            }
            yield return wait;
        }
    }

    /// <summary>
    /// Shows the progress bar and marks the chest active but not complete; skullsGained is left as
    /// it is.
    /// </summary>
    public void UnlockSkullChest()
    {
        skullChestImage.sprite = skullChestUnlocked;
        skullFill.sprite = notFullSprite;
        unlockLabel.SetActive(false);
        progressBar.SetActive(true);
        isActive = true;
        isCompleted = false;
        GameManager.instance.skullChestUnlocked = true;
        GameManager.instance.UpdateSkullChestInfo();
    }

    /// <summary>
    /// Stops the pulse and resets the scale it may have left behind, zeroes the count here and in
    /// GameManager, and removes click listeners so the button opens nothing.
    /// </summary>
    public void LockSkullChest()
    {
        skullChestImage.sprite = skullChestOff;

        if(scaleTween != null)
        {
            scaleTween.Kill();
        }

        skullChestButton.transform.localScale = Vector3.one;
        skullsGained = 0; 

        GameManager.instance.skullsGained = 0;
        GameManager.instance.UpdateSkullsGainedInfo();

        UpdateSkullAmount(skullsGained);

        skullChestButton.onClick.RemoveAllListeners();
        unlockLabel.SetActive(true);
        progressBar.SetActive(false);
        isActive = false;
        isCompleted = false;
        GameManager.instance.skullChestUnlocked = false;
        GameManager.instance.UpdateSkullChestInfo();
    }

    /// <summary>
    /// StopAllCoroutines ends any countdown, so CheckTime cannot run UnlockSkullChest and clear
    /// isCompleted while the chest waits to be opened.
    /// </summary>
    public void ActivateSkullChest() 
    {
        StopAllCoroutines();

        skullChestImage.sprite = skullChestOn;

        if(scaleTween != null)
        {
            scaleTween.Kill();
        }
        // After a 1 s delay the button scales to 1.05 and back over three 0.5 s yoyo loops, and
        // the whole sequence repeats until killed.
        scaleTween = DOTween.Sequence().Append(skullChestButton.transform.DOScale(1.05f, 0.5f).SetDelay(1f).SetLoops(3, LoopType.Yoyo)).SetLoops(-1, LoopType.Yoyo);
        scaleTween.Play();
        skullFill.sprite = fullSprite;

        skullChestButton.onClick.RemoveAllListeners();
        // Listeners were removed first so one tap triggers one opening; SkullChestOpened locks the
        // chest before isActive is cleared.
        skullChestButton.onClick.AddListener(() => 
            {
                GUIManagerMenu.instance.OpenChestPanel(GachaManager.CHEST_TYPES.SKULLS_CHEST, false, false);

                SoundManager.instance.PlayClip(skullChestSound);

                SkullChestOpened();
                isActive = false;
            });
    }

    public void SkullChestOpened()
    {
        skullChestButton.onClick.RemoveAllListeners();

        // Opened at 10:00, the next unlock is 15:00 today; opened at 16:00, it is 15:00 tomorrow.
        unlockTime = System.DateTime.Today.AddHours(15);
        if(System.DateTime.Compare(System.DateTime.Now, unlockTime) < 0)
            GameManager.instance.nextSkullChestUnlock = unlockTime;
        else
            GameManager.instance.nextSkullChestUnlock = unlockTime.AddDays(1);

        if(!GameManager.instance.firstSkullChestOpened)
        {
            GameManager.instance.firstSkullChestOpened = true;
            GameManager.instance.UpdateFirstSkullChest();
        }

        GameManager.instance.UpdateSkullChestInfo();

        lastOpened = System.DateTime.Now;
        Utils.Log("ChestOpened: " + lastOpened);
        LockSkullChest();

        // Seconds until the next unlock, truncated to a whole number and used as the notification
        // delay.
        int nextInterval = (int)(GameManager.instance.nextSkullChestUnlock - System.DateTime.Now).TotalSeconds;

        // Turns literal backslash-n pairs in the localized text into real line breaks.
        string chestNotificationText = LanguageManager.Instance.GetTextValue("NOTIFICATION_SKULL_CHEST").Replace(@"\n", "\n");

        System.TimeSpan delta = new System.TimeSpan(0, 0, nextInterval);

        Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(delta, "Skull Towers", chestNotificationText, Color.white, NotificationIcon.IconBlack, true);

        // Restarts the countdown that ActivateSkullChest stopped.
        StartCoroutine(CheckTime());
    }
    #endregion
}
