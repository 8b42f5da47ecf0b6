/*
 * Drives the phone-based password reset dialog: the user requests an SMS code, must wait out a
 * 60-second countdown before asking again, then submits the code with a new password.
 * ButtonCodeClick starts the countdown and Update ticks it once per second;
 * OnUIRequestSMSCodeResponse cuts it short when the request fails. ButtonDoneClick checks the
 * inputs, sends the reset and disables the Done button. OnUIResetPasswordResponse re-enables it,
 * then either shows an error laid out by SetMode or hands the account to the sign-in panel. The
 * account field must be set before either request, since both send it.
 */
using UnityEngine;
using UnityEngine.UI;

//====================================================
public class SyneRioUIPanelFindPasswordPhone : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other panels can reach this one directly; if several instances wake, the
    /// last assignment wins.
    /// </summary>
    public static SyneRioUIPanelFindPasswordPhone Instance;

    int _mode;
    /// <summary>
    /// Seconds left before another code may be requested; set back to 60 whenever the countdown
    /// ends or init runs.
    /// </summary>
    int _countSMS = 60;
    bool _isWaitSMS = false;
    /// <summary>
    /// Time.time of the last countdown tick, which Update compares against to step once per second.
    /// </summary>
    float _lastSMSTime = 0;

    public string account = "";
    public Image imageWindow;

    public Text textContent;
    public Text textResult;
    public Text textSMS;
    public InputField inputCode;
    public InputField inputPassword;
    public Button buttonDone;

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
        if( _isWaitSMS )
        {
            // A count of 0 ends the wait and restores the request label, whether ticking reached
            // it or a failed request forced it.
            if (_countSMS == 0)
            {
                _countSMS = 60;
                _isWaitSMS = false;
                textSMS.text = "重新获取";
            }
            else if( Time.time - _lastSMSTime >= 1)
            {
                // Ticks only once at least a second has passed since the last tick, so from 60 the
                // label reads 59s after one second and hits 0 after sixty ticks; the next frame
                // then resets.
                _countSMS--;
                _lastSMSTime = Time.time;
                textSMS.text = _countSMS.ToString() + "s";
            }
        }
        
        // The Android back key closes the whole panel stack and clears history rather than
        // stepping back one panel.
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
        textContent.text = "";
        textResult.text = "";


        inputCode.text = "";
        inputPassword.text = "";
        buttonDone.interactable = true;
        textSMS.text = "获取验证码";
        _countSMS = 60;
        _isWaitSMS = false;
        _lastSMSTime = Time.time;
        
        // Starts in the compact layout, with no room for a result message.
        SetMode(0);
    }

    //===============================================
    public void Show()
    {
        SyneRioUIManager.Instance.ShowPanel(gameObject);
    }

    //===============================================
    public void ButtonBGClick()
    {
        // On iPhone a background tap closes every panel and clears history; on other platforms it
        // does nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer )
        {
            SyneRioUIManager.Instance.ClearHistory();
            SyneRioUIManager.Instance.HideAllPanels(true);
        }
    }

    //===============================================
    // 获取验证码
    //===============================================
    public void ButtonCodeClick()
    {
        // Ignored while a countdown runs, so at most one code request is sent per 60-second
        // window.
        if ( _isWaitSMS == false )
        {
            _isWaitSMS = true;
            _lastSMSTime = Time.time;
            textSMS.text = _countSMS.ToString() + "s";
            // The handler subscribes before the request and removes itself in its callback, so
            // each request is answered once. The delegate passed is the one current after
            // subscribing.
            SyneRioUIManager.OnRequestSMSCodeResponse += OnUIRequestSMSCodeResponse;
            SyneRioService.Instance.RequestSMSCode(account, SyneRioUIManager.OnRequestSMSCodeResponse);
        }
    }

    //===============================================
    // 执行请求验证
    //===============================================
    public void ButtonDoneClick()
    {
        // The code is checked before the password, so when both are empty only the code prompt
        // appears.
        if (inputCode.text == "")
        {
            SetMode(1);
            textResult.text = "请输入验证码";
        }
        else if (inputPassword.text == "")
        {
            SetMode(2);
            textResult.text = "请输入新密码";
        }
        else
        {
            SyneRioUIManager.OnResetPasswordResponse += OnUIResetPasswordResponse;
            SyneRioService.Instance.ResetPhonePassword(account, inputPassword.text, inputCode.text, SyneRioUIManager.OnResetPasswordResponse);
            // Stays disabled until the reset response arrives, which blocks duplicate submissions.
            buttonDone.interactable = false;
        }
    }

    //===============================================
    public void SetMode( int mode )
    {
        // Only modes 0, 1 and 2 move anything; any other value is stored without changing the
        // layout.
        _mode = mode;
        if (mode == 0)
        {
            // Mode 0 is the compact 195-high window, with the password field at -107.
            imageWindow.rectTransform.sizeDelta = new Vector2(290, 195);
            textResult.rectTransform.anchoredPosition = new Vector2(0, -102);
            inputPassword.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -107);
        }
        if (mode == 1)
        {
            // Mode 1 grows the window by 12 to 207 and drops the password field 12 lower, from
            // -107 to -119. This opens a row for the message above it at -102.
            imageWindow.rectTransform.sizeDelta = new Vector2(290, 207);
            textResult.rectTransform.anchoredPosition = new Vector2(0, -102);
            inputPassword.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -119);
        }
        else if (mode == 2)
        {
            // Mode 2 keeps the password field at -107 and moves the message below it to -144,
            // beside the empty password field.
            imageWindow.rectTransform.sizeDelta = new Vector2(290, 207);
            textResult.rectTransform.anchoredPosition = new Vector2(0, -144);
            inputPassword.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -107);
        }

    }

    //===============================================
    // 获取获取验证码结果
    //===============================================
    public void OnUIRequestSMSCodeResponse(SyneRioRequestSMSCodeResponse response)
    {
        SyneRioUIManager.OnRequestSMSCodeResponse -= OnUIRequestSMSCodeResponse;
        if (!response.OKRequest())
        {
            // Zeroing the count makes the next Update end the countdown at once, so the user can
            // request a new code immediately.
            _countSMS = 0;
            SetMode(1);
            textResult.text = "错误代码：" + response.code;
        }
    } 

    //===============================================
    // 获取重置密码结果
    //===============================================
    public void OnUIResetPasswordResponse(SyneRioResetPasswordResponse response)
    {
        SyneRioUIManager.OnResetPasswordResponse -= OnUIResetPasswordResponse;
        buttonDone.interactable = true;

        if (!response.OKRequest())
        {
            // A wrong code gets its own prompt; any other failure shows the response's code value.
            if (response.errCode == SyneRioErrCode.INVALID_SMS_CODE)
            {
                SetMode(1);
                textResult.text = "验证码不正确，请重新填写";
            }
            else
            {
                SetMode(1);
                textResult.text = "错误代码：" + response.code;
            }
        }
        else
        {
            // On success the sign-in panel is reset first, then filled with this account and an
            // empty password, and only then shown.
            SyneRioUIPanelSignIn.Instance.init();
            SyneRioUIPanelSignIn.Instance.inputAccount.text = account;
            SyneRioUIPanelSignIn.Instance.inputPassword.text = "";
            SyneRioUIPanelSignIn.Instance.Show();
        }
    }  
}
