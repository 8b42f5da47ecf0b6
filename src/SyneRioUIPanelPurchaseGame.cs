/*
 * Confirms buying a game with coins already in the balance, showing the price and what would
 * remain, then sends the purchase and reports the result. UpdatePanel fills the texts and stores
 * the game id that ButtonPurchaseClick sends, so it must follow init. Requests use a one-shot
 * handler subscribed to a static callback and removed in the handler itself. Results go to the
 * status panel, history to the feedback panel, and the back key or background tap leads to the
 * purchase failed panel.
 */
using UnityEngine;
using UnityEngine.UI;

//====================================================
public class SyneRioUIPanelPurchaseGame : MonoBehaviour
{ 
    public static SyneRioUIPanelPurchaseGame Instance;
    /// <summary>
    /// Id of the game being bought; empty after init until UpdatePanel sets it.
    /// </summary>
    string _gameID = "";

    public Text textTitle;
    public Text textCoin;
    public Text textWallet;
    public Text textWarnning;
    public Button buttonPurchase;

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
        // On Android the back key opens the purchase failed panel rather than closing.
        if (Application.platform == RuntimePlatform.Android)
        {
            if( Input.GetKeyDown( KeyCode.Escape ) )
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
        _gameID = "";
    }

    //===============================================
    public void Show()
    {
        SyneRioUIManager.Instance.ShowPanel(gameObject);
    }

    //===============================================
    // 界面更新
    //===============================================
    public void UpdatePanel(SyneRioGameInfo info, double userCoins)
    {
        // The remainder is a plain difference: a balance of 10 and a price of 3 show 7 remaining.
        // A price above the balance shows as a negative remainder.
        double remainingCoins = userCoins - info.price;
        textTitle.text = info.name;
        textCoin.text = info.price.ToString();
        textWallet.text = "余额： " + userCoins + "豚鼠币";
        textWarnning.text = "使用" + info.price + "豚鼠币，剩余" + remainingCoins + "豚鼠币";

        // Stored after the texts; this is the id ButtonPurchaseClick sends.
        _gameID = info.id;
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
        SyneRio.OnPurchaseGameResponse += OnUIPurchaseGameResponse;
        // The handler subscribes before the request and removes itself once the purchase answer
        // arrives.
        SyneRioService.Instance.PurchaseGame(_gameID, SyneRio.OnPurchaseGameResponse);
    }

    //===============================================
    public void ButtonFeedbackClick()
    {
        SyneRioUIManager.OnPurchaseHistoryResponse += OnUIPurchaseHistoryResponse;
        // Requests purchase history with arguments 0 and 10; the feedback panel opens only on
        // success.
        SyneRioService.Instance.GetPurchaseHistory(0, 10, SyneRioUIManager.OnPurchaseHistoryResponse);
    }

    //===============================================
    // 获取反馈结果
    //===============================================
    void OnUIPurchaseHistoryResponse(SyneRioPurchaseHistoryResponse response)
    {
        SyneRioUIManager.OnPurchaseHistoryResponse -= OnUIPurchaseHistoryResponse;
        // On failure nothing is shown and this panel stays open.
        if (response.OKRequest() == true)
        {
            SyneRioUIPanelFeedback.Instance.init();
            SyneRioUIPanelFeedback.Instance.items = response.items;
            SyneRioUIPanelFeedback.Instance.UpdateComboBoxItems();
            SyneRioUIPanelFeedback.Instance.Show();
        }
    }

    //===============================================
    void OnUIPurchaseGameResponse(SyneRioPurchaseGameResponse response)
    {
        SyneRio.OnPurchaseGameResponse -= OnUIPurchaseGameResponse;
        // Success shows only a title; an already-owned game and other failures each get their own
        // title and message.
        if (response.OKRequest() == true)
        {
            SyneRioUIPanelPurchaseStatus.Instance.init();
            SyneRioUIPanelPurchaseStatus.Instance.textTitle.text = "商品购买成功";
            SyneRioUIPanelPurchaseStatus.Instance.textContent.text = "";
            SyneRioUIPanelPurchaseStatus.Instance.Show();
        }
        else
        {
            if (response.errCode == SyneRioErrCode.GAME_ALREADY_HAS)
            {
                SyneRioUIPanelPurchaseStatus.Instance.init();
                SyneRioUIPanelPurchaseStatus.Instance.textTitle.text = "购买失败";
                SyneRioUIPanelPurchaseStatus.Instance.textContent.text = "您已购买过此游戏";
                SyneRioUIPanelPurchaseStatus.Instance.Show();
            }
            else
            {
                SyneRioUIPanelPurchaseStatus.Instance.init();
                SyneRioUIPanelPurchaseStatus.Instance.textTitle.text = "支付失败";
                SyneRioUIPanelPurchaseStatus.Instance.textContent.text = "错误代码：" + response.errCode;
                SyneRioUIPanelPurchaseStatus.Instance.Show();
            }
        }
    }
}
