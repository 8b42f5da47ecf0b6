/*
 * Drives the sign-in form: it checks the account and password locally, then signs in by phone when
 * the account is all digits and by email otherwise, through SyneRioService. Each request
 * subscribes OnUISignInResponse to SyneRio.OnSignInResponse, and the handler removes itself before
 * acting on the result. Other panels reach this one through the static Instance and call init
 * before filling in inputAccount, since init clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SyneRioUIPanelSignIn : MonoBehaviour
{
	//界面实例
	public static SyneRioUIPanelSignIn Instance;

	//输入帐户
	public InputField inputAccount;

	//输入密码
	public InputField inputPassword;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		// Escape closes the whole panel stack only in a Windows player build.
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
		inputPassword.text = "";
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
		// Only the macOS editor reacts to a background tap; elsewhere the panel stays open.
		if (Application.platform == RuntimePlatform.OSXEditor){
			SyneRioUIManager.Instance.ClearHistory ();
			SyneRioUIManager.Instance.HideAllPanels (true);
		}
	}

	/// <summary>
	/// 按钮单击：删除输入
	/// </summary>
	public void ButtonDeleteClick ()
	{
		inputAccount.text = "";
	}

	/// <summary>
	/// 按钮单击：注册
	/// </summary>
	public void ButtonSignUpClick()
	{
		SyneRioUIPanelSignUpPhone.Instance.init ();
		SyneRioUIPanelSignUpPhone.Instance.Show ();
	}

	/// <summary>
	/// 按钮单击：忘记密码
	/// </summary>
	public void ButtonPasswordClick()
	{
		SyneRioUIPanelFindPasswordPhone.Instance.init ();
		// Carries the typed account, even an empty one, over to the find-password panel.
		SyneRioUIPanelFindPasswordPhone.Instance.account = inputAccount.text;
		SyneRioUIPanelFindPasswordPhone.Instance.Show ();
	}

	/// <summary>
	/// 按钮单击：登录
	/// </summary>
	public void ButtonSignInClick()
	{
		// Account is checked before password, so with both empty only the account message shows.
		if (inputAccount.text == "")
		{
			SyneRioUIPanelSignInInputFailed.Instance.init ();
			SyneRioUIPanelSignInInputFailed.Instance.textContent.text = "请填写帐号";
			SyneRioUIPanelSignInInputFailed.Instance.Show ();
		}
		else if (inputPassword.text == "")
		{
			SyneRioUIPanelSignInInputFailed.Instance.init ();
			SyneRioUIPanelSignInInputFailed.Instance.textContent.text = "请输入密码";
			SyneRioUIPanelSignInInputFailed.Instance.Show ();
		}
		else
		{
			if (SyneRioUtility.Instance.IsPhoneText (inputAccount.text)) {
				if (!SyneRioUtility.Instance.IsMatchPhoneFormat (inputAccount.text)) {
					SyneRioUIPanelSignInInputFailed.Instance.init ();
					SyneRioUIPanelSignInInputFailed.Instance.textContent.text = "手机号/邮箱格式不正确，请重新填写";
					SyneRioUIPanelSignInInputFailed.Instance.Show ();
				} else {
					// Subscribed before the call because the service receives the delegate's
					// current value, which must already include this handler.
					SyneRio.OnSignInResponse += OnUISignInResponse;
					SyneRioService.Instance.SignInByPhone (inputAccount.text, inputPassword.text, SyneRio.OnSignInResponse);
				}
			} else {
				if (!SyneRioUtility.Instance.IsMatchEmailFormat (inputAccount.text)) {
					SyneRioUIPanelSignInInputFailed.Instance.init ();
					SyneRioUIPanelSignInInputFailed.Instance.textContent.text = "手机号/邮箱格式不正确，请重新填写";
					SyneRioUIPanelSignInInputFailed.Instance.Show ();
				} else {
					SyneRio.OnSignInResponse += OnUISignInResponse;
					SyneRioService.Instance.SignInByEmail (inputAccount.text, inputPassword.text, SyneRio.OnSignInResponse);
				}
			}
		}
	}

	#region 代理
	private void OnUISignInResponse(SyneRioSignInResponse response)
	{
		// Removed first so each subscription lasts for one response.
		SyneRio.OnSignInResponse -= OnUISignInResponse;

		// Success resets the form and closes every panel; only a wrong login or an unknown account
		// opens a panel, and other errCode values change nothing.
		if (response.OKRequest ()) {
			Instance.init ();
			SyneRioUIManager.Instance.ClearHistory ();
			SyneRioUIManager.Instance.HideAllPanels (true);
		} else {
			switch (response.errCode)
			{
			case SyneRioErrCode.LOGIN_FAILED:
				SyneRioUIPanelSignInPasswordFailed.Instance.init ();
				SyneRioUIPanelSignInPasswordFailed.Instance.account = inputAccount.text;
				SyneRioUIPanelSignInPasswordFailed.Instance.Show ();
				break;
			case SyneRioErrCode.ACCOUNT_NOT_EXIST:
				SyneRioUIPanelSignInAccountFailed.Instance.init ();
				SyneRioUIPanelSignInAccountFailed.Instance.account = inputAccount.text;
				SyneRioUIPanelSignInAccountFailed.Instance.textContent.text = inputAccount.text + "尚未注册过云途帐号，现在帮您注册一个";
				SyneRioUIPanelSignInAccountFailed.Instance.Show ();
				break;
			default:
				break;
			}
		}


	}
	#endregion
}
