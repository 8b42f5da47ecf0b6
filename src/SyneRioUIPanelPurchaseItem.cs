/*
 * Confirms buying an in-game item from the existing coin balance, shows the price and the
 * remainder, then sends the purchase and reports the result. UpdatePanel must run after init
 * because it stores the item object whose fields ButtonPurchaseClick sends. Each request uses a
 * one-shot handler on a static callback. Results go to the status panel, history to the feedback
 * panel, and the back key or background tap leads to the purchase failed panel.
 */
using UnityEngine;
using UnityEngine.UI;

//====================================================
public class SyneRioUIPanelPurchaseItem : MonoBehaviour
{
    public static SyneRioUIPanelPurchaseItem Instance;
    /// <summary>
    /// Item being bought; null after init, so ButtonPurchaseClick needs UpdatePanel to have run
    /// first.
    /// </summary>
    SyneRioItemInfo _item;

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
        // The Android back key routes to the purchase failed panel.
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
        _item = null;
    }

    //===============================================
    public void Show()
    {
        SyneRioUIManager.Instance.ShowPanel(gameObject);
    }

    //===============================================
    // 界面更新
    //===============================================
    public void UpdatePanel(SyneRioItemInfo info, double userCoins)
    {
        // Balance minus price, e.g. 8 and 5 show 3 remaining; a price above the balance shows as
        // negative.
        double remainingCoins = userCoins - info.price;
        textTitle.text =  info.subject;
       
        textCoin.text = info.price.ToString();
        textWallet.text = "余额： " + userCoins + "豚鼠币";
        textWarnning.text = "使用" + info.price + "豚鼠币，剩余" + remainingCoins + "豚鼠币";
        _item = info;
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
        SyneRio.OnPurchaseItemResponse += OnUIPurchaseItemResponse;
        // Sends the id, subject, body and price of the displayed item through a one-shot
        // subscription that the handler removes.
        SyneRioService.Instance.PurchaseItem(_item.id, _item.subject, _item.body, _item.price, SyneRio.OnPurchaseItemResponse);
    }

    //===============================================
    public void ButtonFeedbackClick()
    {
        SyneRioUIManager.OnPurchaseHistoryResponse += OnUIPurchaseHistoryResponse;
        // Requests purchase history with arguments 0 and 10, opening the feedback panel only on
        // success.
        SyneRioService.Instance.GetPurchaseHistory(0, 10, SyneRioUIManager.OnPurchaseHistoryResponse);
    }

    //===============================================
    // 获取反馈结果
    //===============================================
    void OnUIPurchaseHistoryResponse(SyneRioPurchaseHistoryResponse response)
    {
        SyneRioUIManager.OnPurchaseHistoryResponse -= OnUIPurchaseHistoryResponse;
        // A failed history request shows nothing.
        if (response.OKRequest() == true)
        {
            SyneRioUIPanelFeedback.Instance.init();
            SyneRioUIPanelFeedback.Instance.items = response.items;
            SyneRioUIPanelFeedback.Instance.UpdateComboBoxItems();
            SyneRioUIPanelFeedback.Instance.Show();
        }
    }

    //===============================================
    void OnUIPurchaseItemResponse(SyneRioPurchaseItemResponse response)
    {
        SyneRio.OnPurchaseItemResponse -= OnUIPurchaseItemResponse;
        // Every failure is shown the same way, with its error code; no error is singled out.
        if (response.OKRequest() == true)
        {
            SyneRioUIPanelPurchaseStatus.Instance.init();
            SyneRioUIPanelPurchaseStatus.Instance.textTitle.text = "商品购买成功";
            SyneRioUIPanelPurchaseStatus.Instance.textContent.text = "";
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
