/*
 * An error dialog. A caller runs init, fills textTitle, textContent and showPanel, then calls
 * Show. Confirming by the OK button, Escape on Android or a background tap on iPhone moves to
 * showPanel. If showPanel is null it closes every panel and raises the dismiss event instead.
 * Either way the back history is emptied.
 */
using UnityEngine;
using UnityEngine.UI;

//====================================================
public class SyneRioUIPanelErrorReport : MonoBehaviour
{
    public static SyneRioUIPanelErrorReport Instance;

    public Text textTitle;
    public Text textContent;

    //确定后显示的界面，为空时关闭全部界面
    public GameObject showPanel;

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
                ButtonOKClick();
            }
        }
    }

    //===============================================
    public void init()
    {
        textTitle.text = "";
        textContent.text = "";
        // Reset so a previous caller's target does not carry over.
        showPanel = null;
    }

    //===============================================
    public void Show()
    {
        SyneRioUIManager.Instance.ShowPanel(gameObject);
    }

    //===============================================
    public void ButtonBGClick()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer )
        {
            ButtonOKClick();
        }
    }

    //===============================================
    public void ButtonOKClick()
    {
        if (showPanel != null)
        {
            SyneRioUIManager.Instance.ShowPanel(showPanel);
            // Cleared after ShowPanel, which has just pushed this dialog, so BackPanel cannot
            // return to it.
            SyneRioUIManager.Instance.ClearHistory();
        }
        else
        {
            // Cleared first, so no stale history survives the close.
            SyneRioUIManager.Instance.ClearHistory();
            SyneRioUIManager.Instance.HideAllPanels(true);
        }
    }
}
