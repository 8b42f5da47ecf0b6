/*
 * A Unity panel that shows a sign-in failure for an account and offers two ways onward. Awake
 * publishes the component as the static Instance, so other panels can reach it only after Awake
 * has run. Callers call init, fill textContent and account, then call Show. Cancel reopens a reset
 * sign-in panel with the stored account filled in, and Sign Up opens the phone sign-up panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SyneRioUIPanelSignInAccountFailed : MonoBehaviour
{
	//界面实例
	public static SyneRioUIPanelSignInAccountFailed Instance;

	//提示内容
	public Text textContent;

	//当前的帐户
	public string account = "";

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
		textContent.text = "";
		account = "";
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
	/// 按钮单击：注册
	/// </summary>
	public void ButtonSignUpClick()
	{
		//显示手机注册界面
		SyneRioUIPanelSignUpPhone.Instance.init ();
		SyneRioUIPanelSignUpPhone.Instance.Show ();
	}

	/// <summary>
	/// 按钮单击：取消
	/// </summary>
	public void ButtonCancelClick()
	{
		//显示输入账户密码界面
		SyneRioUIPanelSignIn.Instance.init ();
		SyneRioUIPanelSignIn.Instance.inputAccount.text = account;
		SyneRioUIPanelSignIn.Instance.Show ();
	}
}
