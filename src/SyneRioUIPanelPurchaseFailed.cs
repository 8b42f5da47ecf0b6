/*
 * Panel for an abandoned purchase, opened by the back key or a background tap on the purchase
 * panels; it lets the user give up or go back. Cancel, the Android back key and an iPhone
 * background tap all clear the panel history and hide every panel. Again returns through the
 * manager's history instead.
 */
using UnityEngine;

//====================================================
public class SyneRioUIPanelPurchaseFailed : MonoBehaviour
{ 
    public static SyneRioUIPanelPurchaseFailed Instance;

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
        // The Android back key closes everything here, the same as Cancel.
        if (Application.platform == RuntimePlatform.Android)
        {
            if( Input.GetKeyDown( KeyCode.Escape ) )
            {
                SyneRioUIManager.Instance.ClearHistory();
                SyneRioUIManager.Instance.HideAllPanels(true);
            }
        }
    }

    //===============================================
    public void init()
    {
    }

    //===============================================
    public void Show()
    {
        SyneRioUIManager.Instance.ShowPanel(gameObject);
    }

    //===============================================
    public void ButtonBGClick()
    {
        // Only iPhone closes on a background tap; other platforms ignore it.
        if (Application.platform == RuntimePlatform.IPhonePlayer )
        {
            SyneRioUIManager.Instance.ClearHistory();
            SyneRioUIManager.Instance.HideAllPanels(true);
        }
    }

    //===============================================
    public void ButtonCancelClick()
    {
        SyneRioUIManager.Instance.ClearHistory();
        SyneRioUIManager.Instance.HideAllPanels(true);
    }

    //===============================================
    public void ButtonAgainClick()
    {
        // Leaves the history in place, unlike Cancel, so the UI manager's BackPanel decides where
        // to return.
        SyneRioUIManager.Instance.BackPanel();
    }
}
