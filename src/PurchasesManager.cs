/*
 * Connects one scene-persistent in-app billing client at startup, reads prices and currency for
 * five fixed products once the connection succeeds, and runs purchases of those products for the
 * shop. Awake calls Init, which subscribes OnConnectFinished and then calls Connect; on success
 * GetProducts fills the product and cost fields. BuyProduct attaches one handler per product type
 * to OnPurchaseFinished and then starts the purchase. That handler unsubscribes itself, consumes
 * the product, stores receipt data in PersistentDataObject and notifies the shop panel. While the
 * client is disconnected, BuyProduct only reconnects, so the player has to ask again.
 */
using UnityEngine;
using SmartLocalization;

public class PurchasesManager : MonoBehaviour 
{
    #region Members
    /// <summary>
    /// Store product IDs, each passed to GetProductById in GetProducts and to Purchase in
    /// BuyProduct, so they must match the IDs configured in the store.
    /// </summary>
    public string starterPackId = "com.cg.starterpack";
    public string gems1Id = "com.cg.gems1";
    public string gems2Id = "com.cg.gems2";
    public string gems3Id = "com.cg.gems3";
    public string gems4Id = "com.cg.gems4";

    /// <summary>
    /// Selects which ID BuyProduct purchases and which result handler it attaches.
    /// </summary>
    public enum PURCHASES_TYPES {STARTER_PACK, GEMS1, GEMS2, GEMS3, GEMS4};

    /// <summary>
    /// Reserved Android static test IDs: buying one of these returns a fixed purchased, canceled,
    /// refunded or unavailable result without a real charge.
    /// </summary>
    public const string testPurchased = "android.test.purchased";
    public const string testCanceled = "android.test.canceled";
    public const string testRefunded = "android.test.refunded";
    public const string testUnavailable = "android.test.item_unavailable";

    /// <summary>
    /// Set by GetProducts after a successful connection and hidden from the Inspector because the
    /// store supplies them.
    /// </summary>
    [HideInInspector]
    public UM_InAppProduct starterPackProduct;
    [HideInInspector]
    public UM_InAppProduct gems1Product;
    [HideInInspector]
    public UM_InAppProduct gems2Product;
    [HideInInspector]
    public UM_InAppProduct gems3Product;
    [HideInInspector]
    public UM_InAppProduct gems4Product;

    /// <summary>
    /// Copied from each product's ActualPriceValue in GetProducts; they stay 0 until billing has
    /// connected successfully.
    /// </summary>
    [HideInInspector]
    public float starterPackCost;
    [HideInInspector]
    public float gems1Cost;
    [HideInInspector]
    public float gems2Cost;
    [HideInInspector]
    public float gems3Cost;
    [HideInInspector]
    public float gems4Cost;

    /// <summary>
    /// Taken only from gems1Product in GetProducts, with a USD fallback when the store reports an
    /// empty code.
    /// </summary>
    public string currencyCode;

    /// <summary>
    /// Set by the first Awake; later copies destroy themselves, so callers always reach the object
    /// that owns the billing subscriptions.
    /// </summary>
    public static PurchasesManager instance;
    #endregion

