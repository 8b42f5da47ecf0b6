/*
 * Shows the order screen for a game when the balance needs a top-up, then places the order and
 * reports the outcome. UpdatePanel fills the texts and stores the game id that ButtonPurchaseClick
 * sends, so it must run after init and before a purchase. Each request subscribes a one-shot
 * handler to a static callback and passes that callback to the service. The handler unsubscribes
 * when the answer comes. Order results go to the purchase status panel and purchase history goes
 * to the feedback panel. The back key or a background tap leads to the purchase failed panel.
 */
using UnityEngine;
using UnityEngine.UI;

//====================================================
public class SyneRioUIPanelOrderGame : MonoBehaviour
{ 
    public static SyneRioUIPanelOrderGame Instance;
    /// <summary>
    /// Id of the game being ordered; empty after init until UpdatePanel stores one.
    /// </summary>
    string _gameID = "";

    public Text textTitle;
    public Text textCoin;
    public Text textWallet;
    public Text textWarnning;
    public Text textPurchaseButton;
    public Button buttonPurchase;

    /// <summary>
    /// Holds the busy indicator; while it is active, Update spins imageIcon.
    /// </summary>
    public Image imageProcess;
    public Image imageIcon;

    //===============================================
    // 全局函数
    //===============================================
    void Awake()
    {
        Instance = this;
    }

    //===============================================
    void Update()
    {
        if (imageProcess.IsActive() == true)
        {
            // Spins 300 degrees per second about the z axis; scaling by Time.deltaTime keeps the
            // speed independent of frame rate.
            imageIcon.transform.Rotate( new Vector3( 0.0f, 0.0f, 1.0f ), Time.deltaTime * 300);
        }

        // On Android the back key does not simply close the panel; it opens the purchase failed
        // panel instead.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SyneRioUIPanelPurchaseFailed.Instance.init();
                SyneRioUIPanelPurchaseFailed.Instance.Show();
            }
        }
    }

    //===============================================
    public void init()
    {
        textTitle.text = "";
        textCoin.text = "";
        textWallet.text = "";
        textWarnning.text = "";
        // Default button label, replaced by the real fee once UpdatePanel runs.
        textPurchaseButton.text = "使用支付宝充值1.99元";
        ShowProcessEffect(false);
        _gameID = "";
    }

    //===============================================
    public void Show()
    {
        SyneRioUIManager.Instance.ShowPanel(gameObject);
    }

    //===============================================
    public void ShowProcessEffect(bool show)
    {
        imageProcess.gameObject.SetActive(show);
        // The rotation resets on both show and hide, so the spinner always starts upright.
        imageIcon.transform.rotation = Quaternion.identity;
    }    

    //===============================================
    // 界面更新
    //===============================================
    public void UpdatePanel(SyneRioGameInfo info, double userCoins, double requireCoins, double totalFee)
    {
        _gameID = info.id;
        // Both branches set the same fields and differ only in the warning. With userCoins 5 and
        // requireCoins 3, it says 5 coins are used and 3 must be topped up. A balance of 0 or less
        // mentions only the 3 to top up.
        if (userCoins > 0)
        {         
            textTitle.text = info.name;
            textCoin.text = info.price.ToString();
            textWallet.text = "余额： " + userCoins + "豚鼠币";
            textWarnning.text = "使用" + userCoins + "豚鼠币，还需充值" + requireCoins + "豚鼠币";
            textPurchaseButton.text = "使用支付宝充值" + totalFee + "元";
        }
        else
        {
            textTitle.text = info.name;
            textCoin.text = info.price.ToString();
            textWallet.text = "余额： " + userCoins + "豚鼠币";
            textWarnning.text = "还需充值" + requireCoins + "豚鼠币";
            textPurchaseButton.text = "使用支付宝充值" + totalFee + "元";
        }
    }

    //===============================================
    public void ButtonBGClick()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer )
        {
            SyneRioUIPanelPurchaseFailed.Instance.init();
            SyneRioUIPanelPurchaseFailed.Instance.Show();
        }
    }

    //===============================================
    public void ButtonPurchaseClick()
    {
        // One-shot subscription: OnUIOrderGameResponse removes itself when the order answer
        // arrives.
        SyneRio.OnOrderGameResponse += OnUIOrderGameResponse;
        SyneRioService.Instance.OrderGame(_gameID, SyneRio.OnOrderGameResponse);
    }

    //===============================================
    public void ButtonFeedbackClick()
    {
        SyneRioUIManager.OnPurchaseHistoryResponse += OnUIPurchaseHistoryResponse;
        // Requests purchase history with arguments 0 and 10; the feedback panel opens only if this
        // succeeds.
        SyneRioService.Instance.GetPurchaseHistory(0, 10, SyneRioUIManager.OnPurchaseHistoryResponse);
    }

    //===============================================
    // 获取反馈结果
    //===============================================
    void OnUIPurchaseHistoryResponse(SyneRioPurchaseHistoryResponse response)
    {
        SyneRioUIManager.OnPurchaseHistoryResponse -= OnUIPurchaseHistoryResponse;
        // On a failed request nothing is shown and this panel stays open.
        if (response.OKRequest() == true)
        {
            SyneRioUIPanelFeedback.Instance.init();
            // The items are assigned after init and before UpdateComboBoxItems and Show are
            // called.
            SyneRioUIPanelFeedback.Instance.items = response.items;
            SyneRioUIPanelFeedback.Instance.UpdateComboBoxItems();
            SyneRioUIPanelFeedback.Instance.Show();
        }
    }

    //===============================================
    void OnUIOrderGameResponse(SyneRioOrderGameResponse response)
    {
        SyneRio.OnOrderGameResponse -= OnUIOrderGameResponse;
        if (response.OKRequest() == true)
        {
            SyneRioUIPanelPurchaseStatus.Instance.init();
            SyneRioUIPanelPurchaseStatus.Instance.textTitle.text = "商品购买成功";
            SyneRioUIPanelPurchaseStatus.Instance.textContent.text = "你已成功充值豚鼠币并购买商品";
            SyneRioUIPanelPurchaseStatus.Instance.Show();
        }
        else
        {
            // An already-owned game gets its own message; every other failure shows the error
            // code.
            if (response.errCode == SyneRioErrCode.GAME_ALREADY_HAS)
            {
                SyneRioUIPanelPurchaseStatus.Instance.init();
                SyneRioUIPanelPurchaseStatus.Instance.textTitle.text = "商品购买失败";
                SyneRioUIPanelPurchaseStatus.Instance.textContent.text = "您已购买过此游戏";
                SyneRioUIPanelPurchaseStatus.Instance.Show();
            }
            else
            {
                SyneRioUIPanelPurchaseStatus.Instance.init();
                SyneRioUIPanelPurchaseStatus.Instance.textTitle.text = "商品购买失败";
                SyneRioUIPanelPurchaseStatus.Instance.textContent.text = "错误代码：" + response.errCode;
                SyneRioUIPanelPurchaseStatus.Instance.Show();
            }
        }
    }
}
