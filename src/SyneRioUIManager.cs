/*
 * Shows one child panel at a time and keeps a back history of the panels it hid. ShowPanel hides
 * the current panel, pushes it onto the history and shows the new one. BackPanel pops the newest
 * entry back into view, and HideAllPanels deactivates every child and forgets the current panel.
 * Instance is set in Awake, so panels that call through it need this manager awake first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//====================================================
// 界面管理：面板为本物体的子物体，同时只显示一个
//====================================================
public class SyneRioUIManager : MonoBehaviour
{
    public static SyneRioUIManager Instance;

    //服务返回（面板订阅后交给 SyneRioService）
    public static Action<SyneRioResponse> OnSendLogEventResponse;
    public static Action<SyneRioCheckPurchaseGameResponse> OnCheckPurchaseGameResponse;
    public static Action<SyneRioCheckPurchaseItemResponse> OnCheckPurchaseItemResponse;
    public static Action<SyneRioRequestSMSCodeResponse> OnRequestSMSCodeResponse;
    public static Action<SyneRioResetPasswordResponse> OnResetPasswordResponse;
    public static Action<SyneRioPurchaseHistoryResponse> OnPurchaseHistoryResponse;

    //登录界面
    public GameObject panelSignIn;

    /// <summary>
    /// _curPanel is the panel on show; _history holds panels hidden by ShowPanel, newest last.
    /// </summary>
    GameObject _curPanel = null;
    List<GameObject> _history = new List<GameObject>();

    //===============================================
    // 全局函数
    //===============================================
    void Awake()
    {
        Instance = this;
    }

    //===============================================
    void Start()
    {
        //面板先醒来再隐藏，已显示的除外
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject panel = transform.GetChild(i).gameObject;
            // A panel shown through ShowPanel before Start runs stays visible; every other child
            // is hidden.
            if (panel != _curPanel)
            {
                panel.SetActive(false);
            }
        }
    }

    //===============================================
    public bool IsShow()
    {
        // False when there is no current panel or it was deactivated directly.
        return _curPanel != null && _curPanel.activeSelf;
    }

    //===============================================
    public void ShowPanel(GameObject panel)
    {
        // Showing the current panel again neither hides nor pushes it. Example: show A, then B,
        // then A leaves history [A, B] with A current.
        if (_curPanel != null && _curPanel != panel)
        {
            _curPanel.SetActive(false);
            _history.Add(_curPanel);
        }

        _curPanel = panel;
        _curPanel.SetActive(true);
    }

    //===============================================
    public void BackPanel()
    {
        // With an empty history the current panel stays as it is.
        if (_history.Count == 0)
        {
            return;
        }

        GameObject panel = _history[_history.Count - 1];
        _history.RemoveAt(_history.Count - 1);

        // The panel being left is not pushed. From history [A, B] with A current, BackPanel makes
        // B current and leaves [A].
        if (_curPanel != null)
        {
            _curPanel.SetActive(false);
        }
        _curPanel = panel;
        _curPanel.SetActive(true);
    }

    //===============================================
    public void ClearHistory()
    {
        _history.Clear();
    }

    //===============================================
    public void HideAllPanels(bool dismiss)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // This also hides children never shown through ShowPanel.
            transform.GetChild(i).gameObject.SetActive(false);
        }

        if (_curPanel != null)
        {
            _curPanel.SetActive(false);
            // The history is kept; callers wanting a fresh start also call ClearHistory, as the
            // error panel does.
            _curPanel = null;
        }

        // With dismiss false everything is hidden without raising OnDismissUI.
        if (dismiss && SyneRio.OnDismissUI != null)
        {
            SyneRio.OnDismissUI();
        }
    }
}
