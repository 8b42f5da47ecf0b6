/*
 * Final panel reporting a purchase result. Callers run init, set the title and content, then call
 * Show. OK, the Android back key and an iPhone background tap all clear the panel history and hide
 * every panel, so nothing returns to the purchase screens.
 */
using UnityEngine;
using UnityEngine.UI;

//====================================================
public class SyneRioUIPanelPurchaseStatus : MonoBehaviour
{ 
    public static SyneRioUIPanelPurchaseStatus Instance;

    /// <summary>
    /// Both texts are filled directly by the purchase panels' response handlers after init clears
    /// them.
    /// </summary>
    public Text textTitle;
    public Text textContent;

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
        // On Android the back key closes every panel, the same as OK.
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
        textTitle.text = "";
        textContent.text = "";
    }

    //===============================================
    public void Show()
    {
        SyneRioUIManager.Instance.ShowPanel(gameObject);
    }

    //===============================================
    public void ButtonBGClick()
    {
        // Only on iPhone does a background tap close everything; other platforms ignore it.
        if (Application.platform == RuntimePlatform.IPhonePlayer )
        {
            SyneRioUIManager.Instance.ClearHistory();
            SyneRioUIManager.Instance.HideAllPanels(true);
        }
    }

    //===============================================
    public void ButtonOKClick()
    {
        SyneRioUIManager.Instance.ClearHistory();
        SyneRioUIManager.Instance.HideAllPanels(true);
    }
}
