/*
 * Runs phone sign-up: an SMS code request with a 60-second resend countdown on textSMS, then a
 * sign-up whose success signs in with the same number and password and closes all panels. Each
 * request subscribes a handler to a static delegate and passes its current value to
 * SyneRioService, and the handler unsubscribes itself on response. Update, init and the code
 * handler share the countdown fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class SyneRioUIPanelSignUpPhone : MonoBehaviour
{
	//界面实例
	public static SyneRioUIPanelSignUpPhone Instance;

	private int _countSMS = 60;
	private bool _isWaitSMS;
	private float _lastSMSTime;

	//验证按钮文本
	public Text textSMS;

	//输入手机号
	public InputField inputAccount;
	//输入验证码
	public InputField inputCode;
	//输入密码
	public InputField inputPassword;

	//注册按钮
	public Button buttonSignUp;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		// Ticks only after a full second since the last tick, timed from the frame it fired: a
		// click at t=10 shows "60s", the first frame at or after t=11 shows "59s", and after 60
		// ticks reach 0 the next frame restores the button text.
		if (_isWaitSMS) {
			if (_countSMS == 0) {
				//重设验证
				_countSMS = 60;
				_isWaitSMS = false;
				textSMS.text = "重新获取";
			} else if (Time.time - _lastSMSTime >=1.0f) {
				//倒计时更新
				_countSMS --;
				_lastSMSTime = Time.time;
				textSMS.text = _countSMS.ToString () + "s";
			}
		}

		if (Application.platform == RuntimePlatform.WindowsPlayer &&
		    Input.GetKeyDown (KeyCode.Escape)) {
			SyneRioUIManager.Instance.ClearHistory ();
			SyneRioUIManager.Instance.HideAllPanels (true);
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	public void init()
	{
		inputAccount.text = "";
		inputCode.text = "";
		inputPassword.text = "";

		textSMS.text = "获取验证码";
		// Stops any running countdown so a code can be requested at once.
		_countSMS = 60;
		_isWaitSMS = false;
		_lastSMSTime = Time.time;

		buttonSignUp.interactable = true;
	}

	/// <summary>
	/// 显示
	/// </summary>
	public void Show()
	{
		SyneRioUIManager.Instance.ShowPanel (gameObject);
	}

	/// <summary>
	/// 按钮单击：背景
	/// </summary>
	public void ButtonBGClick ()
	{
		if (Application.platform == RuntimePlatform.OSXEditor){
			SyneRioUIManager.Instance.ClearHistory ();
			SyneRioUIManager.Instance.HideAllPanels (true);
		}
	}

	/// <summary>
	/// 按钮单击：删除账户输入
	/// </summary>
	public void ButtonDeleteClick ()
	{
		inputAccount.text = "";
	}

	/// <summary>
	/// 按钮单击：验证码获取
	/// </summary>
	public void ButtonCodeClick()
	{   
		// An empty number is ignored silently, unlike ButtonSignUpClick, which shows a message.
		if (inputAccount.text == "")
			return;

		if (!SyneRioUtility.Instance.IsMatchPhoneFormat (inputAccount.text)) {
			//显示注册错误界面
			SyneRioUIPanelSignUpPhoneFailed.Instance.init ();
			SyneRioUIPanelSignUpPhoneFailed.Instance.textContent.text = "手机号格式不正确，请重新输入";
			SyneRioUIPanelSignUpPhoneFailed.Instance.Show ();
			return;
		}

		//开始验证计时
		if (!_isWaitSMS) {
			_isWaitSMS = true;
			_lastSMSTime = Time.time;
			textSMS.text = _countSMS.ToString () + "s";

			//请求验证码
			SyneRioUIManager.OnRequestSMSCodeResponse += OnUIRequestSMSCodeResponse;
			SyneRioService.Instance.RequestSMSCode (inputAccount.text, SyneRioUIManager.OnRequestSMSCodeResponse);
		}
	}

	/// <summary>
	/// 按钮单击：登录
	/// </summary>
	public void ButtonSignInClick()
	{
		SyneRioUIPanelSignIn.Instance.init ();
		SyneRioUIPanelSignIn.Instance.Show ();
	}

	/// <summary>
	/// 按钮单击：切换到邮箱登录/注册
	/// </summary>
	public void ButtonEmailClick()
	{
		SyneRioUIPanelSignUpEmail.Instance.init ();
		SyneRioUIPanelSignUpEmail.Instance.Show ();
	}

	/// <summary>
	/// 按钮单击：注册
	/// </summary>
	public void ButtonSignUpClick()
	{
		// Checks run in a fixed order (empty number, number format, code, password), and the first
		// failure shows its message and stops.
		if (inputAccount.text == "")
		{
			SyneRioUIPanelSignUpPhoneFailed.Instance.init ();
			SyneRioUIPanelSignUpPhoneFailed.Instance.textContent.text = "请输入手机号码";
			SyneRioUIPanelSignUpPhoneFailed.Instance.Show ();
			return;
		}

		if (!SyneRioUtility.Instance.IsMatchPhoneFormat (inputAccount.text)) {
			//显示注册错误界面
			SyneRioUIPanelSignUpPhoneFailed.Instance.init ();
			SyneRioUIPanelSignUpPhoneFailed.Instance.textContent.text = "手机号格式不正确，请重新输入";
			SyneRioUIPanelSignUpPhoneFailed.Instance.Show ();
			return;
		}

		if (inputCode.text == "")
		{
			SyneRioUIPanelSignUpPhoneFailed.Instance.init ();
			SyneRioUIPanelSignUpPhoneFailed.Instance.textContent.text = "请输入验证码";
			SyneRioUIPanelSignUpPhoneFailed.Instance.Show ();
			return;
		}

		if (inputPassword.text == "")
		{
			SyneRioUIPanelSignUpPhoneFailed.Instance.init ();
			SyneRioUIPanelSignUpPhoneFailed.Instance.textContent.text = "请输入密码";
			SyneRioUIPanelSignUpPhoneFailed.Instance.Show ();
			return;
		}

		SyneRio.OnSignUpResponse += OnUISignUpResponse;
		SyneRioService.Instance.SignUpByPhone (inputAccount.text, inputPassword.text, inputCode.text, SyneRio.OnSignUpResponse);
		// Stays disabled until OnUISignUpResponse re-enables it, blocking a second sign-up while
		// one is pending.
		buttonSignUp.interactable = false;
	}

	/// <summary>
	/// 按钮单击：验证提示
	/// </summary>
	public void ButtonWarnningClick()
	{
		Debug.Log ("Warnning");
	}


	#region 代理
	public void OnUIRequestSMSCodeResponse(SyneRioRequestSMSCodeResponse response)
	{
		SyneRioUIManager.OnRequestSMSCodeResponse -= OnUIRequestSMSCodeResponse;

		if (!response.OKRequest ()) {
			// Zero makes the next Update end the countdown and restore the button text, so a
			// failed request can be retried at once.
			_countSMS = 0;
			SyneRioUIPanelSignUpPhoneFailed.Instance.init ();
			SyneRioUIPanelSignUpPhoneFailed.Instance.textContent.text = "错误代码：" + response.code;
			SyneRioUIPanelSignUpPhoneFailed.Instance.Show ();
		}
	}


	public void OnUISignUpResponse(SyneRioSignUpResponse response)
	{
		SyneRio.OnSignUpResponse -= OnUISignUpResponse;
		// Re-enabled for every outcome so the user can retry after any error.
		buttonSignUp.interactable = true;

		if (response.OKRequest ()) {
			//直接登录并关闭界面
			SyneRioService.Instance.SignInByPhone (inputAccount.text, inputPassword.text, SyneRio.OnSignInResponse);
			SyneRioUIPanelSignIn.Instance.init ();
			SyneRioUIManager.Instance.ClearHistory ();
			SyneRioUIManager.Instance.HideAllPanels (true);
		} else {
			// An existing account opens the account-failed panel with the number, a wrong code
			// gets its own message, and any other errCode shows the raw response code.
			if (response.errCode == SyneRioErrCode.USER_ALREADY_EXIST) {
				//显示帐户已经注册过的界面
				SyneRioUIPanelSignUpAccountFailed.Instance.init ();
				SyneRioUIPanelSignUpAccountFailed.Instance.account = inputAccount.text;
				SyneRioUIPanelSignUpAccountFailed.Instance.textContent.text = inputAccount.text + "已注册过云途帐号，请用该帐号直接登录";
				SyneRioUIPanelSignUpAccountFailed.Instance.Show ();
			} else if (response.errCode == SyneRioErrCode.INVALID_SMS_CODE) {
				//显示注册错误界面
				SyneRioUIPanelSignUpPhoneFailed.Instance.init ();
				SyneRioUIPanelSignUpPhoneFailed.Instance.textContent.text = "验证码不正确，请重新输入";
				SyneRioUIPanelSignUpPhoneFailed.Instance.Show ();
			} else {
				SyneRioUIPanelSignUpPhoneFailed.Instance.init ();
				SyneRioUIPanelSignUpPhoneFailed.Instance.textContent.text = "错误代码：" + response.code;
				SyneRioUIPanelSignUpPhoneFailed.Instance.Show ();
			}
		}
	}
	#endregion
}
