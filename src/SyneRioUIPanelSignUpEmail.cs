/*
 * Collects an email and password, checks them locally, sends the sign-up request and reacts to the
 * reply. ButtonSignUpClick checks in this order: empty email, email format, then empty password.
 * The first check that fails fills and shows SyneRioUIPanelSignUpEmailFailed and stops. Once all
 * checks pass, OnUISignUpResponse joins SyneRio.OnSignUpResponse, and the sign-up button stays
 * disabled until that handler runs, removes itself and enables the button again. A successful
 * sign-up signs in at once with the same credentials and hides every panel, while an already
 * existing user opens SyneRioUIPanelSignUpAccountFailed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class SyneRioUIPanelSignUpEmail : MonoBehaviour
{
	//界面实例
	public static SyneRioUIPanelSignUpEmail Instance;

	//输入帐户
	public InputField inputAccount;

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
	/// 按钮单击：登录
	/// </summary>
	public void ButtonSignInClick()
	{
		SyneRioUIPanelSignIn.Instance.init ();
		SyneRioUIPanelSignIn.Instance.Show ();
	}

	/// <summary>
	/// 按钮单击：切换到注册手机
	/// </summary>
	public void ButtonPhoneClick()
	{
		SyneRioUIPanelSignUpPhone.Instance.init ();
		SyneRioUIPanelSignUpPhone.Instance.Show ();
	}

	/// <summary>
	/// 按钮单击：验证提示
	/// </summary>
	public void ButtonWarnningClick()
	{
		Debug.Log ("Warnning");
	}

	/// <summary>
	/// 按钮单击：注册
	/// </summary>
	public void ButtonSignUpClick()
	{
		if (inputAccount.text == "")
		{
			SyneRioUIPanelSignUpEmailFailed.Instance.init ();
			SyneRioUIPanelSignUpEmailFailed.Instance.textContent.text = "请输入邮箱";
			SyneRioUIPanelSignUpEmailFailed.Instance.Show ();
			return;
		}

		if (!Regex.IsMatch(inputAccount.text, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
		{
			SyneRioUIPanelSignUpEmailFailed.Instance.init ();
			SyneRioUIPanelSignUpEmailFailed.Instance.textContent.text = "邮箱格式不正确，请重新填写";
			SyneRioUIPanelSignUpEmailFailed.Instance.Show ();
			return;
		}

		if (inputPassword.text == "")
		{
			SyneRioUIPanelSignUpEmailFailed.Instance.init ();
			SyneRioUIPanelSignUpEmailFailed.Instance.textContent.text = "请输入密码";
			SyneRioUIPanelSignUpEmailFailed.Instance.Show ();
			return;
		}

		// The handler is added first so that the delegate passed to the service as its callback
		// already includes it.
		SyneRio.OnSignUpResponse += OnUISignUpResponse;
		SyneRioService.Instance.SignUpByEmail (inputAccount.text, inputPassword.text, SyneRio.OnSignUpResponse);
		buttonSignUp.interactable = false;
	}

	#region 代理
	public void OnUISignUpResponse(SyneRioSignUpResponse response)
	{
		SyneRio.OnSignUpResponse -= OnUISignUpResponse;
		buttonSignUp.interactable = true;

		if (response.OKRequest ()) {
			//直接登录并关闭界面
			SyneRioService.Instance.SignInByEmail (inputAccount.text, inputPassword.text, SyneRio.OnSignInResponse);
			SyneRioUIPanelSignIn.Instance.init ();
			SyneRioUIManager.Instance.ClearHistory ();
			SyneRioUIManager.Instance.HideAllPanels (true);
		} else {
			// Any other error code shows no message and leaves the panel as it is, with the button
			// enabled again.
			if (response.errCode == SyneRioErrCode.USER_ALREADY_EXIST) {
				//显示帐户已经注册过的界面
				SyneRioUIPanelSignUpAccountFailed.Instance.init ();
				SyneRioUIPanelSignUpAccountFailed.Instance.textContent.text = inputAccount.text + "已注册过云途帐号，请用该帐号直接登录";
				SyneRioUIPanelSignUpAccountFailed.Instance.account = inputAccount.text;
				SyneRioUIPanelSignUpAccountFailed.Instance.Show ();
			}
		}
	}
	#endregion
}
