/*
 * A panel for reporting a problem with a past purchase. The caller fills items and calls
 * UpdateComboBoxItems, so the dropdown lists them in the same order. The report button sends the
 * chosen entry's id through SyneRioService.ReportDealIssue. Success switches to the
 * purchase-status panel; otherwise the result text says why. Escape on Android, a background tap
 * on iPhone and the back button all return to the previous panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//====================================================
public class SyneRioUIPanelFeedback : MonoBehaviour
{
    public static SyneRioUIPanelFeedback Instance;

    //历史购买记录
    public List<SyneRioPurchaseHistoryInfo> items = new List<SyneRioPurchaseHistoryInfo>();

    public Dropdown dropdownItems;
    public Text textResult;
    public Button buttonReport;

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
        if (Application.platform == RuntimePlatform.Android)
        {
            if( Input.GetKeyDown( KeyCode.Escape ) )
            {
                SyneRioUIManager.Instance.BackPanel();
            }
        }
    }

    //===============================================
    public void init()
    {
        // A new list is assigned, so a list the caller handed in earlier is not cleared.
        items = new List<SyneRioPurchaseHistoryInfo>();
        dropdownItems.ClearOptions();
        textResult.text = "";
        buttonReport.interactable = true;
    }

    //===============================================
    public void Show()
    {
        SyneRioUIManager.Instance.ShowPanel(gameObject);
    }

    //===============================================
    // 列出购买记录
    //===============================================
    public void UpdateComboBoxItems()
    {
        List<string> options = new List<string>();
        for (int i = 0; i < items.Count; i++)
        {
            // Game purchases are named by the game, others by the item's subject; each option
            // reads name, price with its coin unit, then status.
            string name = items[i].purchaseType == "GAME" ? items[i].gameName : items[i].itemSubject;
            options.Add(name + " " + items[i].price + "豚鼠币 " + items[i].purchaseStatus);
        }

        dropdownItems.ClearOptions();
        dropdownItems.AddOptions(options);
        // Option indexes match items indexes, which ButtonReportClick relies on when it reads
        // dropdownItems.value.
        dropdownItems.value = 0;
    }

    //===============================================
    public void ButtonBGClick()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer )
        {
            SyneRioUIManager.Instance.BackPanel();
        }
    }

    //===============================================
    // 反馈所选的购买
    //===============================================
    public void ButtonReportClick()
    {
        // With no records nothing is sent and the result text says so.
        if (items.Count == 0)
        {
            textResult.text = "没有购买记录";
            return;
        }

        // If items changes without another UpdateComboBoxItems call, the selected index can point
        // at the wrong entry or past the end.
        SyneRioService.Instance.ReportDealIssue(items[dropdownItems.value].id, OnUIReportDealIssueResponse);
        // Disabled while the request is out; OnUIReportDealIssueResponse re-enables it for every
        // outcome, otherwise only init does.
        buttonReport.interactable = false;
    }

    //===============================================
    public void ButtonBackClick()
    {
        SyneRioUIManager.Instance.BackPanel();
    }

    //===============================================
    // 获取反馈结果
    //===============================================
    void OnUIReportDealIssueResponse(SyneRioReportDealIssueResponse response)
    {
        buttonReport.interactable = true;
        if (response.OKRequest() == true)
        {
            // If this panel is current, ShowPanel pushes it behind the status panel, so going back
            // returns here.
            SyneRioUIPanelPurchaseStatus.Instance.init();
            SyneRioUIPanelPurchaseStatus.Instance.textTitle.text = "反馈成功";
            SyneRioUIPanelPurchaseStatus.Instance.textContent.text = "我们已收到您的反馈";
            SyneRioUIPanelPurchaseStatus.Instance.Show();
        }
        else if (response.errCode == SyneRioErrCode.PURCHASE_IS_REPORTED)
        {
            textResult.text = "此订单已反馈过";
        }
        else
        {
            textResult.text = "错误代码：" + response.errCode;
        }
    }
}
