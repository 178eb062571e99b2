/*
 * Drives a chest-unlock button that offers a coin payment during a cooldown and a video otherwise.
 * The cooldown state is kept in a TimeData asset. Start reads cooldownOn and, if it is set,
 * resumes the countdown through SetButtonDateTime. The countdown coroutine switches the button to
 * coins and stores the end time. It polls until that end time or the reset flag, then switches
 * back to video and clears the saved state. The coin price rises through IncreaseChestPayment, up
 * to maxChestPrice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using VALVAVEL.Atributes;
using System;

/// <summary>
/// The value cast to int picks the sprite in buttonImages, so COINS uses index 0 and VIDEO uses
/// index 1.
/// </summary>
public enum ButtonType
{
    COINS, VIDEO
}

[Serializable]
public class TimeData : ScriptableObject
{
    /// <summary>
    /// cooldownOn is set true when a countdown starts and false when it ends.
    /// </summary>
    public bool cooldownOn, firsTimeFreeGacha, freePrizeAvailable;
    /// <summary>
    /// Zero means no cooldown end is stored, and GetButtonVideoCooldownTime then uses the full
    /// cooldownTime.
    /// </summary>
    public int futureDate;
}
public class ButtonCooldown : MonoBehaviour {

    /// <summary>
    /// Counted in hours; it is multiplied by 3600 to get seconds.
    /// </summary>
    public int cooldownTime;

    public Text priceText;

    public int priceIncrement = 1000;
    public int maxChestPrice = 5000;
    private int _chestPrice = 1000;
    public int chestPrice
    {
        get
        {
            return _chestPrice;
        }
        private set
        {
            // Zero or negative values fall back to 1000.
            _chestPrice = value > 0 ? value : 1000;
        }
    }

    public TimeData savedData;
    public Button videoButton;
    public Sprite[] buttonImages;

    public float timeSacale = 1f;

    private DateTime buttonTime;
    private TimeSpan _currentTime;


    private string _countDownFormat = "{0:00} : {1:00} : {2:00}";


    void Start()
    {
        if (savedData.cooldownOn == true)
        {
            videoButton.onClick.RemoveAllListeners();
            videoButton.onClick.AddListener(GachaPanelController.Instance.OnUnlockChestsNowWithCoins);
            SetButtonDateTime();                           
        }
        else
        {
            videoButton.onClick.RemoveAllListeners();
            videoButton.onClick.AddListener(GachaPanelController.Instance.OnUnlockChestsNowWithVideo);
        }
    }

    // ============> FOR PRODUCTION <============= ///
    public void IncreaseChestPayment()
    {
        // With the defaults the price climbs 1000, 2000, 3000, 4000, 5000. At 4000, 4000 + 1000 >=
        // 5000 clamps to maxChestPrice, and it stays there.
        if(chestPrice + priceIncrement >= maxChestPrice)
        {
            chestPrice = maxChestPrice;
        } else
        {
            chestPrice = chestPrice + priceIncrement;
        }
    }


    public void SetButtonDateTime()
    {
        StartCoroutine(StartCountdownCoroutine(GetButtonVideoCooldownTime(), timeSacale));        
    }

    private TimeSpan GetButtonVideoCooldownTime()
    {
        int cooldown = 0;

        // For example, a cooldownTime of 4 gives 14400 seconds.
        cooldown = cooldownTime * 60 * 60;
    
        // futureDate holds the end in Unix seconds. A resumed cooldown keeps only the remainder
        // (50000 against 46400 now leaves 3600), and none once that end has passed.
        if(savedData.futureDate > 0)
        {
            cooldown = Math.Max(savedData.futureDate - (int)DateTimeOffset.Now.ToUnixTimeSeconds(), 0);
        }

        TimeSpan time = new TimeSpan(0, 0, cooldown);

        return time;
    }


    private IEnumerator StartCountdownCoroutine( TimeSpan target, float _timeScale)
    {
        SwiftButtonType(GachaPanelController.Instance.OnUnlockChestsNowWithCoins, ButtonType.COINS);
        DateTime targetDate = DateTime.Now + target;
        // A resumed cooldown already has an end stored, and keeping it stops a restart from
        // pushing the end later.
        if(savedData.futureDate <= 0)
        {
            savedData.futureDate = (int)new DateTimeOffset(targetDate).ToUnixTimeSeconds();
        }
        
        TimeSpan time = new TimeSpan();


        savedData.cooldownOn = true;

        // The condition is checked before the first wait, so a resetTime left true ends any
        // countdown at once.
        while (DateTime.Now < targetDate && resetTime == false)
        {
            time = targetDate - DateTime.Now;
            _currentTime = time;
            Debug.Log(string.Format(_countDownFormat, time.Hours, time.Minutes, time.Seconds));
            // Polling interval in seconds, 1 by default.
            yield return new WaitForSeconds(_timeScale);
        }
       
        SwiftButtonType(GachaPanelController.Instance.OnUnlockChestsNowWithVideo, ButtonType.VIDEO);
        // Clearing futureDate makes the next countdown use the full cooldownTime again.
        ResetData();
    }


    private void SwiftButtonType(UnityEngine.Events.UnityAction clickAction, ButtonType bType)
    {
        videoButton.onClick.RemoveAllListeners();
        videoButton.onClick.AddListener(clickAction);
        videoButton.image.sprite = buttonImages[(int)bType];

        if(bType == ButtonType.COINS)
        {
            priceText.gameObject.SetActive(true);
            // Shows the price as it is at the moment of the switch.
            priceText.text = chestPrice.ToString();
        }
        else
        {
            priceText.gameObject.SetActive(false);
        }
    }

    private void ResetData()
    {
        savedData.cooldownOn = false;
        savedData.futureDate = 0;
    }


    // ============> FOR TESTING <============= ///
    [Button]
    public void ResetTime()
    {
        resetTime = !resetTime;
    }
    private bool resetTime;
}