    #region Singleton
    void Awake ()
    {
        //Check if instance already exists
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;

            //Sets this to not be destroyed when reloading scene
            DontDestroyOnLoad(gameObject);

            // Init runs only for the surviving instance, so the connect callback is subscribed
            // once and not again when a scene reload creates a duplicate.
            Init();
        }
        //If instance already exists and it's not this:
        else if (instance != this)
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a PurchasesManager.
            Destroy (gameObject);    
    }
    #endregion

    #region Inits
    private void Init()
    {
        Utils.Log("Initializing Billing 1");

        // The subscription comes before Connect so the connection result has a listener. It is
        // never removed, so a reconnect started by BuyProduct also ends in OnConnectFinished and
        // reloads the products.
        UM_InAppPurchaseManager.Client.OnServiceConnected += OnConnectFinished;
        UM_InAppPurchaseManager.Client.Connect();

        Utils.Log("Initializing Billing 2");
    }

    /// <summary>
    /// Called only from OnConnectFinished after a successful connection; it copies each product's
    /// price and a shared currency code into the public fields.
    /// </summary>
    private void GetProducts()
    {
        starterPackProduct = UM_InAppPurchaseManager.GetProductById(starterPackId);
        gems1Product = UM_InAppPurchaseManager.GetProductById(gems1Id);
        gems2Product = UM_InAppPurchaseManager.GetProductById(gems2Id);
        gems3Product = UM_InAppPurchaseManager.GetProductById(gems3Id);
        gems4Product = UM_InAppPurchaseManager.GetProductById(gems4Id);

        starterPackCost = starterPackProduct.ActualPriceValue;
        gems1Cost = gems1Product.ActualPriceValue;
        gems2Cost = gems2Product.ActualPriceValue;
        gems3Cost = gems3Product.ActualPriceValue;
        gems4Cost = gems4Product.ActualPriceValue;

        currencyCode = gems1Product.CurrencyCode;

        // Example: if the store gives gems1 an empty currency code, currencyCode becomes USD while
        // the five costs keep the store's values.
        if(currencyCode.Length == 0)
        {
            currencyCode = "USD";
        }
    }
    #endregion

    #region PurchaseCallbacks
    /// <summary>
    /// Serves both the first Connect in Init and any reconnect from BuyProduct; on failure nothing
    /// is loaded and the product fields keep what they held.
    /// </summary>
    private void OnConnectFinished(UM_BillingConnectionResult result) 
    {
        Utils.Log("Billing Connection Finished:" + result.message);

        if (result.isSuccess) 
        {
            Utils.Log("Billing Connected");
            GetProducts();
        }
        else
        {
            Utils.Log("Billing Not Connected");
        }
    }

	/// <summary>
	/// Removing itself first makes the handler run for one OnPurchaseFinished result, so the next
	/// BuyProduct call can attach it again without a double call. It does not compare
	/// result.product with starterPackId, so it reacts to whichever purchase result arrives next.
	/// </summary>
	private void OnStartedPackPurchased(UM_PurchaseResult result) 
    {
    	UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnStartedPackPurchased;
        if(result.isSuccess) 
        {
            // Consuming and receipt storage happen only when Google purchase data is present,
            // while the shop panel is notified on any success. Each handler writes these same four
            // keys.
            if(result.Google_PurchaseInfo != null)
            {
                // Consuming makes the product purchasable again on Google Play.
                UM_InAppPurchaseManager.Client.Consume(result.product);
                Utils.Log("Product " + result.product.id + " purchase Success");
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceiptSignature, result.Google_PurchaseInfo.Signature);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionID, result.Google_PurchaseInfo.OrderId);
                PersistentDataObject.instance.SetString(STRING_PARAMS.productID, result.product.id);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceipt, result.Google_PurchaseInfo.OriginalJson);
            }

            GUIManagerMenu.instance.shopPanelScript.OnStarterPackBought();
      
        }
    	else
    	{
    		// On failure nothing is granted and the shop panel is not called.
    		Utils.Log("Product " + result.product.id + " purchase Failed");
    	}
    }
	
	/// <summary>
	/// Same flow as the starter pack handler, ending in the shop panel's first gems callback.
	/// </summary>
	private void OnFirstGemsPurchased(UM_PurchaseResult result) 
    {
    	UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnFirstGemsPurchased;
        if(result.isSuccess) 
        {
            if(result.Google_PurchaseInfo != null)
            {
                UM_InAppPurchaseManager.Client.Consume(result.product);
                Utils.Log("Product " + result.product.id + " purchase Success");
                Utils.Log("ProductID: " + result.product.id);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceiptSignature, result.Google_PurchaseInfo.Signature);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionID, result.Google_PurchaseInfo.OrderId);
                PersistentDataObject.instance.SetString(STRING_PARAMS.productID, result.product.id);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceipt, result.Google_PurchaseInfo.OriginalJson);
            }

            GUIManagerMenu.instance.shopPanelScript.OnFirstGemsBought();

        }
    	else
    	{
    		Utils.Log("Product " + result.product.id + " purchase Failed");
    	}
    }
	
	/// <summary>
	/// Same flow, except that success is logged before the Google data check, so it is logged even
	/// when no receipt is stored.
	/// </summary>
	private void OnSecondGemsPurchased(UM_PurchaseResult result) 
    {
    	UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnSecondGemsPurchased;
        if(result.isSuccess) 
        {
            Utils.Log("Product " + result.product.id + " purchase Success");
            if(result.Google_PurchaseInfo != null)
            {
                UM_InAppPurchaseManager.Client.Consume(result.product);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceiptSignature, result.Google_PurchaseInfo.Signature);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionID, result.Google_PurchaseInfo.OrderId);
                PersistentDataObject.instance.SetString(STRING_PARAMS.productID, result.product.id);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceipt, result.Google_PurchaseInfo.OriginalJson);
            }

            GUIManagerMenu.instance.shopPanelScript.OnSecondGemsBought();
        
        }
    	else
    	{
    		Utils.Log("Product " + result.product.id + " purchase Failed");
    	}
    }
	
	/// <summary>
	/// Same flow as the other handlers for the third gems pack.
	/// </summary>
	private void OnThirdGemsPurchased(UM_PurchaseResult result) 
    {
    	UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnThirdGemsPurchased;
        if(result.isSuccess) 
        {
            if(result.Google_PurchaseInfo != null)
            {
                UM_InAppPurchaseManager.Client.Consume(result.product);
                Utils.Log("Product " + result.product.id + " purchase Success");
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceiptSignature, result.Google_PurchaseInfo.Signature);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionID, result.Google_PurchaseInfo.OrderId);
                PersistentDataObject.instance.SetString(STRING_PARAMS.productID, result.product.id);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceipt, result.Google_PurchaseInfo.OriginalJson);
            }

            GUIManagerMenu.instance.shopPanelScript.OnThirdGemsBought();

        }
    	else
    	{
    		Utils.Log("Product " + result.product.id + " purchase Failed");
    	}
    }
	
	/// <summary>
	/// Same flow as the other handlers for the fourth gems pack.
	/// </summary>
	private void OnFourthGemsPurchased(UM_PurchaseResult result) 
    {
    	UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnFourthGemsPurchased;
        if(result.isSuccess) 
        {
            if(result.Google_PurchaseInfo != null)
            {
                UM_InAppPurchaseManager.Client.Consume(result.product);
                Utils.Log("Product " + result.product.id + " purchase Success");
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceiptSignature, result.Google_PurchaseInfo.Signature);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionID, result.Google_PurchaseInfo.OrderId);
                PersistentDataObject.instance.SetString(STRING_PARAMS.productID, result.product.id);
                PersistentDataObject.instance.SetString(STRING_PARAMS.transactionReceipt, result.Google_PurchaseInfo.OriginalJson);
            }

            GUIManagerMenu.instance.shopPanelScript.OnFourthGemsBought();
        }
    	else
    	{
    		Utils.Log("Product " + result.product.id + " purchase Failed");
    	}
    }
    #endregion

    #region PublicMeths
    /// <summary>
    /// The handler is attached before Purchase so a listener exists when the result arrives. When
    /// disconnected, nothing is bought and the caller gets no failure signal; only Connect is
    /// retried.
    /// </summary>
    public void BuyProduct(PURCHASES_TYPES type)
    {
        if (UM_InAppPurchaseManager.Client.IsConnected) 
        {
            // A value outside the five cases matches nothing and starts no purchase.
            switch(type)
            {
                case PURCHASES_TYPES.STARTER_PACK:
                    UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnStartedPackPurchased;
                    Utils.Log("Trying to buy product: " + starterPackId);
                    UM_InAppPurchaseManager.Client.Purchase(starterPackId);
                    break;
                case PURCHASES_TYPES.GEMS1:
                    UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnFirstGemsPurchased;
                    Utils.Log("Trying to buy product: " + gems1Id);
                    UM_InAppPurchaseManager.Client.Purchase(gems1Id);
                    break;
                case PURCHASES_TYPES.GEMS2:
                    UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnSecondGemsPurchased;
                    Utils.Log("Trying to buy product: " + gems2Id);
                    UM_InAppPurchaseManager.Client.Purchase(gems2Id);
                    break;
                case PURCHASES_TYPES.GEMS3:
                    UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnThirdGemsPurchased;
                    Utils.Log("Trying to buy product: " + gems3Id);
                    UM_InAppPurchaseManager.Client.Purchase(gems3Id);
                    break;
                case PURCHASES_TYPES.GEMS4:
                    UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnFourthGemsPurchased;
                    Utils.Log("Trying to buy product: " + gems4Id);
                    UM_InAppPurchaseManager.Client.Purchase(gems4Id);
                    break;
            }
        }
        else
        {
            Utils.Log("User Not Conected (Not Bought)");
            Utils.Log("Trying to Conect Billing");

            UM_InAppPurchaseManager.Client.Connect();
        }   
    }

    /// <summary>
    /// Passes straight to the billing client without the connection check that BuyProduct and
    /// RestorePurchases make.
    /// </summary>
    public bool IsProductPurchased(string productId)
    {
        return UM_InAppPurchaseManager.Client.IsProductPurchased(productId);
    }

    /// <summary>
    /// Does nothing while disconnected and, unlike BuyProduct, does not try to reconnect.
    /// </summary>
    public void RestorePurchases()
    {
        if (UM_InAppPurchaseManager.Client.IsConnected)
        {
            UM_InAppPurchaseManager.Client.RestorePurchases();
        }

    }
    #endregion
}
