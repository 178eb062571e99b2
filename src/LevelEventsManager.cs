/*
 * Shows the lost-battle panel when a level is lost for lack of health or shields, and handles the
 * ways to continue. Awake publishes the component as the static Instance and takes the
 * LostPanelController on the same object. ShowLostPanel reads this level's prices and amounts,
 * picks the life or shield pair from the data's itemType, and wires the panel's coin, video and
 * continue buttons. A successful coin or video purchase goes through AddLifes, which persists,
 * hides the panel and half a second later resets the game. The plain continue button only hides
 * the panel and passes false to onContinue.
 */
using UnityEngine;
using System;

public class LevelEventsManager : MonoBehaviour
{
    /// <summary>
    /// Set by each Awake, so the latest instance replaces any earlier one.
    /// </summary>
    public static LevelEventsManager Instance { get; private set; }

    public LostPanelInfoScriptableObject noHealthData;
    public LostPanelInfoScriptableObject noShielData;

    string currentLevel;
    LostPanelController lostBattleController;
    FBRequestItem requestedType;

    int lifePrice;
    int lifeAmount;
    int shieldPrice;
    int shieldAmount;

    void Awake()
    {
        Instance = this;
        lostBattleController = GetComponent<LostPanelController>();
    }

    public void LostLevelsNoHealth(Action onContinue)
    {
        ShowLostPanel(noHealthData, onContinue);
    }

    public void LostLevelsNoShield(Action onContinue)
    {
        ShowLostPanel(noShielData, onContinue);
    }

    /// <summary>
    ///  Displays the Lost Panel, Setups the prices and sets the callbacks for the different buttons
    /// </summary>
    void ShowLostPanel(LostPanelInfoScriptableObject data, Action onContinue)
    {
        // Needs LevelController to hold level info already; the name is kept for DoRealReload.
        currentLevel = LevelController.GetInstance().GetLevelInfoDetail().logicName;

        lifePrice = LevelInfoController.Instance.GetLifePriceOnGameOver(currentLevel);
        lifeAmount = GameController.GetInstance().playerLifes;
        shieldPrice = LevelInfoController.Instance.GetShieldPriceOnGameOver(currentLevel);
        shieldAmount = LevelInfoController.Instance.GetShieldRecoveredOnGameOver(currentLevel);

        int amount = 0;
        int price = 0;
        requestedType = data.itemType;

        // Any itemType other than Life uses the shield price and amount.
        if(data.itemType == FBRequestItem.Life)
        {
            amount = lifeAmount;
            price = lifePrice;
        }
        else
        {
            amount = shieldAmount;
            price = shieldPrice;
        }

        // Price is captured when the panel is shown, so the coin button charges that value.
        lostBattleController.Setup(data, amount, price,
            () => OnPurchaseWithWithCoins(data, price),
            () => OnPurchaseWithVideo(data),
            () =>
            {
                lostBattleController.Hide();
                onContinue.SafeInvoke(false);
            }
        );
        lostBattleController.Show();
    }

    /// <summary>
    /// Called when we buy lifes or shields with a video
    /// </summary>
    void OnPurchaseWithVideo(LostPanelInfoScriptableObject data)
    {
        Debug.Log("Trying to purchase with video");

        // Success adds the purchase and cancel resumes the time bar; the continue event and the
        // time-bar stop run right after the video starts, before its outcome.
        FakeVideoAdsProvider.Instance.Show(
            () => AddLifes(data),
            CancelledVideoLIfes,
            null
        );

        LevelController.GetInstance().Stage.CallStatusGameEvent("Continue");
        lostBattleController.ChangeTimeState(TimeBarState.STOP);
    }

    void CancelledVideoLIfes()
    {
        lostBattleController.TimeBarHandler(TimeBarState.CONTINUE);
    }

    /// <summary>
    /// Called after we used our coins or watched a video
    /// </summary>
    void AddLifes(LostPanelInfoScriptableObject data)
    {
        // Logs a zero-amount Hearts sink for every item type.
        SkullAnalytics.LogResources(GameAnalyticsSDK.GAResourceFlowType.Sink, 0, SkullAnalytics.ItemType.Game, SkullAnalytics.ItemId.Hearts);

        if (data.itemType == FBRequestItem.Life)
        {
            // Only life purchases change anything here; for shields this method only persists and
            // reloads.
            GameController.GetInstance().UpdateLifesForCurrentLevel(this.lifeAmount);
            LevelController.GetInstance().Stage.getGameGUI().NotifyDamage();
        }

        GameController.GetInstance().CallPersist();
        ReloadLevelWithLastWave();
    }

    /// <summary>
    /// Called when we buy lifes or shields with coins.
    /// </summary>
    void OnPurchaseWithWithCoins(LostPanelInfoScriptableObject data, int price)
    {
        if (GameInfoController.Instance.Coins < price)
        {
            // With too few coins the bank opens and the lost panel stays up.
            FakeBankManager.Instance.Show(null, null);
        }
        else
        {
            SkullAnalytics.ItemId itemId = data.itemType == FBRequestItem.Life ? SkullAnalytics.ItemId.Hearts : SkullAnalytics.ItemId.Shields;
            SkullAnalytics.LogResources(GameAnalyticsSDK.GAResourceFlowType.Sink, price, SkullAnalytics.ItemType.Game, itemId);
            // Coins are deducted and the coin display refreshed before AddLifes persists the game.
            GameInfoController.Instance.Coins -= price;
            LevelController.GetInstance().Stage.getGameGUI().NotifyCoins();
            AddLifes(data);
            LevelController.GetInstance().Stage.CallStatusGameEvent("Continue");
        }
    }

    void ReloadLevelWithLastWave()
    {
        lostBattleController.Hide();
        // Invoke finds DoRealReload by its string name, so renaming that method stops the reload
        // without a compile error.
        Invoke("DoRealReload", .5f);
    }

    void DoRealReload()
    {
        var nextLevelIndex = Utils.GetLevelIndex(currentLevel) + 1;
        // The reload restarts through ResetGame(true); currentLevel is only used for the index
        // computed above it.
        GameController.GetInstance().ResetGame(true);
    }

}
